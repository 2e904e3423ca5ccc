/*
 * Hosts a dynamic error list control in a Visual Studio tool window and links it to a custom
 * Output window pane. The constructor builds the control and publishes the pane through a static
 * ObmeRix field. After the shell creates the window, OnToolWindowCreated sets the caption. It then
 * hands one WindowStatus, built around the lazily created output pane, to both the frame and the
 * control.
 */
using System;
using System.Diagnostics;
using System.Diagnostics.CodeAnalysis;
using System.Runtime.InteropServices;
using System.ComponentModel.Design;
using System.Windows.Forms;

using Microsoft.Win32;
using EnvDTE;
using Microsoft.VisualStudio;
using Microsoft.VisualStudio.Shell.Interop;

using Microsoft.VisualStudio.Shell;

using System.Globalization;
using BelraVex.ObmeRix.UI;
using Microsoft.VisualStudio.TextManager.Interop;
using EnvDTE80;

namespace BelraVex.ObmeRix
{
    [Guid("CF7341E6-9713-4309-BEA6-CDB743E1804D")]
    public class DynamicWindowPane : ToolWindowPane
    {
        #region Fields
        public UI.DynamicErrorList.DynamicErrorListControl control;
        IVsOutputWindowPane outputWindowPane;
        public string NominalCaption;
        #endregion

        public DynamicWindowPane()
            : base(null)
        {
            Trace.WriteLine(string.Format(CultureInfo.CurrentCulture, "Entering constructor for class {0}.", this.GetType().Name));

            this.BitmapResourceID = 300;
            this.BitmapIndex = 9;

            control = new UI.DynamicErrorList.DynamicErrorListControl();
            // Constructing another pane replaces the reference stored here.
            ObmeRix.EVBENORErrorList_pane = this;
        }

        public override IWin32Window Window
        {
            get
            {
                return this.control;
            }
        }

        public override void OnToolWindowCreated()
        {
            base.OnToolWindowCreated();
            // The cast throws InvalidCastException if the owning package is not ObmeRix.
            ObmeRix vsPackage = (ObmeRix)Package;

            NominalCaption = vsPackage.GetResourceString("@110");
            this.Caption = NominalCaption;
            // Reading OutputWindowPane here creates the output pane on first use; the same
            // WindowStatus object becomes the frame's view helper and the control's state.
            WindowStatus state = new WindowStatus(this.OutputWindowPane);
            ErrorHandler.ThrowOnFailure(((IVsWindowFrame)this.Frame).SetProperty((int)__VSFPROPID.VSFPROPID_ViewHelper, state));
            control.CurrentState = state;
        }

		IVsOutputWindowPane OutputWindowPane
        {
			get 
            {
				if (this.outputWindowPane == null)
                {
					IVsUIShell uiShell = (IVsUIShell)this.GetService(typeof(SVsUIShell));

					Guid OutputWindowGuid = new Guid(GuidList.guidOutputWindowFrame);
					IVsWindowFrame outputWindowFrame = null;
					// Forcing creation makes the Output window frame exist before a pane is added
					// to it.
					ErrorHandler.ThrowOnFailure(uiShell.FindToolWindow((uint)__VSFINDTOOLWIN.FTW_fForceCreate, ref OutputWindowGuid, out outputWindowFrame));
				
                    IVsOutputWindow outputWindow = (IVsOutputWindow)this.GetService(typeof(SVsOutputWindow));
                    Guid CustomPaneGuid = new Guid("{4A6F1229-02E5-4a56-97F6-C618FF626190}");
                    ObmeRix outerPkg = (ObmeRix)Package;
                    string appName = BelraVex.ObmeRix.CommonTypes.EnvironmentUtils.GetAppName();
                    // Zero flags mean the pane starts hidden and is not cleared with the solution;
                    // the app name becomes its title.
                    ErrorHandler.ThrowOnFailure(outputWindow.CreatePane(ref CustomPaneGuid, appName, 0, 0));
					// If this throws, the field stays null and the next access retries creation.
					ErrorHandler.ThrowOnFailure(outputWindow.GetPane(ref CustomPaneGuid, out this.outputWindowPane));
				}
			    return outputWindowPane;
			}
		}
	}
}
