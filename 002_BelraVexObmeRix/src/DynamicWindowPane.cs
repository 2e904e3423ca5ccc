/*
 * Provides the Visual Studio tool window that hosts the analyzer's message list control. The
 * constructor builds the control and stores this pane in a static field of the package class so
 * other code can reach it. When the shell has created the frame, OnToolWindowCreated sets the
 * caption from package resources, wraps the lazily created Output pane in a WindowStatus, attaches
 * that object to the frame as its view helper and hands the same instance to the control, so both
 * share one status object.
 */
using System;
using System.Diagnostics;
using System.Globalization;
using System.Runtime.InteropServices;
using System.Windows.Forms;
using Microsoft.VisualStudio;
using Microsoft.VisualStudio.Shell;
using Microsoft.VisualStudio.Shell.Interop;
using BelraVex.ObmeRix.CommonTypes;
using BelraVex.ObmeRix.UI.DynamicErrorList;

namespace BelraVex.ObmeRix
{
  /// <summary>
  /// The shell identifies this tool window type by this Guid.
  /// </summary>
  [Guid("CF7341E6-9713-4309-BEA6-CDB743E1804D")]
  public class DynamicWindowPane : ToolWindowPane
  {
    public DynamicErrorListControl control;
    private IVsOutputWindowPane outputWindowPane;
    /// <summary>
    /// Stays null until OnToolWindowCreated loads it from resources.
    /// </summary>
    public string NominalCaption;

    public DynamicWindowPane() : base( null )
    {
      Trace.WriteLine( string.Format( CultureInfo.CurrentCulture, "Entering constructor for class {0}.", this.GetType().Name ) );
      // Selects the tab icon: image 9 of bitmap resource 300.
      BitmapResourceID = 300;
      BitmapIndex = 9;

      control = new DynamicErrorListControl();
      ObmeRix.EVBENORErrorList_pane = this;
    }

    public override IWin32Window Window
    {
      get
      {
        return control;
      }
    }

    /// <summary>
    /// Built on first access and then cached: forces the Output window frame to exist, creates a
    /// pane titled with the application name under a fixed Guid, and fetches it; any failing
    /// HRESULT throws.
    /// </summary>
    private IVsOutputWindowPane OutputWindowPane
    {
      get
      {
        if(outputWindowPane == null)
        {
          var uiShell = (IVsUIShell) GetService(typeof(SVsUIShell));
          var frameGuid = new Guid(GuidList.guidOutputWindowFrame);
          IVsWindowFrame windowFrame = null;
          ErrorHandler.ThrowOnFailure(uiShell.FindToolWindow((uint) __VSFINDTOOLWIN.FTW_fForceCreate, ref frameGuid, out windowFrame));
          var outputWindow = (IVsOutputWindow) GetService(typeof(SVsOutputWindow));
          var paneGuid = new Guid("{4A6F1229-02E5-4a56-97F6-C618FF626190}");
          var package = (ObmeRix) Package;
          string paneDescription = EnvironmentUtils.GetAppName();
          ErrorHandler.ThrowOnFailure(outputWindow.CreatePane(ref paneGuid, paneDescription, 0 , 0));
          ErrorHandler.ThrowOnFailure(outputWindow.GetPane(ref paneGuid, out outputWindowPane));
        }
        return outputWindowPane;
      }
    }

    public override void OnToolWindowCreated()
    {
      base.OnToolWindowCreated();

      ObmeRix package = (ObmeRix) this.Package;

      NominalCaption = package.GetResourceString( "@110" );
      this.Caption = NominalCaption;

      // Reading OutputWindowPane here creates the Output pane if it does not exist yet.
      WindowStatus ws = new WindowStatus( OutputWindowPane );
      ErrorHandler.ThrowOnFailure( ((IVsWindowFrame) this.Frame).SetProperty( (int) __VSFPROPID.VSFPROPID_ViewHelper, ws ) );

      control.CurrentState = ws;
    }
  }
}
