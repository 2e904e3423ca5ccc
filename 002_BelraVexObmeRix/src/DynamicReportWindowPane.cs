/*
 * Hosts the report tool window. The constructor creates the ReportWindow control, which the shell
 * shows through Window, and publishes this pane through the package's static Report_Pane. Once the
 * shell has built the frame, OnToolWindowCreated sets the caption from a package resource. It then
 * creates a WindowStatus around an output window pane and hands that one object both to the frame
 * as its view helper and to the control as CurrentState. The output pane is created on first
 * access and then cached.
 */
using System;
using System.Diagnostics.CodeAnalysis;
using System.Globalization;
using System.Diagnostics;
using System.Windows.Forms;
using System.Runtime.InteropServices;
using EnvDTE;
using EnvDTE80;
using Microsoft.VisualStudio;
using Microsoft.VisualStudio.Shell;
using Microsoft.VisualStudio.Shell.Interop;
using BelraVex.ObmeRix.UI;

namespace BelraVex.ObmeRix
{
  /*
    -------------------------------------------
    |  DynamicReportWindowPane [ToolWindowPane] |
    -------------------------------------------

    implements Dynamic Analisys Report Window
  */
  /// <summary>
  /// This class implements the tool window exposed by this package and hosts a user control.
  ///
  /// In Visual Studio tool windows are composed of a frame (implemented by the shell) and a pane, 
  /// usually implemented by the package implementer.
  ///
  /// This class derives from the ToolWindowPane class provided from the MPF in order to use its 
  /// implementation of the IVsWindowPane interface.
  /// </summary>
  [Guid("7CAA88E0-EAAC-4feb-B283-9430DE732287")]
  public class DynamicReportWindowPane : ToolWindowPane
  {
    /// <summary>
    /// Standard constructor for the tool window.
    /// </summary>
    public DynamicReportWindowPane()
      : base(null)
    {
      Trace.WriteLine(
        String.Format(CultureInfo.CurrentCulture,
          "Entering constructor for class {0}.", this.GetType().Name));
      // Set the image that will appear on the tab of the window frame
      // when docked with an other window
      // The resource ID correspond to the one defined in the resx file
      // while the Index is the offset in the bitmap strip. Each image in
      // the strip being 16x16.
      this.BitmapResourceID = 300;
      this.BitmapIndex = 9;

      control = new ReportWindow();
      // A pane constructed later replaces this reference.
      ObmeRix.Report_Pane = this;
    }

    public ReportWindow control;

    /// <summary>
    /// Backing field for reportWindowPane; it stays null until the first access creates the pane.
    /// </summary>
    private IVsOutputWindowPane ReportWindowPane;

    private IVsOutputWindowPane reportWindowPane
    {
      get
      {
        if (ReportWindowPane == null)
        {
          var shell = (IVsUIShell)GetService(typeof(SVsUIShell));
          var myGuid = new Guid("{CF2DDC32-8CAD-11D2-9302-005345000000}");
          IVsWindowFrame outputWindowFrame;
          ErrorHandler.ThrowOnFailure(shell.FindToolWindow((uint)__VSFINDTOOLWIN.FTW_fFrameOnly, ref myGuid, out outputWindowFrame));
          var output = (IVsOutputWindow)GetService(typeof(SVsOutputWindow));

          var paneGuid = new Guid("{D1BF72DB-6250-4c0f-BEB0-EA78393DB8B9}");
          var package = (ObmeRix)Package;
          const string windowTitle = "Report Window";
          // Arguments of 0 for fInitVisible and fClearWithSolution make the pane start hidden and
          // keep it across solution loads; GetPane then fetches it, and any failing HRESULT
          // throws, leaving the cache null.
          ErrorHandler.ThrowOnFailure(output.CreatePane(ref paneGuid, windowTitle, 0, 0));
          ErrorHandler.ThrowOnFailure(output.GetPane(ref paneGuid, out ReportWindowPane));
        }
        return ReportWindowPane;
      }
    }
    
    public string NominalCaption;

    /// <summary>
    /// This property returns the handle to the user control that should
    /// be hosted in the Tool Window.
    /// </summary>
    override public IWin32Window Window
    {
      get { return control; }
    }

    /// <summary>
    /// Runs after the frame exists, so the caption and frame properties are set here rather than in
    /// the constructor.
    /// </summary>
    public override void OnToolWindowCreated()
    {
      base.OnToolWindowCreated();
      // Запоминаем изначальный заголовок
      var package = (ObmeRix)Package;
      NominalCaption = package.GetResourceString("@125");
      //Устанавливаем его
      Caption = NominalCaption;
      // Reading reportWindowPane here triggers creation of the output pane.
      var status = new WindowStatus(reportWindowPane);
      
      ErrorHandler.ThrowOnFailure(((IVsWindowFrame)Frame).SetProperty((int)__VSFPROPID.VSFPROPID_ViewHelper, status));
      control.CurrentState = status;
    }
  }
}
