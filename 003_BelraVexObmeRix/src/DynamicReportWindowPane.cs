/*
 * Hosts the report control in a tool window pane. The constructor creates the ReportWindow control
 * and publishes this instance through ObmeRix.Report_Pane. OnToolWindowCreated then sets the
 * caption from a package resource. It also builds a WindowStatus over the output pane and hands
 * that object both to the window frame, as its view helper, and to the control's CurrentState. The
 * output pane is created on first access and cached in ReportWindowPane.
 */
using System;
using System.Diagnostics;
using System.Diagnostics.CodeAnalysis;
using System.Globalization;
using System.Runtime.InteropServices;
using System.Security.Permissions;
using System.Windows.Forms;
using EnvDTE;
using EnvDTE80;
using Microsoft.VisualStudio;
using Microsoft.VisualStudio.Shell;
using Microsoft.VisualStudio.Shell.Interop;
using BelraVex.ObmeRix.UI;

namespace BelraVex.ObmeRix
{
    /// <summary>
    /// Окно отчетов анализатора.
    /// </summary>
    [SuppressMessage("Microsoft.Maintainability", "CA1506:AvoidExcessiveClassCoupling")]
    [Guid("7CAA88E0-EAAC-4feb-B283-9430DE732287")]
    public class DynamicReportWindowPane : ToolWindowPane
    {
        /// <summary>
        /// Основной элемент управления окна
        /// </summary>
        public UI.ReportWindow control;
        /// <summary>
        /// Выводимое окно
        /// </summary>    
        IVsOutputWindowPane ReportWindowPane;
        
        /// <summary>
        /// Начальный заголовок окна
        /// </summary>
        public string NominalCaption;
        
		/// <summary>
		/// Standard constructor for the tool window.
		/// </summary>
		public DynamicReportWindowPane() : 
				base(null)
		{
            Trace.WriteLine(string.Format(CultureInfo.CurrentCulture, "Entering constructor for class {0}.", GetType().Name));

            // Set the window bitmap.
            this.BitmapResourceID = 300;
			this.BitmapIndex = 9;
            
            this.control = new UI.ReportWindow();
            // Publishes the pane while the window is being built, before OnToolWindowCreated has
            // run.
            ObmeRix.Report_Pane = this;
		}


		/// <summary>
		/// This property returns the handle to the user control that should
		/// show up in the tool window.
		/// </summary>
		override public System.Windows.Forms.IWin32Window Window
		{
			get
			{
				// The shell hosts whatever this returns, so the ReportWindow control becomes the
				// visible content of the pane.
				return this.control;
			}
		}
        
        /// <summary>
        /// Загрузка окна
        /// </summary>
        public override void OnToolWindowCreated()
        {
            // The base handler runs first, and only then are Package and Frame used below.
            base.OnToolWindowCreated();
            // Начальные параметры
            ObmeRix package = (ObmeRix)Package;
            NominalCaption = package.GetResourceString("@125");
            Caption = NominalCaption;
            // Reading reportWindowPane here triggers the one-time creation of the output pane.
            WindowStatus myWindowStatus = new WindowStatus(reportWindowPane);
            // ThrowOnFailure turns a failing HRESULT into an exception, so a frame that rejects
            // the view helper stops the method before control.CurrentState is set.
            ErrorHandler.ThrowOnFailure(((IVsWindowFrame)Frame).SetProperty((int)__VSFPROPID.VSFPROPID_ViewHelper, (object)myWindowStatus));
    
            control.CurrentState = myWindowStatus;
        }
        
        /// <summary>
        /// Выводимое окно
        /// </summary>
        private IVsOutputWindowPane reportWindowPane
        {
            get
            {
                // The pane is created only while the field is null; later reads return the cached
                // pane.
                if(ReportWindowPane == null)
                {
                    IVsUIShell toolWindowManager = 
                        (IVsUIShell)GetService(typeof(SVsUIShell)); 
                    Guid guid = new Guid("{CF2DDC32-8CAD-11D2-9302-005345000000}"); 
                    IVsWindowFrame outputWindowFrame = null; 
                    // FTW_fForceCreate makes the shell create this tool window if it is not open
                    // yet.
                    ErrorHandler.ThrowOnFailure(toolWindowManager.FindToolWindow((uint)__VSFINDTOOLWIN.FTW_fForceCreate,
                        ref guid,out outputWindowFrame));

                    IVsOutputWindow outputWindow =
                       (IVsOutputWindow) GetService(typeof(SVsOutputWindow));
    
                    Guid customGuid = new Guid("{D1BF72DB-6250-4c0f-BEB0-EA78393DB8B9}"); 
    
                    ObmeRix package = (ObmeRix)Package;
                    string customTitle = "Report Window"; 
                    // The two zero flags create the pane hidden and not cleared along with the
                    // solution.
                    ErrorHandler.ThrowOnFailure(outputWindow.CreatePane(
                        ref customGuid,
                        customTitle,
                        0,
                        0)); 
    
                    // Filling the backing field here is what lets later reads skip this block.
                    ErrorHandler.ThrowOnFailure(outputWindow.GetPane(ref customGuid, out ReportWindowPane)); 
                }

                return ReportWindowPane;
            }
        }
    }
}
