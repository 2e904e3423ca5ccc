/*
 * Hosts the search results control as a dockable tool window and links it to its own pane in the
 * Output window. The constructor builds the control and stores this instance in a static field of
 * the package class, so the package can reach the pane before its frame exists. When the shell
 * creates the frame, OnToolWindowCreated sets the caption from a package resource. It then builds
 * one WindowStatus over the Output pane and gives it to both the frame (as its view helper)
 * and the control. The Output pane is created on first access and reused after that.
 */
using System;
using System.Linq;
using System.Runtime.InteropServices;
using System.Windows.Forms;
using Microsoft.VisualStudio;
using Microsoft.VisualStudio.Shell;
using Microsoft.VisualStudio.Shell.Interop;
using Microsoft.Win32;

namespace BelraVex.ObmeRix
{
   [Guid("3B3B40EE-EC72-49A1-9B40-18726715E9FA")]
    public class DynamicSearchWindowPane : ToolWindowPane
    {
        /// <summary>
        /// The hosted control is created in the constructor, so it already exists when the shell
        /// reads Window.
        /// </summary>
        public BelraVex.ObmeRix.UI.EVBENORSearchWindow control;
        /// <summary>
        /// Cache behind the searchWindowPane property; it stays null until that property is first
        /// read.
        /// </summary>
        private IVsOutputWindowPane SearchWindowPane = null;
        /// <summary>
        /// Filled from package resources in OnToolWindowCreated and null before that call.
        /// </summary>
        public string NominalCaption;

        //***********************************************************************
        /// Standard constructor for the tool window.
        public DynamicSearchWindowPane() :
            base(null)
        {
            System.Diagnostics.Trace.WriteLine(string.Format(System.Globalization.CultureInfo.CurrentCulture, "Entering constructor for class {0}.", this.GetType().Name));

            // Set the image that will appear on the tab of the window frame
            // when docked with an other window
            // The resource ID correspond to the one defined in the resx file
            // while the Index is the offset in the bitmap strip. Each image in
            // the strip being 16x16.
            this.BitmapResourceID = 300;
            this.BitmapIndex = 9;

            control = new BelraVex.ObmeRix.UI.EVBENORSearchWindow();
            // A second construction overwrites this static reference with the newer instance.
            ObmeRix.EVBENORSearch_Pane = this;
        }

       /*************************************************************************/
        /// <summary>
        /// This property returns the handle to the user control that should be hosted in the Tool Window.
        /// </summary>
        override public IWin32Window Window
        {
            get
            {
                return (IWin32Window)this.control;
            }
        }

        /// <summary>
        /// Creates the Output pane on the first read and returns the cached one afterwards; it
        /// calls GetService, so it can only work once the pane is sited in the shell.
        /// </summary>
        private IVsOutputWindowPane searchWindowPane
        {
            get
            {
                if (SearchWindowPane == null)
                {
                    IVsWindowFrame _windowFrame;
                    IVsUIShell uiShell = (IVsUIShell)this.GetService(typeof(SVsUIShell));
                    Guid ToolId = new Guid("{CF2DDC32-8CAD-11D2-9302-005345000000}");

                    // A failure code from the shell becomes an exception here, which aborts the
                    // property before the cache is filled.
                    ErrorHandler.ThrowOnFailure(uiShell.FindToolWindow((uint)__VSFINDTOOLWIN.FTW_fFindFirst, ref ToolId, out _windowFrame));

                    var outputWindow = (IVsOutputWindow)GetService(typeof(SVsOutputWindow));
                    // Next, create our custom pane, by using the built-in "CreatePane" method.
                    Guid customPanelGuid = new Guid("{F60308FD-BEFB-4af2-A257-E36D7889177C}");
                    ObmeRix package = (ObmeRix)Package;
                    string title = "EVBENOR Search Window";
                    // The two zero flags create the pane hidden and not cleared with the solution;
                    // the GetPane call that follows uses the same GUID to fill the cache field.
                    ErrorHandler.ThrowOnFailure( outputWindow.CreatePane(ref customPanelGuid, title, 0, 0));

                    // Finally, Get the Pane object from the Output window.  
                    ErrorHandler.ThrowOnFailure(outputWindow.GetPane(ref customPanelGuid, out SearchWindowPane));
                }

                return SearchWindowPane;
            }
        }

        public override void OnToolWindowCreated()
        {
            base.OnToolWindowCreated();

            var package = ((ObmeRix)this.Package);

            NominalCaption = package.GetResourceString("@124");
            this.Caption = NominalCaption;

            // The frame reports its moves and resizes to the status object
            WindowStatus w = new WindowStatus(searchWindowPane);
            // The searchWindowPane read on the line above is the first use, so the Output pane is
            // created at this point; the frame then gets the same WindowStatus object that the
            // control receives next.
            ErrorHandler.ThrowOnFailure(((IVsWindowFrame)(this.Frame)).SetProperty((int)__VSFPROPID.VSFPROPID_ViewHelper, w));

            // The control and the frame now share one status object, not two copies.
            control.CurrentState = w;
        }
    }
}
