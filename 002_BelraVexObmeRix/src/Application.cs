namespace BelraVex.ObmeRix
{
  using System;
  using System.Collections;
  using System.Collections.Generic;
  using System.ComponentModel.Design;
  using System.Diagnostics;
  using System.IO;
  using System.Reflection;
  using System.Runtime.InteropServices;
  using System.Text;
  using System.Text.RegularExpressions;
  using System.Threading;
  using System.Windows.Forms;
  using EnvDTE;
  using EnvDTE80;
  using Microsoft.VisualStudio;
  using Microsoft.VisualStudio.OLE.Interop;
  using Microsoft.VisualStudio.Shell;
  using Microsoft.VisualStudio.Shell.Interop;
  using Microsoft.VisualStudio.TextManager.Interop;
  using BelraVex.ObmeRix.CommonTypes;
  using BelraVex.ObmeRix.UI.DynamicErrorList;
  using BelraVex.ObmeRix.UI.StartPage;

  using Microsoft.Build.Exceptions;

  public class Application
  {
    /// <summary>
    /// Reads the CurrentTheme value under the current user's General key, opened read-only; returns
    /// null when the key is absent, and also when the value is missing or not a string, because the
    /// as-cast turns any non-string into null.
    /// </summary>
    public string GetVSColorThemeGUID()
    {
      string keyPath = "Software\\Microsoft\\VisualStudio\\11.0\\General";
      string valueName = "CurrentTheme";
      using (Microsoft.Win32.RegistryKey key = Microsoft.Win32.Registry.CurrentUser.OpenSubKey(keyPath, false))
      {
        if (key == null)
          return null;

        return key.GetValue(valueName, null) as string;
      }
    }

    /// <summary>
    /// Runs File.OpenProject with the path wrapped in double quotes after a leading space, so a
    /// path containing spaces reaches the command as one argument.
    /// </summary>
    public void OpenProjectInMSVS(string Path)
    {
      ObmeRix.AppInstance.ExecuteDTECommand("File.OpenProject", " \"" + Path + "\"");
    }

    public string GetDTEVersion()
    {
      return ObmeRix.DTE.Version;
    }

    public bool IsSolutionOpen()
    {
      EnvDTE80.Solution2 solution = ObmeRix.DTE.Solution as EnvDTE80.Solution2;
      if (solution == null)
        return false;

      if (solution.IsOpen)
        return true;

      return false;
    }

    /// <summary>
    /// Returns the solution's FileName only while a solution is open; when the DTE solution is not
    /// a Solution2 or nothing is open, the result is an empty string rather than null.
    /// </summary>
    public string GetSolutionName()
    {
      EnvDTE80.Solution2 solution = ObmeRix.DTE.Solution as EnvDTE80.Solution2;
      if (solution == null)
        return string.Empty;

      if (solution.IsOpen)
        return solution.FileName;

      return string.Empty;
    }

    /// <summary>
    /// Activates the main IDE window, then shows the output tool window through its registered
    /// command; the tray icon is hidden only when no analysis run is active, so a running analysis
    /// keeps its icon.
    /// </summary>
    public void BringEVBENORToolWindowToFront()
    {
      ObmeRix.DTE.MainWindow.Activate();
      if (!ProcessingStarted.IsRunning)
        ObmeRix.EVBENORErrorList_pane.control.tray_EVBENOR.HideIcon();

      ObmeRix.AppInstance.ExecuteDTECommand("ObmeRix.ShowObmeRixOutputWindow");
    }

    public void NavigateToURLInWindow(string url)
    {
      ObmeRix.DTE.ItemOperations.Navigate(url, vsNavigateOptions.vsNavigateOptionsNewWindow);
    }

    /// <summary>
    /// Reports whether the project's SupportedPlatforms list contains exactly PlatformX64. A
    /// project whose ConfigurationManager is unreadable or null is assumed to have it (true), while
    /// an empty platform list gives false. Example: a list of just Win32 gives false, so a 64-bit
    /// active platform then makes CanCheckCppProject cancel.
    /// </summary>
    private bool IsX64CompilerInstalled(EnvDTE.Project project)
    {
      ConfigurationManager configurationManager = null;
      try
      {
        configurationManager = project.ConfigurationManager;
      }
      catch (Exception)
      {
      }

      if (configurationManager == null)
        return true;

      Array platforms = (Array)configurationManager.SupportedPlatforms;
      if (platforms.Length == 0)
        return false;

      bool found = false;
      foreach (string platform in platforms)
      {
        if (platform == Resources.PlatformX64)
        {
          found = true;
          break;
        }
      }

      return found;
    }

    /// <summary>
    /// Reports whether the active platform is PlatformX64 or PlatformItanium. Missing configuration
    /// data gives true, so such a project then depends on IsX64CompilerInstalled, which also
    /// answers true for a null manager; an ArgumentException is first logged as an invalid
    /// configuration. Only an exception while reading PlatformName gives false.
    /// </summary>
    private bool IsX64PlatformActive(EnvDTE.Project project)
    {
      ConfigurationManager configurationManager = null;
      try
      {
        configurationManager = project.ConfigurationManager;
      }
      catch (Exception)
      {
      }

      if (configurationManager == null)
        return true;

      Configuration activeConfiguration = null;
      try
      {
        activeConfiguration = configurationManager.ActiveConfiguration;
      }
      catch (System.ArgumentException)
      {
        LogInvalidConfigurationException(project.Name);
      }
      catch (Exception)
      {
      }

      if (activeConfiguration == null)
        return true;

      try
      {
        string platformName = activeConfiguration.PlatformName;
        return platformName == Resources.PlatformX64 || platformName == Resources.PlatformItanium;
      }
      catch (Exception)
      {
      }

      return false;
    }

    /// <summary>
    /// Combines the two platform probes. Only when the active platform counts as 64-bit and x64 is
    /// absent from SupportedPlatforms does it show the install message and return Cancel; every
    /// other case returns Yes. Example: active Itanium with supported platforms {Win32} gives
    /// Cancel, while active Win32 gives Yes without looking at the list.
    /// </summary>
    public DialogResult CanCheckCppProject(EnvDTE.Project project)
    {
      if (IsX64PlatformActive(project))
      {
        if (IsX64CompilerInstalled(project))
          return DialogResult.Yes;

        Utility.InformationMessage(Resources.InstallX64Compiler);
        return DialogResult.Cancel;
      }

      return DialogResult.Yes;
    }

    /// <summary>
    /// Same decision as CanCheckCppProject without any message: true unless a 64-bit platform is
    /// active and x64 is not among the supported platforms.
    /// </summary>
    private bool CanCheckProjectSilent(EnvDTE.Project project)
    {
      if (IsX64PlatformActive(project))
        return IsX64CompilerInstalled(project);

      return true;
    }

    /// <summary>
    /// Cache of "Configuration|Platform" strings keyed by project UniqueName, filled by
    /// GetConfigurationPattern and cleared by the collectors before they enumerate, so each run
    /// reads the active configurations afresh.
    /// </summary>
    public Hashtable PatternsForActiveConfigurations = new Hashtable();
    public bool AllowIncrementalAnalysis = true;

    public void ExecuteDTECommand(string command)
    {
      ObmeRix.DTE.ExecuteCommand(command, String.Empty);
    }

    public void ExecuteDTECommand(string command, string arg)
    {
      ObmeRix.DTE.ExecuteCommand(command, arg);
    }

    public void SaveAllFiles()
    {
      ExecuteDTECommand("File.SaveAll");
    }

    public void SaveSelectedFiles()
    {
      ExecuteDTECommand("File.SaveSelectedItems");
    }

    private static Action fg;

    /// <summary>
    /// Converts the preprocessor chosen in settings; command-line solution runs may replace it with
    /// the one given in param.
    /// </summary>
    private PreprocessorEnum GetCurrentPreprocessor()
    {
      return
        EnumConverter.ToPreprocessorEnum(
          SettingsManager.
            Instance.Settings.Preprocessor
        );
    }

    /// <summary>
    /// Incremental runs, and runs with a parameter string, go straight to the worker thread with
    /// both values packed for ProcessSolutionInternal(object). Only a full run with an empty param
    /// asks LogModificationCheck first, and nothing starts if that returns false. That path uses
    /// the parameterless overload, which packs an empty string and false.
    /// </summary>
    public void ProcessSolution(string param, bool IncrementalBuild)
    {
      if (IncrementalBuild)
      {
        Utility.RunCommandInThreadWithParam(ProcessSolutionInternal, param, IncrementalBuild, ApartmentState.STA);
      }
      else
      {
        if (string.IsNullOrEmpty(param))
        {
            if (ProcessingEngine.Instance.LogModificationCheck(ProcessingEngine.LogModificationCheckType.OnFileProcessing))
            {
                Utility.RunCommandInThread(new ThreadStart(ProcessSolutionInternal), ApartmentState.STA);
            }
        }
        else
        {
            Utility.RunCommandInThreadWithParam(ProcessSolutionInternal, param, IncrementalBuild, ApartmentState.STA);
        }
      }
    }

    /// <summary>
    /// Runs a full-solution check with an empty parameter string and the incremental flag off.
    /// </summary>
    private void ProcessSolutionInternal()
    {
      ProcessSolutionInternal(new object[] { string.Empty, false });
    }

    /// <summary>
    /// Closes the IDE with File.Exit unless a shutdown is already under way; command-line runs end
    /// through this.
    /// </summary>
    private void SilentExit()
    {
      if (!VisualStudioWantShutdown())
        ExecuteDTECommand("File.Exit");
    }

    /// <summary>
    /// PROCESS ALL THE SOLUTION AS IS
    /// </summary>
    private void ProcessSolutionInternal(object data)
    {
      // A solution run that arrives while ProcessingStarted.IsRunning reports an active run leaves
      // at once, before any state such as CurrentLogIsIncremental is touched.
      if (ProcessingStarted.IsRunning)
        return;

      // The thread helper passes a two-element object array: element 0 is the parameter string
      // (empty for an interactive run) and element 1 the incremental flag; any other shape makes
      // these casts throw.
      string param = (string)((object[])data)[0];
      bool IncrementalBuild = (bool)((object[])data)[1];

      ProcessingEngine.Instance.CurrentLogIsIncremental = IncrementalBuild;
      string externalFileListPath = string.Empty;

      // InteractiveMode is refreshed on each run from SystemInformation.UserInteractive, and the
      // progress dialog is used only in interactive sessions; the catch blocks use the same flag
      // to decide whether a dialog needs closing.
      ObmeRix.InteractiveMode = SystemInformation.UserInteractive;
      bool showProgressDialog = ObmeRix.InteractiveMode;

      // The outer finally makes every exit of a command-line run end with SilentExit, including
      // the early returns inside the using block and any handled exception.
      try
      {
       try
       {
        if (!string.IsNullOrEmpty(param))
        {
          // RunFromCommandLine is set to true only inside this non-empty check, so an empty param
          // leaves the engine's current value; the exception log is named after the log file taken
          // from param, with the suffix appended.
          ProcessingEngine.Instance.RunFromCommandLine = !string.IsNullOrEmpty(param);
          Utility.ExceptionsLogName = ProcessingEngine.Instance.GetLogFileFromParam(param) + ".exception_messages.txt";
        }

        if (ObmeRix.EVBENORErrorList_pane != null)
          ObmeRix.EVBENORErrorList_pane.control.ClearErrorList();

        bool successfulPlatformSet = true;
        // The checks and the analysis run inside this ProcessingStarted scope; any return in it
        // ends the method, so the statistics and log-saving steps after the scope are skipped.
        using (new ProcessingStarted())
        {
          // In command-line mode BackGroundLoadingCheck waits for package loading to settle; in
          // interactive mode it refuses while loading is in progress.
          if (!BackGroundLoadingCheck())
            return;

          if (!IncrementalBuild)
            ExecuteDTECommand("ObmeRix.ShowObmeRixOutputWindow");

          // The update check is made only for interactive runs, so a command-line run is never
          // stopped by a pending update.
          if (!ProcessingEngine.Instance.RunFromCommandLine)
            if (ProcessingEngine.Instance.NeedUpdate())
              return;

          // With an expired license a command-line run still writes the XML log to the path from
          // param before exiting; an interactive run just stops.
          if (Utility.LicenseExpired())
          {
            if (ProcessingEngine.Instance.RunFromCommandLine == true)
            {
              string logFilePath = ProcessingEngine.Instance.GetLogFileFromParam(param);
              ObmeRix.EVBENORErrorList_pane.control.SaveXMLLog(logFilePath);
              SilentExit();
            }

            return;
          }

          Solution2 vsSolution = ObmeRix.DTE.Solution as Solution2;
          // A closed solution only warns, and a solution with no projects returns without any
          // message.
          if (!vsSolution.IsOpen)
          {
            Utility.WarningMessage(Resources.SolutionNotOpen);
            return;
          }

          Projects projects = vsSolution.Projects;
          if (projects.Count == 0)
            return;

          // Any loaded project of the type IntelCPPProjectsPresentInSolution searches for blocks
          // the whole run with an information message.
          if (IntelCPPProjectsPresentInSolution())
          {
            Utility.InformationMessage(Resources.IntelProjectsPresent);
            return;
          }

          if ((ProcessingEngine.Instance.RunFromCommandLine == true))
          {
            string platform = ProcessingEngine.Instance.GetPlatformFromParam(param);
            // A platform value of "0" is treated as incorrect parameters and the run exits without
            // analysis. Otherwise the requested configuration and platform are switched before
            // files are collected, and a failed switch sets successfulPlatformSet to false.
            if (platform == "0")
            {
              Utility.InformationMessage(Resources.IncorrectParametersForCheckSolution);
              SilentExit();
              return;
            }

            string configuration = ProcessingEngine.Instance.GetConfigurationFromParam(param);
            successfulPlatformSet = SetPlatfromAndConfiguration(platform, configuration);

            externalFileListPath = ProcessingEngine.Instance.GetExternalFileListPath(param);
            // An external file list is optional: an empty path skips the check, but a named path
            // that does not exist ends the run with an error before any analysis.
            if (!string.IsNullOrEmpty(externalFileListPath) && !File.Exists(externalFileListPath))
            {
              Utility.ErrorMessage(string.Format(Resources.ExternalListNotFound, externalFileListPath), string.Empty);
              SilentExit();
              return;
            }
          }

          // When the platform switch failed, collection and analysis are skipped; the statistics
          // step after the scope still runs, but the XML log is not saved.
          if (successfulPlatformSet)
          {
            if (showProgressDialog)
            {
              // The progress dialog is sized with projects.Count; EnumHierarchyItemsFlatInternal
              // advances it by one for each Project node it visits.
              ProcessingEngine.Instance.CreateThreadAndProjectProgressDialog(IncrementalBuild);
              ProcessingEngine.Instance.SetProjectProgressDialogCount(projects.Count);
            }

            // Files are saved before collection, so the analysis reads the editor's current text
            // from disk.
            SaveAllFiles();

            List<ProjectItem> files = new List<ProjectItem>();
            // Collection walks every loaded C++ and C# project through IVsHierarchy; C# projects
            // are walked in CsProject mode, which keeps only one source item per project.
            bool result = GetFilesForAnalysisForSolution(files, showProgressDialog, HierarchyFileType.AllSupportedTypes);

            // A false result means the user cancelled in the progress dialog or a non-COM error
            // was already reported. In both cases, and when nothing was found, the dialog is
            // closed, but only an empty list produces the warning.
            if (!result || files.Count == 0)
            {
              if (showProgressDialog)
                ProcessingEngine.Instance.FinishProjectProgressDialog();

              if (files.Count == 0)
                Utility.WarningMessage(Resources.CheckableFilesNotFoundVisualCpp);

              if (ProcessingEngine.Instance.RunFromCommandLine == true)
                SilentExit();

              return;
            }

            if (showProgressDialog)
              ProcessingEngine.Instance.FinishProjectProgressDialog();

            // In command-line mode the preprocessor given in param replaces the one from settings.
            PreprocessorEnum preprocessor = GetCurrentPreprocessor();
            if ((ProcessingEngine.Instance.RunFromCommandLine == true))
            {
              preprocessor = ProcessingEngine.Instance.GetPreprocessorFromParam(param);
            }

            bool afterClang = false;
            // VisualCPPAfterClang is not passed on as such: items are built for Clang and
            // ProcessFiles receives afterClang = true instead. The same mapping is repeated in
            // each entry point below.
            if (preprocessor == PreprocessorEnum.VisualCPPAfterClang)
            {
              afterClang = true;
              preprocessor = PreprocessorEnum.Clang;
            }

            // addAsProjects is true only on this path. Each C# item is wrapped as a VsPkgCsProject
            // for its containing project, matching the one-item-per-project collection, while C++
            // items stay per file.
            List<IProcessableItem> projectItems = CreateSpecificProjectItems(files, preprocessor, true);

            if ((ProcessingEngine.Instance.RunFromCommandLine == true) && !string.IsNullOrEmpty(externalFileListPath))
            { // Synchronization with the file list happens only if requested.
              projectItems = ProcessingEngine.Instance.SyncWithExternalFileList(externalFileListPath, projectItems);
            }

            ProcessingEngine.Instance.ProcessFiles(projectItems, showProgressDialog, ProcessingEngine.Instance.RunFromCommandLine, IncrementalBuild, afterClang);
          }

        } // start process

        // Group statistics are written after the ProcessingStarted scope closes, whenever the run
        // reached this point, including a failed platform switch.
        if (SettingsManager.Instance.Settings.SaveProjectGroupStatistics)
        {
          BelraVex.ObmeRix.UI.DynamicErrorList.DynamicErrorListControl.Instance.WriteStatistics();
        }

        if ((ProcessingEngine.Instance.RunFromCommandLine == true))
        {
          // The XML log is saved inside a fresh ProcessingStarted scope and only after a
          // successful platform switch; the optional suppression of all messages requested in
          // param follows the save.
          if (successfulPlatformSet)
          using (new ProcessingStarted())
          {
            string logFilePath = ProcessingEngine.Instance.GetLogFileFromParam(param);
            ObmeRix.EVBENORErrorList_pane.control.SaveXMLLog(logFilePath);
            bool suppress = ProcessingEngine.Instance.GetSuppressionFromParam(param);

            if (suppress == true)
              BelraVex.ObmeRix.UI.DynamicErrorList.DynamicErrorListControl.Instance.SuppressAllMessages();
          }
        }
       } // try
       #region All the exceptions go here
       catch (COMException e)
       {
        // COM failures are ignored while the IDE is shutting down. Otherwise the dialog is closed,
        // and a command-line run reports the failure through ProcessInternalError while an
        // interactive one shows the COM interop message.
        if (!VisualStudioWantShutdown())
        {
          if (showProgressDialog)
            ProcessingEngine.Instance.FinishProjectProgressDialog();

          if (ProcessingEngine.Instance.RunFromCommandLine)
            Utility.ProcessInternalError(e);
          else
            Utility.ErrorMessage(Resources.ComInteropException, EnvironmentUtils.GetAppName());
        }
       }
       catch (Exception exception)
       {
        // Other exceptions pass the same shutdown filter and are reported together with the
        // solution file name.
        if (!VisualStudioWantShutdown())
        {
          if (showProgressDialog)
            ProcessingEngine.Instance.FinishProjectProgressDialog();

          // This can happen when a user closes Visual Studio - we may not do anything then...
          Utility.ProcessInternalError(exception, GetSolution());
        }
       }
       #endregion All the exceptions go here
      }
      finally
      {
        if (ProcessingEngine.Instance.RunFromCommandLine)
          SilentExit();
      }
    }

    /// <summary>
    /// Switches the solution to the named configuration and platform through IDE commands and
    /// returns whether both were accepted. The configuration must match a SolutionConfiguration
    /// name exactly, with case. The platform only needs to contain one of four platform names,
    /// ignoring case: any string containing PlatformX64's text, in any letter case, passes.
    /// </summary>
    private bool SetPlatfromAndConfiguration(string platform, string configuration)
    {
        Solution2 solution = (EnvDTE80.Solution2)ObmeRix.DTE.Solution;
        SolutionConfigurations solutionContexts = ((EnvDTE.Solution)solution).SolutionBuild.SolutionConfigurations;
        bool flag = true;
        // SolutionConfigurations is 1-based, so the loop runs from 1 to Count inclusive; flag
        // stays true when no name matches.
        for (int i = 1; i <= solutionContexts.Count; i++)
        {
            SolutionConfiguration configurationString = solutionContexts.Item(i) as SolutionConfiguration;
            if (configurationString.Name == configuration)
            {
                flag = false;
                break;
            }
        }

        if (flag)
        {
            string message = string.Format(Resources.ConfigurationNotFound, configuration);
            Utility.InformationMessage(message);
            return false;
        }

        // Command-line runs pause five seconds before the switch, and each switch command is
        // followed by a one-second pause before the next step.
        if ((ProcessingEngine.Instance.RunFromCommandLine == true))
            System.Threading.Thread.Sleep(5000);

        ExecuteDTECommand("Build.SolutionConfigurations", configuration);
        System.Threading.Thread.Sleep(1000);

        List<string> supportedPlatforms = new List<string>() { Resources.PlatformWin32.ToLower(),
                                                                   Resources.PlatformX64.ToLower(),
                                                                   Resources.PlatformItanium.ToLower(),
                                                                   Resources.PlatformARMV4.ToLower() };
        bool planformSupported = false;

        // The loop does not stop at the first match; any contained name sets planformSupported.
        foreach (string p in supportedPlatforms)
            if (platform.ToLower().Contains(p))
                planformSupported = true;

        if (!planformSupported)
        {
            string message = string.Format(Resources.PlatformNotSupported, platform);
            // The refusal message lists all four names separated by ", " with a period after the
            // last one; the last entry is detected by string equality with the list's final
            // element.
            foreach (string p in supportedPlatforms)
            {
                message += p;
                if (p == supportedPlatforms[supportedPlatforms.Count - 1])
                {
                    message += ".";
                }
                else
                {
                    message += ", ";
                }
            }
            Utility.InformationMessage(message);
            return false;
        }

        // The platform is passed to the command as given, not lowercased.
        ExecuteDTECommand("Build.SolutionPlatforms", platform);
        System.Threading.Thread.Sleep(1000);

        return true;
    }

    // PROCESS CURRENT PROJECT
    public void ProcessCurrentProject()
    {
        // Project analysis starts on an STA worker thread only when LogModificationCheck permits
        // file processing.
        if (ProcessingEngine.Instance.LogModificationCheck(ProcessingEngine.LogModificationCheckType.OnFileProcessing))
        {
            Utility.RunCommandInThread(new ThreadStart(ProcessCurrentProjectInternal), ApartmentState.STA);
        }
    }

    public void ProcessSelectedItems()
    {
        // Same gate as the other file-processing commands: no thread is started when
        // LogModificationCheck returns false.
        if (ProcessingEngine.Instance.LogModificationCheck(ProcessingEngine.LogModificationCheckType.OnFileProcessing))
        {
        Utility.RunCommandInThread(new ThreadStart(ProcessSelectedItemsInternal), ApartmentState.STA);
        }
    }

    /// <summary>
    /// Incremental processing starts without the LogModificationCheck that the other entry points
    /// make; the worker makes the OnIncremental check itself once it has found changed files.
    /// </summary>
    public void ProcessIncrementalFiles()
    {
      Utility.RunCommandInThread(new ThreadStart(ProcessIncrementalFilesInternal), ApartmentState.STA);
    }

    /// <summary>
    /// Maps a DTE project to its IVsHierarchy, using the project GUID looked up through the
    /// solution service reached from the project's DTE. Returns null for an unloaded project or
    /// when no hierarchy is found; EnumHierarchyItemsFlat returns immediately for that null.
    /// </summary>
    public static Microsoft.VisualStudio.Shell.Interop.IVsHierarchy ToHierarchy(EnvDTE.Project project)
    {
      System.IServiceProvider serviceProvider = new Microsoft.VisualStudio.Shell.ServiceProvider(project.DTE as Microsoft.VisualStudio.OLE.Interop.IServiceProvider);
      Guid projectGuid = GetProjectGuid(serviceProvider, project);
      if (projectGuid == Guid.Empty)
        return null;

      // here we get the IVsHierarchy
      return VsShellUtilities.GetHierarchy(serviceProvider, projectGuid);
    }

    /// <summary>
    /// Unloaded projects are filtered first by ProjectUnloaded. The others are found by their
    /// FullName passed as the unique name, and the root node's ProjectIDGuid property is read; a
    /// failing HRESULT is turned into an exception.
    /// </summary>
    private static Guid GetProjectGuid(System.IServiceProvider serviceProvider, EnvDTE.Project project)
    {
      if (ProjectUnloaded(project))
        return Guid.Empty;

      IVsSolution solution = (IVsSolution)serviceProvider.GetService(typeof(SVsSolution));
      IVsHierarchy hier;
      solution.GetProjectOfUniqueName(project.FullName, out hier);
      if (hier != null)
      {
        Guid projectGuid;
        ErrorHandler.ThrowOnFailure(hier.GetGuidProperty((uint)VSConstants.VSITEMID.Root, (int)__VSHPROPID.VSHPROPID_ProjectIDGuid, out projectGuid));
        return projectGuid;
      }

      return Guid.Empty;
    }

    /// <summary>
    /// Checks the entries recorded in IncrementalOBJFiles, which map a path to a tuple of
    /// ProjectItem, recorded timestamp and item type, and analyzes only the items whose files
    /// changed.
    /// </summary>
    private void ProcessIncrementalFilesInternal()
    // this takes files from incrementals
    {
      try
      {
        // The incremental log flag is set before the ProcessingStarted scope, so it holds for this
        // run even when a later check returns early.
        ProcessingEngine.Instance.CurrentLogIsIncremental = true;

        ObmeRix.InteractiveMode = SystemInformation.UserInteractive;
        bool showProgressDialog = ObmeRix.InteractiveMode;

        List<ProjectItem> trashitems = new List<ProjectItem>();

        using (new ProcessingStarted(true))
        {
          // Unlike the full commands, an incremental run simply returns while background loading
          // is in progress, with no message.
          if (ObmeRix.PackageBackgroundLoadingState.LoadingInProgress == ObmeRix.Package.BackgroundLoadingState)
            return;

          if (ProcessingEngine.Instance.NeedUpdate())
            return;

          if (Utility.LicenseExpired())
            return;

          PreprocessorEnum preprocessor = GetCurrentPreprocessor();

          bool afterClang = false;
          if (preprocessor == PreprocessorEnum.VisualCPPAfterClang)
          {
            afterClang = true;
            preprocessor = PreprocessorEnum.Clang;
          }

          foreach (string objPath in ObmeRix.IncrementalOBJFiles.Keys)
          {
            Tuple<EnvDTE.ProjectItem, DateTime?, HierarchyFileType> opElem = ObmeRix.IncrementalOBJFiles[objPath];

            // For a C++ source entry, a missing timestamp queues the item whenever its file now
            // exists; a recorded timestamp queues it only when the file's last write time differs.
            // Example: recorded 10:00:00, file written at 10:05:00, Compare is non-zero and the
            // item is added; a file that no longer exists is never added.
            if (opElem.Item3 == HierarchyFileType.CppSource)
            {
              if (!opElem.Item2.HasValue)
              {
                if (File.Exists(objPath))
                  trashitems.Add(opElem.Item1);
              }
              else
              {
                DateTime incrementalLastDateTime = opElem.Item2.Value;
                if (File.Exists(objPath))
                  if (DateTime.Compare(incrementalLastDateTime, File.GetLastWriteTime(objPath)) != 0)
                    trashitems.Add(opElem.Item1);
              }
            }
            else if (opElem.Item3 == HierarchyFileType.CsProject)
            {
              // For a C# project entry, only a recorded timestamp with an existing file counts.
              // When the write time differs, all C# sources of the containing project are listed
              // without a progress dialog, and only those written strictly later than the recorded
              // time are queued. Example: recorded 10:00; a.cs written at 10:02 is added, b.cs
              // written at 09:58 is not.
              if (opElem.Item2.HasValue && File.Exists(objPath))
              {
                  if (DateTime.Compare(opElem.Item2.Value, File.GetLastWriteTime(objPath)) != 0)
                  {
                    var trashitems_from_csproject = new List<ProjectItem>();
                    GetFilesFromProject(opElem.Item1.ContainingProject, HierarchyFileType.CsSource, false, trashitems_from_csproject, true);

                    foreach (var item in trashitems_from_csproject)
                    {
                      string sourceFile = GetSourceFilename(item);
                      if (File.Exists(sourceFile))
                        if (DateTime.Compare(File.GetLastWriteTime(sourceFile), opElem.Item2.Value) > 0)
                          trashitems.Add(item);
                    }
                  }
              }
            }
          }

          // When no item changed, nothing is processed and the error list keeps its previous
          // content.
          if (trashitems.Count > 0)
          {
            List<IProcessableItem> projectItems = CreateSpecificProjectItems(trashitems, preprocessor);

            // The OnIncremental log check can still veto the run after the items were built.
            if (ProcessingEngine.Instance.LogModificationCheck(ProcessingEngine.LogModificationCheckType.OnIncremental))
            {
              if (ObmeRix.EVBENORErrorList_pane != null)
              {
                // The pane caption is reset through CommonUIInvoke on the pane's control, while
                // the error list is cleared directly; a depth setting other than Local is passed
                // to the control before processing.
                Utility.CommonUIInvoke(ObmeRix.EVBENORErrorList_pane.control, (Action)(() => ObmeRix.EVBENORErrorList_pane.Caption = ObmeRix.EVBENORErrorList_pane.NominalCaption));
                ObmeRix.EVBENORErrorList_pane.control.ClearErrorList();
                if (SettingsManager.Instance.Settings.IncrementalDepthLevel != IncrementalAnalysisDepthLevel.Local)
                    ObmeRix.EVBENORErrorList_pane.control.SetIncrementalAnalysisDepth(SettingsManager.Instance.Settings.IncrementalDepthLevel);
              }

              // ProcessFiles receives false for the command-line flag and true for incremental.
              ProcessingEngine.Instance.ProcessFiles(projectItems, showProgressDialog, false, true, afterClang);
            }
          }
        }
      }
      catch (Exception exception)
      {
        if (!VisualStudioWantShutdown())
        {
          if (ObmeRix.InteractiveMode)
            ProcessingEngine.Instance.FinishProjectProgressDialog();

          Utility.ProcessInternalError(exception, GetSolution());
        }
      }
      finally
      {
        // Because the map is cleared in finally, entries recorded for this run are dropped even
        // after an exception or an early return.
        ObmeRix.IncrementalOBJFiles.Clear(); // always
      }
    }

    /// <summary>
    /// Collects source items below a DTE node. A Project goes to GetFilesFromProject with CppSource
    /// or CsSource according to its kind. A ProjectItem that is a C++ or C# source is added once,
    /// and any other item with children is descended into recursively. The ref list is only
    /// appended to, never replaced.
    /// </summary>
    void WalkProjectItemTree(object CurrentItem, ref List<ProjectItem> files, bool ShowProgressDialog)
    {
      // Project processing here
      EnvDTE.Project project = CurrentItem as EnvDTE.Project;
      if (project != null)
      {
        HierarchyFileType fileType = HierarchyFileType.CppSource;
        if (VCsProjectEngine.IsCsProject(project))
        {
          fileType = HierarchyFileType.CsSource;
        }
        GetFilesFromProject(project, fileType, ShowProgressDialog, files, true);
        return;
      }

      // Project item processing here
      EnvDTE.ProjectItem projectItem = CurrentItem as EnvDTE.ProjectItem;
      if (projectItem != null)
      {
        if (ObmeRix.Package.CppProjectEngineInstance.IsCPPSource(projectItem) && !files.Contains(projectItem))
        {
          files.Add(projectItem);
        }
        else if (VCsProjectEngine.IsCsSourceFile(projectItem) && !files.Contains(projectItem))
        {
          files.Add(projectItem);
        }
        else if ((projectItem.ProjectItems != null) && (projectItem.ProjectItems.Count > 0))
        {
          foreach (object item in projectItem.ProjectItems)
            WalkProjectItemTree(item, ref files, ShowProgressDialog);
         }
      }
    }

    /// <summary>
    /// Collects items from one project or, for kinds outside IsProjectKindSupported, from the
    /// projects nested under it as in a solution folder. A C++ project is enumerated for CppSource
    /// when fileType is AllSupportedTypes, CppHeader or CppSource, so even a header request
    /// collects sources. A C# project uses CsSource for a whole traverse and CsProject otherwise.
    /// Excluded projects are skipped, and no progress dialog or pre-build step runs here.
    /// </summary>
    public void WalkSolutionFolders(EnvDTE.Project prj, ref List<ProjectItem> files, HierarchyFileType fileType = HierarchyFileType.AllSupportedTypes, bool wholeProjectTraverse = true)
    {
        using (var trace = new TraceGuard(MethodBase.GetCurrentMethod().Name))
        {
            if (IsProjectKindSupported(prj.Kind))
            {
                if ((fileType == HierarchyFileType.AllSupportedTypes || fileType == HierarchyFileType.CppHeader || fileType == HierarchyFileType.CppSource)
                    && ObmeRix.Package.CppProjectEngineInstance.IsCppProject(prj))
                {
                    if (!ProjectExcludedFromBuild(prj))
                    {
                        var hier = ToHierarchy(prj);
                        EnumHierarchyItemsFlat((uint)VSConstants.VSITEMID.Root, hier, 0, false, files, false, HierarchyFileType.CppSource);
                    }
                }
                else if ((fileType == HierarchyFileType.AllSupportedTypes || fileType == HierarchyFileType.CsProject || fileType == HierarchyFileType.CsSource)
                    && VCsProjectEngine.IsCsProject(prj) && !ProjectExcludedFromBuild(prj))
                {
                    var hier = ToHierarchy(prj);
                    EnumHierarchyItemsFlat((uint)VSConstants.VSITEMID.Root, hier, 0, false, files, false,
                        wholeProjectTraverse ?
                        HierarchyFileType.CsSource
                        : HierarchyFileType.CsProject
                    );
                }
            }
            else // Solution Folder case
            {
                if (prj.ProjectItems != null)
                {
                    foreach (EnvDTE.ProjectItem item in prj.ProjectItems)
                    {
                        // Only children whose Object is a loaded Project are followed; plain files
                        // placed directly under a solution folder are not collected.
                        EnvDTE.Project subProject = item.Object as EnvDTE.Project;
                        if (subProject != null)
                        {
                            if (!ProjectUnloaded(subProject))
                            {
                                WalkSolutionFolders(subProject, ref files, fileType, wholeProjectTraverse);
                            }
                        }
                    }
                }
            }
        }
    }

    /// <summary>
    /// Accepts exactly two project-kind GUIDs, compared case-insensitively in braced form; they are
    /// the same two kinds that GetFilesForAnalysisForSolution pairs with CppSource and CsProject.
    /// Every other kind returns false, which the selection and folder walkers treat as a solution
    /// folder.
    /// </summary>
    public static bool IsProjectKindSupported(string kindGuid)
    {
        if (kindGuid.ToLower().Equals("{" + "8BC9CEB8-8B4A-11D0-8D11-00A0C91BC942".ToLower() + "}")
            || kindGuid.ToLower().Equals("{" + "FAE04EC0-301F-11D3-BF4B-00C04F79EFBC".ToLower() + "}"))
        {
          return true;
        }
        else
        {
           return false;
        }
    }

    private void ProcessSelectedItemsInternal()
    {
      // Leaves at once while another run is active.
      if (ProcessingStarted.IsRunning)
        return;

      ObmeRix.InteractiveMode = SystemInformation.UserInteractive;
      bool showProgressDialog = ObmeRix.InteractiveMode;

      try
      {
        ProcessingEngine.Instance.CurrentLogIsIncremental = false;

        if (ObmeRix.EVBENORErrorList_pane != null)
          ObmeRix.EVBENORErrorList_pane.control.ClearErrorList();

        using (new ProcessingStarted())
        {
          if (!BackGroundLoadingCheck())
            return;

          ExecuteDTECommand("ObmeRix.ShowObmeRixOutputWindow");

          if (ProcessingEngine.Instance.NeedUpdate())
            return;

          if (Utility.LicenseExpired())
            return;

          SaveAllFiles();

          List<ProjectItem> files = new List<ProjectItem>();

          SelectedItems selectedItems = ObmeRix.DTE.SelectedItems;
          // The configuration-pattern cache is emptied before the selection is read, so patterns
          // are looked up again for this run.
          PatternsForActiveConfigurations.Clear();

          if (IntelCPPProjectsPresentInSolution())
          {
            Utility.InformationMessage(Resources.IntelProjectsPresent);
            return;
          }

          // Each selected entry is either a project or a project item. A project of supported kind
          // yields all its C++ or C# sources (C# here means every source, not one per project).
          // Other projects are walked as solution folders unless unloaded. An item that is itself
          // a source is added once; an item with children is walked with WalkProjectItemTree.
          foreach (SelectedItem selItem in selectedItems)
          {
            if (selItem.Project != null)
            {
              if (IsProjectKindSupported(selItem.Project.Kind))
              {
                // With the dialog enabled, GetFilesFromProject opens and closes its own one-step
                // progress dialog for every selected project.
                if (ObmeRix.Package.CppProjectEngineInstance.IsCppProject(selItem.Project))
                  GetFilesFromProject(selItem.Project, HierarchyFileType.CppSource, showProgressDialog, files, true);
                else if (VCsProjectEngine.IsCsProject(selItem.Project))
                  GetFilesFromProject(selItem.Project, HierarchyFileType.CsSource, showProgressDialog, files, true);
              }
              else
              {
                if (selItem.Project.ProjectItems != null)
                {
                  if (!ProjectUnloaded(selItem.Project))
                  {
                    WalkSolutionFolders(selItem.Project, ref files);
                  }

                  TraceGuard.TraceMessage("#D118DD8#-2 WalkSolutionFolders: Total files " + files.Count.ToString(), TraceEventType.Information);
                }
              }
            }
            else if (selItem.ProjectItem != null)
            {
              if (ObmeRix.Package.CppProjectEngineInstance.IsCPPSource(selItem.ProjectItem))
              {
                if (!files.Contains(selItem.ProjectItem))
                  files.Add(selItem.ProjectItem);
              }
              else if (VCsProjectEngine.IsCsSourceFile(selItem.ProjectItem))
              { // C# files are treating here
                if (!files.Contains(selItem.ProjectItem))
                  files.Add(selItem.ProjectItem);
              }
              else if ((selItem.ProjectItem.ProjectItems != null) && (selItem.ProjectItem.ProjectItems.Count > 0))
              {
                WalkProjectItemTree(selItem.ProjectItem, ref files, showProgressDialog);
              }
            }
          } // foreach

          // An empty collection, such as a selection holding only non-source items, stops with the
          // standard warning.
          if (files.Count == 0)
          {
            Utility.WarningMessage(Resources.CheckableFilesNotFoundVisualCpp);
            return;
          }

          PreprocessorEnum preprocessor = GetCurrentPreprocessor();

          bool afterClang = false;
          if (preprocessor == PreprocessorEnum.VisualCPPAfterClang)
          {
            afterClang = true;
            preprocessor = PreprocessorEnum.Clang;
          }

          List<IProcessableItem> projectItems = CreateSpecificProjectItems(files, preprocessor);

          ProcessingEngine.Instance.ProcessFiles(projectItems, showProgressDialog, false, false, afterClang);
        }
      }
      catch (COMException)
      {
        if (!VisualStudioWantShutdown())
        {
          if (showProgressDialog)
            ProcessingEngine.Instance.FinishProjectProgressDialog();

          Utility.ErrorMessage(Resources.ComInteropException, EnvironmentUtils.GetAppName());
        }
      }
      catch (InvalidProjectFileException e)
      {
        // An invalid project file is only passed to LogMessageFromExtension, without closing the
        // progress dialog or checking for shutdown.
        Utility.LogMessageFromExtension(string.Empty, e.Message, string.Empty);
      }
      catch (Exception e)
      {
        if (!VisualStudioWantShutdown())
        {
          if (showProgressDialog)
            ProcessingEngine.Instance.FinishProjectProgressDialog();
    
          Utility.ProcessInternalError(e, GetSolution());
        }
      }
    }

    /// <summary>
    /// Decides whether an analysis may start with respect to package initialization and background
    /// loading; it returns false only in interactive mode. The trace guard records both states on
    /// entry.
    /// </summary>
    public bool BackGroundLoadingCheck()
    {
      using (new TraceGuard(MethodBase.GetCurrentMethod().Name,
        "BackgroundLoadingState is: " + ObmeRix.Package.BackgroundLoadingState.ToString() 
        + "; PackageInitializationComplete is:" + ObmeRix.Package.PackageInitializationComplete.ToString()
        ))
      {
        // Command-line mode never refuses; it waits instead. If initialization is complete and
        // loading already completed, it returns true at once. If initialization is complete but
        // loading is not, the state is set to LoadingInProgress and the method then waits for it
        // to change.
        if (ProcessingEngine.Instance.RunFromCommandLine)
        {
          bool needLongWait = false;
          if (ObmeRix.Package.PackageInitializationComplete == true)
          {
            if (ObmeRix.Package.BackgroundLoadingState != ObmeRix.PackageBackgroundLoadingState.LoadingCompleted)
              ObmeRix.Package.BackgroundLoadingState = ObmeRix.PackageBackgroundLoadingState.LoadingInProgress;
            else
              return true;
          } else
            needLongWait = true;

          // Polls once a second until initialization completes; when it was not complete on entry,
          // an extra thirty-second pause follows before the loading-state poll. Neither poll has a
          // time limit.
          while (ObmeRix.Package.PackageInitializationComplete == false)
            System.Threading.Thread.Sleep(1000);

          if (needLongWait)
            System.Threading.Thread.Sleep(30000);

          while (ObmeRix.Package.BackgroundLoadingState == ObmeRix.PackageBackgroundLoadingState.LoadingInProgress)
            System.Threading.Thread.Sleep(1000);
        }
        else
        {
          // Interactive mode does not wait: while loading is in progress it shows a message and
          // returns false, and the caller abandons the command.
          if (ObmeRix.Package.BackgroundLoadingState == ObmeRix.PackageBackgroundLoadingState.LoadingInProgress)
          {
            Utility.InformationMessage(Resources.BackgroundLoadingInProgress);
            return false;
          }
        }
      }
   
      return true;
    }

    /// <summary>
    /// Analyzes every source of one project, chosen from the active document or from the Solution
    /// Explorer selection.
    /// </summary>
    private void ProcessCurrentProjectInternal()
    {
      ObmeRix.InteractiveMode = SystemInformation.UserInteractive;
      bool showProgressDialog = ObmeRix.InteractiveMode;

      try
      {
        ProcessingEngine.Instance.CurrentLogIsIncremental = false;

        if (ObmeRix.EVBENORErrorList_pane != null)
          ObmeRix.EVBENORErrorList_pane.control.ClearErrorList();

        using (new ProcessingStarted())
        {
          if (!BackGroundLoadingCheck())
            return;

          ExecuteDTECommand("ObmeRix.ShowObmeRixOutputWindow");

          if (ProcessingEngine.Instance.NeedUpdate())
            return;

          if (Utility.LicenseExpired())
            return;

          if (IntelCPPProjectsPresentInSolution())
          {
            Utility.InformationMessage(Resources.IntelProjectsPresent);
            return;
          }

          object[] projects = null;
          Project currentProject = null;
          Document doc = ObmeRix.DTE.ActiveDocument;
          // The active document's containing project wins when its kind is supported; a document
          // outside a supported project falls through to the selection.
          if ((doc != null) && (doc.ProjectItem != null) && IsProjectKindSupported(doc.ProjectItem.ContainingProject.Kind))
          {
            currentProject = doc.ProjectItem.ContainingProject;
          }
          else
          {
            try
            {
              // ActiveSolutionProjects is cast to object[]; any failure there is reported as no
              // project selected.
              projects = (object[])ObmeRix.DTE.ActiveSolutionProjects;
            }
            catch (Exception)
            {
              Utility.WarningMessage(Resources.ProjectNotSelected);
              return;
            }

            if (projects.Length == 0)
            {
              // With nothing selected, the first project is taken only when the solution's
              // Projects collection has exactly two entries, and any other count gives the
              // no-project warning. With a selection, only the first selected project is used.
              if (2 == ObmeRix.DTE.Solution.Projects.Count)
                currentProject = ObmeRix.DTE.Solution.Projects.Item(1);
              else
              {
                Utility.WarningMessage(Resources.ProjectNotSelected);
                return;
              }
            }
            else
            {
              currentProject = (EnvDTE.Project)projects[0];
            }
          }

          SaveAllFiles();

          // The kind is checked again because a selected project may be of any kind, such as a
          // solution folder.
          if (!(IsProjectKindSupported(currentProject.Kind)))
          {
            Utility.InformationMessage(Resources.ProjectTypeNotSupported);
            return;
          }

          List<ProjectItem> projectItems = new List<ProjectItem>();
          // A C# project is enumerated for all its C# sources and anything else for C++ sources;
          // isIncremental stays false, and GetFilesFromProject passes it to the dialog it creates.
          HierarchyFileType fileType = HierarchyFileType.CppSource;
          if (VCsProjectEngine.IsCsProject(currentProject))
          {
            fileType = HierarchyFileType.CsSource;
          }
          GetFilesFromProject(currentProject, fileType, showProgressDialog, projectItems);

          if (projectItems.Count == 0)
          {
            Utility.WarningMessage(Resources.CheckableFilesNotFoundVisualCpp);
            return;
          }

          PreprocessorEnum preprocessor = GetCurrentPreprocessor();

          bool afterClang = false;
          if (preprocessor == PreprocessorEnum.VisualCPPAfterClang)
          {
            afterClang = true;
            preprocessor = PreprocessorEnum.Clang;
          }

          List<IProcessableItem> projectItemsVcVisual = CreateSpecificProjectItems(projectItems, preprocessor);

          ProcessingEngine.Instance.ProcessFiles(projectItemsVcVisual, showProgressDialog, false, false, afterClang);
        }
      }
      catch (COMException)
      {
        if (!VisualStudioWantShutdown())
        {
          if (showProgressDialog)
            ProcessingEngine.Instance.FinishProjectProgressDialog();

          Utility.ErrorMessage(Resources.ComInteropException, EnvironmentUtils.GetAppName());
        }
      }
      catch (Exception exception)
      {
        // This handler closes the progress dialog before checking for shutdown, unlike the COM
        // handler above.
        if (showProgressDialog)
            ProcessingEngine.Instance.FinishProjectProgressDialog();

        if (!VisualStudioWantShutdown())
        {
          Utility.ProcessInternalError(exception, GetSolution());
        }
      }
    }

    public void ProcessCurrentFile()
    {
      if (ProcessingEngine.Instance.LogModificationCheck(ProcessingEngine.LogModificationCheckType.OnFileProcessing))
      {
        Utility.RunCommandInThread(new ThreadStart(ProcessCurrentFileInternal), ApartmentState.STA);
      }
    }

    /// <summary>
    /// Open-file analysis starts only when LogModificationCheck permits file processing; the worker
    /// picks the files itself.
    /// </summary>
    public void ProcessOpenFiles()
    {
      if (ProcessingEngine.Instance.LogModificationCheck(ProcessingEngine.LogModificationCheckType.OnFileProcessing))
      {
        Utility.RunCommandInThread(new ThreadStart(ProcessOpenFilesInternal), ApartmentState.STA);
      }
    }

    /// <summary>
    /// Analyzes the source files open in visible editor windows.
    /// </summary>
    private void ProcessOpenFilesInternal()
    {
      try
      {
        using (var log = new ProcessingStarted())
        {
          ExecuteDTECommand("ObmeRix.ShowObmeRixOutputWindow");
          if (ProcessingEngine.Instance.NeedUpdate())
            return;

          if (Utility.LicenseExpired())
            return;

          if (IntelCPPProjectsPresentInSolution())
          {
            Utility.InformationMessage(Resources.IntelProjectsPresent);
            return;
          }

          ProcessingEngine.Instance.CurrentLogIsIncremental = false;

          ObmeRix.InteractiveMode = SystemInformation.UserInteractive;
          bool showProgressDialog = ObmeRix.InteractiveMode;

          List<ProjectItem> filesOpen = new List<ProjectItem>();

          if (ObmeRix.DTE.Documents != null)
          {
            PatternsForActiveConfigurations.Clear();

            foreach (Document doc in ObmeRix.DTE.Documents)
            {
              // A document counts only when it belongs to a project, has a visible active window
              // and passes StandAloneProjectItemCanBeVerified. Documents of excluded kinds,
              // headers and files with an unsuitable compiler are skipped without a message.
              if ((doc.ProjectItem != null) && (doc.ActiveWindow != null)
                && (doc.ActiveWindow.Visible == true)
                && StandAloneProjectItemCanBeVerified(doc.ProjectItem))
              {
                filesOpen.Add(doc.ProjectItem);
              }
            } // foreach
          }

          // The error list is cleared only after at least one file was found, so an empty result
          // leaves the previous results visible.
          if (filesOpen.Count == 0)
          {
            Utility.InformationMessage(Resources.NoFilesOpenInIDE);
            return;
          }

          if (ObmeRix.EVBENORErrorList_pane != null)
            ObmeRix.EVBENORErrorList_pane.control.ClearErrorList();

          PreprocessorEnum preprocessor = GetCurrentPreprocessor();

          bool afterClang = false;
          if (preprocessor == PreprocessorEnum.VisualCPPAfterClang)
          {
            afterClang = true;
            preprocessor = PreprocessorEnum.Clang;
          }

          SaveAllFiles();

          List<IProcessableItem> projectItems = CreateSpecificProjectItems(filesOpen, preprocessor);

          ProcessingEngine.Instance.ProcessFiles(projectItems, showProgressDialog, false, false, afterClang);
        }
      }
      catch (COMException)
      {
        Utility.ErrorMessage(Resources.ComInteropException, EnvironmentUtils.GetAppName());
      }
      catch (Exception e)
      {
        Utility.ProcessInternalError(e);
      }
    }

    /// <summary>
    /// Wraps collected ProjectItems for ProcessingEngine in input order. An item recognized by
    /// IsVsLangProjectItem becomes a VsPkgCsProject for its containing project when addAsProjects
    /// is true, or a VsPkgCsProjectItem otherwise. Every other item becomes a VSPkgCppProjectItem
    /// bound to the package and the given preprocessor. Example: two files of one C# project with
    /// addAsProjects true give two wrappers for that project, since nothing is de-duplicated here.
    /// </summary>
    private List<IProcessableItem> CreateSpecificProjectItems(IEnumerable<ProjectItem> files, PreprocessorEnum preprocessor, bool addAsProjects = false)
    {
      List<IProcessableItem> projectItems = new List<IProcessableItem>();
      foreach (ProjectItem projectItem in files)
      {
        if (VCsProjectEngine.IsVsLangProjectItem(projectItem))
          projectItems.Add(addAsProjects ? (IProcessableItem)new VsPkgCsProject(projectItem.ContainingProject) : (IProcessableItem)new VsPkgCsProjectItem(projectItem));
        else
          projectItems.Add(new VSPkgCppProjectItem(projectItem, ObmeRix.Package, preprocessor));
      }

      return projectItems;
    }

    /// <summary>
    /// Silent filter for open documents that returns true only for a C++ or C# source in a
    /// supported project whose platform check passes. Items are rejected in this order: the silent
    /// 64-bit check, two fixed project-kind GUIDs or an unsupported kind, a non-C# item refused by
    /// IsCompilerRight, a C++ header, and finally anything that is neither kind of source.
    /// </summary>
    private bool StandAloneProjectItemCanBeVerified(ProjectItem item)
    {
      if (!CanCheckProjectSilent(item.ContainingProject))
        return false;

      // If Makefile project item
      if (item.ContainingProject.Kind.Equals("{" + "66A2671D-8FB5-11D2-AA7E-00C04F688DDE" + "}")
          || item.ContainingProject.Kind.Equals("{" + "66A26720-8FB5-11D2-AA7E-00C04F688DDE" + "}")
          || IsProjectKindSupported(item.ContainingProject.Kind) == false
         )
      {
        return false;
      }

      if (!VCsProjectEngine.IsCsSourceFile(item) && !ObmeRix.Package.CppProjectEngineInstance.IsCompilerRight(item))
      {
        return false;
      }

      // If it is C++ header file
      if (ObmeRix.Package.CppProjectEngineInstance.IsCPPHeader(item))
        return false;

      // If C++ or C# implementation file
      if (ObmeRix.Package.CppProjectEngineInstance.IsCPPSource(item) == true || VCsProjectEngine.IsCsSourceFile(item))
        return true;

      return false;
    }

    /// <summary>
    /// Analyzes the single file returned by GetCurrentFile. Unlike the silent filter used for open
    /// documents, it shows a message for most refusals.
    /// </summary>
    private void ProcessCurrentFileInternal()
    {
      ProcessingEngine.Instance.CurrentLogIsIncremental = false;
      ObmeRix.InteractiveMode = SystemInformation.UserInteractive;
      bool showProgressDialog = ObmeRix.InteractiveMode;

      // The file is resolved before the error list is cleared, so a missing file leaves the list
      // untouched; the lookup runs outside the try block, so its exceptions are not caught here.
      ProjectItem currentFile = GetCurrentFile();
      if (currentFile == null)
      {
        Utility.WarningMessage(Resources.CPPNotFound);
        return;
      }

      try
      {
        if (ObmeRix.EVBENORErrorList_pane != null)
          ObmeRix.EVBENORErrorList_pane.control.ClearErrorList();

        using (new ProcessingStarted())
        {
          ExecuteDTECommand("ObmeRix.ShowObmeRixOutputWindow");

          if (ProcessingEngine.Instance.NeedUpdate())
            return;

          if (Utility.LicenseExpired())
            return;

          if (IntelCPPProjectsPresentInSolution())
          {
            Utility.InformationMessage(Resources.IntelProjectsPresent);
            return;
          }

          PatternsForActiveConfigurations.Clear();
          // Unlike the silent filter, this path lets CanCheckCppProject show the x64 compiler
          // message, and it stops on Cancel.
          DialogResult result = CanCheckCppProject(currentFile.ContainingProject);
          if (result == DialogResult.Cancel)
            return;

          // If Makefile project item
          if (currentFile.ContainingProject.Kind.Equals("{" + "66A2671D-8FB5-11D2-AA7E-00C04F688DDE" + "}")
              || currentFile.ContainingProject.Kind.Equals("{" + "66A26720-8FB5-11D2-AA7E-00C04F688DDE" + "}"))
          {
            Utility.InformationMessage(Resources.CurrentFileIsNotInSolution);
            return;
          }

          if (IsProjectKindSupported(currentFile.ContainingProject.Kind) == false)
          {
            Utility.InformationMessage(Resources.CurrentFileInNotVisualCPP);
            return;
          }

          // A non-C# file refused by IsCompilerRight ends the run without any message from this
          // method.
          if (!VCsProjectEngine.IsCsSourceFile(currentFile) && !ObmeRix.Package.CppProjectEngineInstance.IsCompilerRight(currentFile))
          {
            return;
          }

          // If it is C++ header file
          if (ObmeRix.Package.CppProjectEngineInstance.IsCPPHeader(currentFile) == true)
          {
            Utility.WarningMessage(Resources.CannotProcessHeaderFile);
          }

          // If C++ or C# impelmentation file
          else if (ObmeRix.Package.CppProjectEngineInstance.IsCPPSource(currentFile) == true || VCsProjectEngine.IsCsSourceFile(currentFile))
          {
            if (result == DialogResult.Yes)
            {
              PreprocessorEnum preprocessor = GetCurrentPreprocessor();

              bool afterClang = false;
              if (preprocessor == PreprocessorEnum.VisualCPPAfterClang)
              {
                afterClang = true;
                preprocessor = PreprocessorEnum.Clang;
              }

              SaveAllFiles();

              List<ProjectItem> projectItems = new List<ProjectItem>();
              projectItems.Add(currentFile);

              List<IProcessableItem> projectFilesVcVisual = CreateSpecificProjectItems(projectItems, preprocessor);

              ProcessingEngine.Instance.ProcessFiles(projectFilesVcVisual, showProgressDialog, false, false, afterClang);
            }
          }
          else
          {
            Utility.WarningMessage(Resources.CheckableFilesNotFoundVisualCpp);
            return;
          }
        }
      }
      catch (InvalidProjectFileException exception)
      {
        Utility.LogMessageFromExtension(string.Empty, exception.Message, string.Empty);
      }
      catch (COMException)
      {
        Utility.ErrorMessage(Resources.ComInteropException, EnvironmentUtils.GetAppName());
      }
      catch (Exception exception)
      {
        // Remaining exceptions go to ProcessProjectItemError with the file, so the report includes
        // its project, platform and configuration.
        ProcessProjectItemError(exception, currentFile);
      }
    }

    /// <summary>
    /// Prefers the active document's ProjectItem, which can be null for a document outside any
    /// project. Only without an active document does it fall back to the first entry of the 1-based
    /// SelectedItems collection, whose ProjectItem can also be null.
    /// </summary>
    public ProjectItem GetCurrentFile()
    {
      Document doc = ObmeRix.DTE.ActiveDocument;

      if (doc != null)
        return doc.ProjectItem;

      SelectedItems selectedItems = ObmeRix.DTE.SelectedItems;
      if (selectedItems.Count == 0)
        return null;

      SelectedItem selectedItem = selectedItems.Item(1);
      if (selectedItem == null)
        return null;

      ProjectItem projectItem = selectedItem.ProjectItem;
      return projectItem;
    }

    /// <summary>
    /// Converts the variant returned by IVsHierarchy.GetProperty into an item id. Signed and 64-bit
    /// values are cast, in the default unchecked context, to their low 32 bits, so an int of -1
    /// becomes 0xFFFFFFFF, the same value as VSITEMID_NIL. Null or any other type also yields
    /// VSITEMID_NIL, which ends the sibling loop in EnumHierarchyItemsFlatInternal.
    /// </summary>
    public uint GetItemId(object pvar)
    {
      if (pvar == null)
        return VSConstants.VSITEMID_NIL;

      if (pvar is int)
        return (uint)(int)pvar;

      if (pvar is uint)
        return (uint)pvar;

      if (pvar is short)
        return (uint)(short)pvar;

      if (pvar is ushort)
        return (ushort)pvar;

      if (pvar is long)
        return (uint)(long)pvar;

      return VSConstants.VSITEMID_NIL;
    }

    // This method searches for source file next to the supplied path
    public string GetPrecompiledHeaderPath(string HeaderOutputName, EnvDTE.Project proj)
    {
      IVsHierarchy hier = ToHierarchy(proj);
      List<ProjectItem> files = new List<ProjectItem>();
      EnumHierarchyItemsFlat((uint)VSConstants.VSITEMID.Root, hier, 0, false, files, false, HierarchyFileType.CppSource);

      foreach (ProjectItem item in files)
      {
        string precompiledHeaderCppSourceFileName;
        if (ObmeRix.Package.CppProjectEngineInstance.IsSourceFileForPrecompiledHeaderGeneration(item, HeaderOutputName, out precompiledHeaderCppSourceFileName))
        {
          string precompiledHeaderSourceFilePath = Path.Combine(Path.GetDirectoryName(GetSourceFilename(item)), precompiledHeaderCppSourceFileName);
          if (File.Exists(precompiledHeaderSourceFilePath))
            return precompiledHeaderSourceFilePath;
        }
      }

      return String.Empty;
    }

    /// <remarks>
    /// See also http://forums.intel.com/8/t/Visual-Studio/detecting-an-Intel-project/m-p/575114#M7611
    /// </remarks>
    /// <see cref="http://msdn.microsoft.com/en-us/library/microsoft.visualstudio.vshierarchypropid.aspx#VSHPROPID_IsIntersectionProject_"/>
    public bool IntelCPPProjectsPresentInSolution()
    {
      IVsSolution solution = ObmeRix._IVsSolution;

      if (solution != null)
      {
        IEnumHierarchies intelProjHierarchies;
        Guid projectTypeguid = new Guid("EAF909A5-FA59-4C3D-9431-0FCC20D5BCF9");

        int hresult = solution.GetProjectEnum((uint)(__VSENUMPROJFLAGS.EPF_LOADEDINSOLUTION | __VSENUMPROJFLAGS.EPF_MATCHTYPE), ref projectTypeguid, out intelProjHierarchies);

        if ((hresult == 0) && (intelProjHierarchies != null)) // S_OK
        {
          uint fetched;
          IVsHierarchy[] temp = new IVsHierarchy[1];
          // Next fetches one hierarchy at a time, and the loop ends when it returns a non-zero
          // HRESULT or fetches nothing.
          while ((intelProjHierarchies.Next(1, temp, out fetched) == 0) && (fetched == 1))
          {
            if (temp[0] != null)
              return true;
          }
        }
      }

      return false;
    }

    /// <summary>
    /// Starts a depth-first walk with a fresh skipToProjectLevel flag, so an early CsProject exit
    /// in one call cannot carry over into the next.
    /// </summary>
    public void EnumHierarchyItemsFlat(uint itemid, IVsHierarchy hierarchy, int recursionLevel, bool visibleNodesOnly, List<ProjectItem> files, bool showProgressDialog, HierarchyFileType itemTypeToSearchFor)
    {
      bool skipToProjectLevel = false;
      EnumHierarchyItemsFlatInternal(itemid, hierarchy, recursionLevel, visibleNodesOnly, files, showProgressDialog, itemTypeToSearchFor, ref skipToProjectLevel);
    }

    /// <summary>
    /// Visits one hierarchy node and then its children, first child and then each next sibling,
    /// adding matching ProjectItems to files without duplicates. A node whose extensibility object
    /// is a ProjectItem is tested against itemTypeToSearchFor; AllSupportedTypes is not valid here
    /// and throws ObmeRixException at the first such item. A node that is a Project is checked for
    /// platform, build exclusion and pre-build step, and may cut off its whole subtree.
    /// </summary>
    private void EnumHierarchyItemsFlatInternal(uint itemid, IVsHierarchy hierarchy, int recursionLevel, bool visibleNodesOnly, List<ProjectItem> files, bool showProgressDialog, HierarchyFileType itemTypeToSearchFor, ref bool skipToProjectLevel)
    {
      using (var trace = new TraceGuard(MethodBase.GetCurrentMethod().Name))
      {
        if (hierarchy == null)
            return;

        object pvar_name = null;
        // VSHPROPID_ExtObject yields the DTE object for the node: a ProjectItem for files and
        // folders, a Project for a project node. Its HRESULT is not tested, and a null object
        // matches neither test.
        int hr = hierarchy.GetProperty(itemid, (int)__VSHPROPID.VSHPROPID_ExtObject, out pvar_name);

        bool isSupportedFile = false;
        bool isNodeWeLookingFor = false;

        EnvDTE.ProjectItem projectItem = pvar_name as EnvDTE.ProjectItem;
        if (projectItem != null)
        {
          switch (itemTypeToSearchFor)
          {
            case HierarchyFileType.CppSource:
              if (ObmeRix.Package.CppProjectEngineInstance.IsCPPSource(projectItem))
              {
                isSupportedFile = true;
                if (!files.Contains(projectItem))
                  files.Add(projectItem);
              }
              break;
            case HierarchyFileType.CppHeader:
              if (ObmeRix.Package.CppProjectEngineInstance.IsCPPHeader(projectItem))
              {
                isSupportedFile = true;
                if (!files.Contains(projectItem))
                  files.Add(projectItem);
              }
              break;
            case HierarchyFileType.CsSource:
              if (VCsProjectEngine.IsCsSourceFile(projectItem))
              {
                isSupportedFile = true;
                if (!files.Contains(projectItem))
                  files.Add(projectItem);
              }
              break;
            // In CsProject mode the first C# source found in a C# project is added and
            // skipToProjectLevel is raised, which unwinds the recursion up to the Project node.
            // Example: project > Folder > a.cs, b.cs. a.cs is added, Folder returns on seeing the
            // flag, and the project node clears it and returns, so files gains only a.cs.
            case HierarchyFileType.CsProject:
              if (VCsProjectEngine.IsCsSourceFile(projectItem) && VCsProjectEngine.IsCsProject(projectItem.ContainingProject))
              {
                isSupportedFile = true;
                if (!files.Contains(projectItem))
                  files.Add(projectItem);
                skipToProjectLevel = true;
                return;
              }
              break;
            default:
              throw new ObmeRixException("Incorrect hierarchy item type.");
          }
        }

        // Folders and non-matching files are not Projects, so they only continue to the child
        // walk.
        if (!isSupportedFile)
        {
          EnvDTE.Project project = pvar_name as EnvDTE.Project;
          if (project != null)
          {
            // Each Project node advances the progress dialog by one step, labelled with the
            // project's full path.
            if (showProgressDialog)
              ProcessingEngine.Instance.PerformProjectProgressDialogStep(1, project.FullName);

            // A project whose active 64-bit platform lacks the x64 compiler gets Cancel and is
            // skipped with its subtree, and so is a project excluded from build. The pre-build
            // step runs only when a progress dialog is shown, so silent enumerations never execute
            // it.
            DialogResult result = ObmeRix.AppInstance.CanCheckCppProject(project);
            if (result == DialogResult.Yes)
            {
              if (ObmeRix.AppInstance.ProjectExcludedFromBuild(project))
                return;

              if (showProgressDialog)
              {
                bool successful = ExecuteCustomBuildStep(project);
                if (!successful)
                  return; // Pre-build step failed
              }
            }
            else if (result != DialogResult.No)
              return;

            // Marking this node lets it absorb a CsProject early exit raised below it.
            isNodeWeLookingFor = true;
          }
        }

        recursionLevel++;
        // Children come from FirstChild/NextSibling, or from the visible-only variants when
        // visibleNodesOnly is set. ThrowOnFailure throws for failing HRESULTs, so the S_OK test
        // below only filters out other success codes, which skip the children.
        hr = hierarchy.GetProperty(itemid, (int)(visibleNodesOnly ? __VSHPROPID.VSHPROPID_FirstVisibleChild : __VSHPROPID.VSHPROPID_FirstChild), out pvar_name);
        ErrorHandler.ThrowOnFailure(hr);

        if (hr == VSConstants.S_OK)
        {
          try
          {
            uint child = ObmeRix.AppInstance.GetItemId(pvar_name);
            while (child != VSConstants.VSITEMID_NIL)
            {
              EnumHierarchyItemsFlatInternal(child, hierarchy, recursionLevel, visibleNodesOnly, files, showProgressDialog, itemTypeToSearchFor, ref skipToProjectLevel);
              // After a CsProject hit the remaining siblings are abandoned; the flag is cleared
              // only at the Project node, and every level returns.
              if (skipToProjectLevel)
              {
                if (isNodeWeLookingFor)
                  skipToProjectLevel = false;

                return;
              }

              // A failing HRESULT for the next sibling is thrown by ThrowOnFailure, so the break
              // after it runs only for success codes other than S_OK.
              hr = hierarchy.GetProperty(child, (int)(visibleNodesOnly ? __VSHPROPID.VSHPROPID_NextVisibleSibling : __VSHPROPID.VSHPROPID_NextSibling), out pvar_name);
              if (hr == VSConstants.S_OK)
                child = ObmeRix.AppInstance.GetItemId(pvar_name);
              else
              {
                ErrorHandler.ThrowOnFailure(hr);
                break;
              }
            }
          }
          catch (InvalidProjectFileException e)
          {
            // An invalid project file raised below this point is logged, and it ends this node's
            // child loop without rethrowing, so the caller continues with its own siblings.
            Utility.LogMessageFromExtension(string.Empty, e.Message, string.Empty);
          }
        }

      }
    }

    /// <summary>
    /// Enumerates one project's hierarchy for the given type into files, clearing the
    /// configuration-pattern cache first. When showProgressDialog is set, it creates its own
    /// one-step dialog, passing isIncremental, and closes it afterwards. An exception during
    /// enumeration leaves that dialog open, and the caller's handler finishes it.
    /// </summary>
    public void GetFilesFromProject(EnvDTE.Project project, HierarchyFileType type, bool showProgressDialog, List<ProjectItem> files, bool isIncremental = false)
    {
      if (showProgressDialog)
      {
        ProcessingEngine.Instance.CreateThreadAndProjectProgressDialog(isIncremental);
        ProcessingEngine.Instance.SetProjectProgressDialogCount(1);
      }

      IVsHierarchy hier = ToHierarchy(project);
      PatternsForActiveConfigurations.Clear();

      EnumHierarchyItemsFlat((uint)VSConstants.VSITEMID.Root, hier, 0, false, files, showProgressDialog, type);

      TraceGuard.TraceMessage("#D118DD8#-1 EnumHierarchyItemsFlat: Total files " + files.Count.ToString(), TraceEventType.Information);

      if (showProgressDialog)
        ProcessingEngine.Instance.FinishProjectProgressDialog();
    }

    /// <summary>
    /// Runs a project's custom build step before its files are collected; it returns false only
    /// when the step ran and returned a non-zero code. It returns true without doing anything
    /// unless PerformPreBuildStep is enabled and the project is C++. Even then the step runs only
    /// when GetCustomBuildStepArgs reports args equal to cmd.exe in any case and a non-empty
    /// command. Example: exit code 2 is logged with the project name and gives false.
    /// </summary>
    private bool ExecuteCustomBuildStep(Project project)
    {
      if (SettingsManager.Instance.Settings.PerformPreBuildStep && ObmeRix.Package.CppProjectEngineInstance.IsCppProject(project))
      {
        string args, command;
        ObmeRix.Package.CppProjectEngineInstance.GetCustomBuildStepArgs(project, out command, out args);

        if (string.IsNullOrEmpty(args) || !args.Equals("cmd.exe", StringComparison.InvariantCultureIgnoreCase) || String.IsNullOrEmpty(command))
          return true;

        // The command runs with the project file's directory as its working directory.
        int returnCode = Utility.ExecuteCustomBuildStep(command, Path.GetDirectoryName(project.FullName));
        if (returnCode != 0)
        {
          Utility.LogMessageFromExtensionInBackground(string.Empty, String.Format(Resources.CustomBuildStepFail, returnCode), project.Name);
          return false;
        }
        else
          return true;
      }
      else
        return true;
    }

    /// <summary>
    /// Collects files from every loaded project of the two supported kinds and returns false when
    /// collection should stop. itemType filters the kinds: AllSupportedTypes takes both, CppSource
    /// or CsProject takes one, and any other value takes none, leaving files untouched and
    /// returning true.
    /// </summary>
    public bool GetFilesForAnalysisForSolution(List<ProjectItem> files, bool ShowProgressDialog, HierarchyFileType itemType = HierarchyFileType.AllSupportedTypes)
    {
      IVsSolution solution = ObmeRix._IVsSolution;

      if (solution != null)
      {
        IEnumHierarchies enumHierarchies;
        // Each supported project-kind GUID is paired with the file type the hierarchy walk
        // collects for it; the C# kind uses CsProject.
        List<Tuple<Guid, HierarchyFileType>> guidsAndExpectedPrgLanguages = new List<Tuple<Guid, HierarchyFileType>> { 
          new Tuple<Guid, HierarchyFileType>(new Guid("8BC9CEB8-8B4A-11D0-8D11-00A0C91BC942"), HierarchyFileType.CppSource),
          new Tuple<Guid, HierarchyFileType>(new Guid("FAE04EC0-301F-11D3-BF4B-00C04F79EFBC"), HierarchyFileType.CsProject)
        };

        foreach (Tuple<Guid, HierarchyFileType> trcProgrammingLanguages in guidsAndExpectedPrgLanguages)
        {
          Guid guidPts = trcProgrammingLanguages.Item1;
          HierarchyFileType programmingLanguage = trcProgrammingLanguages.Item2;

          if (itemType == HierarchyFileType.AllSupportedTypes || itemType == programmingLanguage)
          {
            guidPts = trcProgrammingLanguages.Item1;
            // EPF_LOADEDINSOLUTION | EPF_MATCHTYPE limits the enumerator to loaded projects of
            // exactly this kind. A failing HRESULT throws, so the zero test below adds only the
            // null check.
            int hresult = solution.GetProjectEnum((uint)(__VSENUMPROJFLAGS.EPF_LOADEDINSOLUTION | __VSENUMPROJFLAGS.EPF_MATCHTYPE), ref guidPts, out enumHierarchies);
            ErrorHandler.ThrowOnFailure(hresult);

            if ((hresult == 0) && (enumHierarchies != null)) // S_OK
            {
              uint count;
              IVsHierarchy[] temp = new IVsHierarchy[1];
              // The cache is cleared once per project kind, before the first project of that kind
              // is walked.
              PatternsForActiveConfigurations.Clear();

              while ((enumHierarchies.Next(1, temp, out count) == 0) && (count == 1))
              {
                try
                {
                  EnumHierarchyItemsFlat((uint)VSConstants.VSITEMID.Root, temp[0], 0, false, files, ShowProgressDialog, programmingLanguage);

                  TraceGuard.TraceMessage("#D118DD8#-1 EnumHierarchyItemsFlat: Total files " + files.Count.ToString(), TraceEventType.Information);
                }
                catch (System.Runtime.InteropServices.COMException comEx)
                {
                  // COM errors are rethrown to the command's COM handler unless the IDE is
                  // shutting down, in which case they are only traced and the next project is
                  // tried.
                  TraceGuard.TraceMessage("COM interop exception was rethrown", TraceEventType.Information);
                  TraceGuard.TraceMessage(comEx.ToString(), TraceEventType.Verbose);
                  if (!VisualStudioWantShutdown())
                    throw;
                }
                catch (Exception exception)
                {
                  // Any other error is reported unless shutting down, and collection stops with
                  // false either way.
                  if (!VisualStudioWantShutdown())
                      Utility.ProcessInternalError(exception, GetSolution());

                  return false;
                }

                // After each project the dialog is asked whether the user wants to close it; if
                // so, false is returned and callers treat that like a failed collection.
                if (ShowProgressDialog && (ProcessingEngine.Instance.PrjDlg != null))
                  if (ProcessingEngine.Instance.ProjectProgressDialogWantToClose())
                    return false;
              } // while ((enumHierarchies.Next(1, temp, out count) == 0) && (count == 1))
            }

          }
        } // foreach
      }
      return true;
    }

    /// <summary>
    /// Tells whether a project is left out of the active solution configuration. The
    /// &lt;MiscFiles&gt; pseudo project counts as excluded. Other projects are looked up by
    /// UniqueName in the active configuration's SolutionContexts, and their ShouldBuild flag is
    /// inverted.
    /// </summary>
    public bool ProjectExcludedFromBuild(EnvDTE.Project project)
    {
      if (project.UniqueName.Equals("<MiscFiles>", StringComparison.InvariantCultureIgnoreCase) == true)
        return true;

      Solution2 solution = ObmeRix.DTE.Solution as Solution2;
      SolutionBuild2 solutionBuild = (SolutionBuild2)solution.SolutionBuild;
      SolutionContexts contexts = solutionBuild.ActiveConfiguration.SolutionContexts;
      try
      {
        bool shouldBuildProject = contexts.Item(project.UniqueName).ShouldBuild;
        return !shouldBuildProject;
      }
      catch (Exception /* e */)
      {
        // This can happen if for example there is no project/solution context thus we fail to properly recongize build status of current project/solution
        Utility.LogMessageFromExtension(string.Empty, Resources.BuildConfigurationIssue, project.Name);
        return true; // returns true in the case of errors just to make EVBENOR assume that current project is excluded from build process
      }
    }

    /// <summary>
    /// Treats the project as unloaded when its Kind equals one fixed GUID, compared ordinally
    /// without case; every other kind counts as loaded.
    /// </summary>
    public static bool ProjectUnloaded(EnvDTE.Project project)
    {
      if (String.Compare("{67294A52-A4F0-11D2-AA88-00C04F688DDE}", project.Kind, StringComparison.OrdinalIgnoreCase) == 0)
      {
        return true; // Unloaded project
      }
      else
        return false;
    }

    public string GetConfigurationPattern(EnvDTE.Project project)
    {
      return GetConfigurationPattern(project, false);
    }

    /// <summary>
    /// Returns the project's active configuration as "Configuration|Platform", cached per
    /// UniqueName in PatternsForActiveConfigurations until a caller clears it. Example:
    /// configuration Debug on platform x64 yields "Debug|x64", and later calls for that project
    /// return the cached string even if the active configuration changes.
    /// </summary>
    public string GetConfigurationPattern(EnvDTE.Project project, bool lastChance)
    {
      try
      {
        // Tracing
        using (var trace = new TraceGuard(MethodBase.GetCurrentMethod().Name, project.Name, TraceEventType.Verbose))
        {
          if (PatternsForActiveConfigurations.ContainsKey(project.UniqueName))
            return (string)PatternsForActiveConfigurations[project.UniqueName];
          else
          {
            ConfigurationManager projectConfigurationManager = project.ConfigurationManager;
            Configuration projectConfiguration = projectConfigurationManager.ActiveConfiguration;
            string platformName = projectConfiguration.PlatformName;
            string configurationName = projectConfiguration.ConfigurationName;
            string result = configurationName + "|" + platformName;

            PatternsForActiveConfigurations.Add(project.UniqueName, result);
            TraceGuard.TraceMessage("Leaving GetConfigurationPattern with pattern: " + result, TraceEventType.Verbose);
            return result;
          }
        }
      }
      catch (System.ArgumentException)
      {
        // An ArgumentException is logged under the project name, or "current" when the name is
        // null, and gives an empty string that is not cached.
        string name = "current";
        if (project.Name != null)
          name = project.Name;

        LogInvalidConfigurationException(name);

        return string.Empty;
      }
      catch (Exception)
      {
      }

      // Last chance here
      if (lastChance)
      {
        if (project != null)
          throw new InvalidConfigurationException(project.Name);
        else
          throw new InvalidConfigurationException(string.Empty);
      }
      else
      {
        System.Threading.Thread.Sleep(1000);
        return GetConfigurationPattern(project, true);
      }
    }

    public bool VisualStudioWantShutdown()
    {
      // Any non-zero WantShutdown counts as a shutdown request; the command handlers use this to
      // stay quiet about errors raised while the IDE closes.
      return !(0 == ObmeRix.WantShutdown);
    }

    /// <summary>
    /// Counts distinct file names, ignoring directories, but stops at the first repeated name and
    /// returns how many distinct names were seen until then. Example: a\x.cpp, b\y.cpp, c\x.cpp
    /// returns 2 without looking further.
    /// </summary>
    private int GetUniqueNamesCount(List<string> list)
    {
      Hashtable ht = new Hashtable();
      foreach (string filename in list)
      {
        FileInfo fi = new FileInfo(filename);
        string uniqueName = fi.Name;
        if (ht.ContainsKey(uniqueName))
          return ht.Count;
        else
          ht.Add(uniqueName, uniqueName);
      }

      return ht.Count;
    }

    public static string GetSourceFilename(ProjectItem projectItem)
    {
      // This returns full path to the file, even though ProjectItem.FileCount = 1
      // and ProjectItem.FileName(0) is a name used within solution
      string sourceFilename = projectItem.get_FileNames(1);

      // The FileInfo is built only to check the path format. If construction throws, an empty
      // string is returned instead of the path, and the file does not need to exist.
      if (!String.IsNullOrEmpty(sourceFilename))
        try
        {
          FileInfo tryit = new FileInfo(sourceFilename);
          return sourceFilename;
        }
        catch (Exception)
        {
        }

      return string.Empty;
    }

    void ComExceptionTester()
    {
      DTE2 dte2 = null;
      object dteObject = null;
      Type dteType = null;
      dteType = Type.GetTypeFromProgID("VisualStudio.DTE.10.0", true);
      dteObject = Activator.CreateInstance(dteType, true);
      dte2 = (DTE2)dteObject;
      dte2.MainWindow.Activate();
      EnvDTE80.Solution2 sln = (EnvDTE80.Solution2)dte2.Solution;
      MessageBox.Show("Solution count: " + sln.Count);
      while (true)
      {
        int i = 0;
        if (sln.IsOpen)
          i--;
        i++;
      }
    }

    /// <summary>
    /// Returns the directory of the containing project file, or an empty string when the project or
    /// its FullName is null.
    /// </summary>
    public string GetVCProjectDir(ProjectItem projectItem)
    {
      if ((projectItem.ContainingProject == null) || (projectItem.ContainingProject.FullName == null))
        return string.Empty;

      FileInfo projectFileInfo = new FileInfo(projectItem.ContainingProject.FullName);
      return projectFileInfo.Directory.FullName;
    }

    public string GetVCProjectPath(ProjectItem projectItem)
    {
      if ((projectItem.ContainingProject == null) || (projectItem.ContainingProject.FullName == null))
        return string.Empty;

      return projectItem.ContainingProject.FullName;
    }

    /// <summary>
    /// Each link of the chain (project, configuration manager, active configuration, platform name)
    /// returns an empty string when null. Exceptions are not caught here, so GetPlatform wraps the
    /// call for error reports.
    /// </summary>
    public string GetPlatformName(ProjectItem projectitem)
    {
      Project project = projectitem.ContainingProject;
      if (project == null)
        return string.Empty;

      ConfigurationManager configurationManager = project.ConfigurationManager;
      if (configurationManager == null)
        return string.Empty;

      if (configurationManager.ActiveConfiguration == null)
        return string.Empty;

      if (configurationManager.ActiveConfiguration.PlatformName == null)
        return string.Empty;

      return configurationManager.ActiveConfiguration.PlatformName;
    }

    private string GetPlatform(ProjectItem projectItem)
    {
      try
      {
        return GetPlatformName(projectItem);
      }
      catch (Exception)
      {
        return string.Empty;
      }
    }

    /// <summary>
    /// Returns the active configuration name. An ArgumentException is logged under the item's name,
    /// and it and any other exception give an empty string, so an error report can always be built.
    /// </summary>
    private string GetConfiguration(ProjectItem projectItem)
    {
      try
      {
        ConfigurationManager manager = projectItem.ContainingProject.ConfigurationManager;
        Configuration conf = manager.ActiveConfiguration;
        string configurationName = conf.ConfigurationName;
        return configurationName;
      }
      catch (System.ArgumentException)
      {
        LogInvalidConfigurationException(projectItem.Name);
        return string.Empty;
      }
      catch (Exception)
      {
        return string.Empty;
      }
    }

    private string GetFile(ProjectItem projectItem)
    {
      string result = string.Empty;

      if (projectItem != null)
        result = projectItem.Name;

      return result;
    }

    private string GetProject(ProjectItem projectItem)
    {
      string result = string.Empty;
      if (projectItem == null)
        return string.Empty;

      if (projectItem.ContainingProject == null)
        return string.Empty;

      result = projectItem.ContainingProject.Name;
      return result;
    }

    /// <summary>
    /// Returns an empty string instead of throwing when DTE is null or the solution is not a
    /// Solution2, which lets exception handlers call it.
    /// </summary>
    public string GetSolution()
    {
      string result = string.Empty;
      EnvDTE80.Solution2 solution = null;
      if (ObmeRix.DTE != null)
        solution = ObmeRix.DTE.Solution as EnvDTE80.Solution2;

      if (solution != null)
        result = solution.FileName;

      return result;
    }

    private void LogInvalidConfigurationException(string ProjectName)
    {
      // Every invalid-configuration entry uses the V005 code and passes the project name both
      // inside the message and as its own argument.
      Utility.LogMessageFromExtension("V005", string.Format(Resources.InvalidConfigurationException, ProjectName), ProjectName);
    }

    public string GetProjectName(ProjectItem projectItem)
    {
      EnvDTE.Project project = projectItem.ContainingProject;
      string projectName = string.Empty;
      if (project != null)
        projectName = project.Name;

      return projectName;
    }

    /// <summary>
    /// Finds the Build pane of the Output window by comparing each pane's Guid string with the
    /// braced Build pane GUID, ignoring case; returns null when that pane does not exist.
    /// </summary>
    public EnvDTE.OutputWindowPane GetOutputWindowPane()
    {
      EnvDTE.OutputWindowPane OutputWindowPane = null;
      Guid paneGuid;

      paneGuid = VSConstants.OutputWindowPaneGuid.BuildOutputPane_guid;

      foreach (OutputWindowPane pane in ObmeRix.DTE.ToolWindows.OutputWindow.OutputWindowPanes)
      {
        if (pane.Guid.Equals("{" + paneGuid.ToString() + "}", StringComparison.InvariantCultureIgnoreCase))
        {
          OutputWindowPane = pane;
          break;
        }
      }
      return OutputWindowPane;
    }

    /// <summary>
    /// Falls back to the user's Documents folder when the solution has no file name.
    /// </summary>
    public string GetSolutionDirectory()
    {
      string solutionPath = Environment.GetFolderPath(Environment.SpecialFolder.MyDocuments);
      string solutionFile = ObmeRix.DTE.Solution.FullName;

      if (solutionFile.Length != 0)
      {
        solutionPath = Path.GetDirectoryName(solutionFile);
      }

      return solutionPath;
    }

    /// <summary>
    /// Opens path through its project in the code view and moves the caret with the text manager.
    /// Returns false when a service is unavailable, opening fails or no frame results. line and
    /// column are used as both start and end of the span, so callers pass the 1-based line as
    /// LineNumber - 1.
    /// </summary>
    public bool OpenDocumentAndNavigateTo(string path, int line, int column)
    {
      IVsUIShellOpenDocument openDoc = Package.GetGlobalService(typeof(IVsUIShellOpenDocument)) as IVsUIShellOpenDocument;
      if (openDoc == null)
        return false;

      IVsWindowFrame frame;
      Microsoft.VisualStudio.OLE.Interop.IServiceProvider serviceProvider;
      IVsUIHierarchy uiHierarchy;
      uint itemID;

      Guid logicalView = VSConstants.LOGVIEWID_Code;
      if (ErrorHandler.Failed(openDoc.OpenDocumentViaProject(path, ref logicalView, out serviceProvider, out uiHierarchy, out itemID, out frame)) || frame == null)
        return false;

      object docData;
      frame.GetProperty((int)__VSFPROPID.VSFPROPID_DocData, out docData);

      // Get the VsTextBuffer
      VsTextBuffer buffer = docData as VsTextBuffer; // for VS2012
      // The document data is used directly when it is a VsTextBuffer; otherwise a buffer provider
      // is asked for its text lines, and false is returned when those are not a VsTextBuffer
      // either.
      if (buffer == null)
      {
        IVsTextBufferProvider bufferProvider = docData as IVsTextBufferProvider;
        if (bufferProvider != null)
        {
          IVsTextLines lines;
          ErrorHandler.ThrowOnFailure(bufferProvider.GetTextBuffer(out lines));
          buffer = lines as VsTextBuffer;
          if (buffer == null)
            return false;
        }
      }

      // Finally, perform the navigation.
      IVsTextManager mgr = Package.GetGlobalService(typeof(VsTextManagerClass)) as IVsTextManager;
      if (mgr == null)
        return false;

      mgr.NavigateToLineAndColumn(buffer, ref logicalView, line, column, line, column);

      return true;
    }

    /// <summary>
    /// Finds an open document by comparing full paths in lower case, so letter case and relative
    /// segments do not matter; the Documents collection is 1-based. Any exception shows the COM
    /// interop message and yields null, the same result as no match.
    /// </summary>
    private Document FileAlreadyOpenInIDE(string fileName)
    {
      try
      {
        string strFileName = System.IO.Path.GetFullPath(fileName);
        strFileName = strFileName.ToLower();
        Documents documents = ObmeRix.DTE.Documents;
        for (int i = 1; i <= documents.Count; i++)
        {
          Document document = documents.Item(i);
          string strDocumentFullName = System.IO.Path.GetFullPath(document.FullName);
          strDocumentFullName = strDocumentFullName.ToLower();

          if (strFileName == strDocumentFullName)
            return document;
        }
        return null;
      }
      catch (Exception)
      {
        Utility.InformationMessage(Resources.ComInteropException);
        return null;
      }
    }

    /// <summary>
    /// Rewrites the caret line, not ei.LineNumber, so callers must first navigate to the target
    /// line and confirm it. The line text is passed to ProcessLineForFalseAlarmMark and replaced in
    /// one ReplaceText call that keeps markers; a COM failure returns false.
    /// </summary>
    private bool InsertFalseAlarmWithIDE(Document doc, ErrorInfo ei, ProcessLineCommand cmd)
    {
      TextDocument textDocument = null;
      EditPoint editPoint = null;
      textDocument = (TextDocument)doc.Object("TextDocument");
      editPoint = textDocument.StartPoint.CreateEditPoint();
      int currentLineNumber = textDocument.Selection.CurrentLine;
      editPoint.LineDown(currentLineNumber - 1);
      EditPoint ep2 = textDocument.StartPoint.CreateEditPoint();
      ep2.LineDown(currentLineNumber - 1);
      // ep2 moves right by the line length to the line's end, so the replaced span stops before
      // the line break.
      ep2.CharRight(ep2.LineLength);
      string source = editPoint.GetText(editPoint.LineLength);
      string replaceLine = DynamicErrorListControl.Instance.ProcessLineForFalseAlarmMark(source, ei, cmd);
      try
      {
        editPoint.ReplaceText(ep2, replaceLine, (int)vsEPReplaceTextOptions.vsEPReplaceTextKeepMarkers);
      }
      catch (COMException)
      {
        return false;
      }

      return true;
    }

    private string InsertTODOTaskWithIDE(Document doc, ErrorInfo ei)
    {
      TextDocument textDocument = null;
      EditPoint editPoint = null;
      textDocument = (TextDocument)doc.Object("TextDocument");
      editPoint = textDocument.StartPoint.CreateEditPoint();
      int currentLineNumber = textDocument.Selection.CurrentLine;
      editPoint.LineDown(currentLineNumber - 1);
      EditPoint ep2 = textDocument.StartPoint.CreateEditPoint();
      ep2.LineDown(currentLineNumber - 1);
      ep2.CharRight(ep2.LineLength);
      string source = editPoint.GetText(editPoint.LineLength);
      string insString = " http://www.analyzer-docs.example/en/{0} ";
      string message = string.Format(insString, ei.ErrorCode);
      string replaceLine = source + " //TODO: " + ei.ErrorCode + message + ei.Message;
      try
      {
        editPoint.Delete(ep2);
        editPoint.Insert(replaceLine);
      }
      catch (COMException)
      {
        return null;
      }

      return replaceLine;
    }

    /// <summary>
    /// Applies the false-alarm mark directly to the file on disk at ei.LineNumber, without the
    /// editor. A read-only file is changed only after the user agrees to clear the attribute, and
    /// declining returns false. The whole file is read with the system default encoding and written
    /// back line by line with the same encoding.
    /// </summary>
    private bool EditFileWithoutIDE(ErrorInfo ei, ProcessLineCommand cmd)
    {
      string fileName = ei.FileName;
      try
      {
        System.IO.FileInfo fileInfo = new System.IO.FileInfo(fileName);
        if ((fileInfo.Attributes & System.IO.FileAttributes.ReadOnly) == System.IO.FileAttributes.ReadOnly)
        {
          string message = string.Format(Resources.ReadonlyFile, fileName);
          if (Utility.InformationMessageYesNo(message) == DialogResult.Yes)
          {
            // XOR clears ReadOnly here because the test above proved the bit is set.
            fileInfo.Attributes = fileInfo.Attributes ^ System.IO.FileAttributes.ReadOnly;
          }
          else
            return false;
        }

        List<string> inputlines = new List<string>();
        string line;

        using (System.IO.StreamReader outfile = new System.IO.StreamReader(fileName, Encoding.Default))
        {
          while ((line = outfile.ReadLine()) != null)
            inputlines.Add(line);
        }

        // LineNumber is 1-based. Zero or negative values are not checked here and fail in the
        // indexer below, and the wrapper rethrows that failure as ObmeRixException.
        if (ei.LineNumber > inputlines.Count)
          throw new ObmeRixException("Message line number exceeds number of lines in corresponding file");

        inputlines[ei.LineNumber - 1] = DynamicErrorListControl.Instance.ProcessLineForFalseAlarmMark(inputlines[ei.LineNumber - 1], ei, cmd);
        string outFileName = fileName;

        // Every line is written with WriteLine, so all line endings become Environment.NewLine and
        // the file ends with a line break.
        using (System.IO.StreamWriter outfile = new System.IO.StreamWriter(outFileName, false, Encoding.Default))
        {
          foreach (string s in inputlines)
            outfile.WriteLine(s);
        }
      }
      catch (Exception exception)
      {
        // The message of any failure gets the file name appended on its own line.
        string errorMessage = exception.Message;
        errorMessage += Environment.NewLine + "Filename: " + fileName;
        throw new ObmeRixException(errorMessage);
      }

      return true;
    }

    /// <summary>
    /// Marks a reported line as a false alarm through the editor. It opens the file at LineNumber -
    /// 1, confirms the position with SearchForLine using the stored current, previous and next line
    /// codes, then edits the caret line. Returns false for an empty error code, a failed open, an
    /// unlocated line or a failed edit.
    /// </summary>
    public bool ProcessMarkErrorInfo(ErrorInfo ei, ProcessLineCommand cmd)
    {
      if (string.IsNullOrEmpty(ei.ErrorCode))
        return false;

      if (OpenDocumentAndNavigateTo(ei.FileName, ei.LineNumber - 1, 1) == false)
        return false;

      if (ObmeRix.EVBENORErrorList_pane.control.SearchForLine(ei.CodeCurrent, ei.CodePrev, ei.CodeNext))
      {
        // The edit needs the open Document object, which FileAlreadyOpenInIDE finds by path after
        // navigation has opened the file.
        Document doc = FileAlreadyOpenInIDE(ei.FileName);
        if ((doc != null) && InsertFalseAlarmWithIDE(doc, ei, cmd))
        {
          // Only the selected file is saved, and only when the setting asks for it; for
          // MarkThisLine the comment is then evaluated by EvaluateFAComment.
          if (SettingsManager.Instance.Settings.SaveAfterEachMarkAsFalseAlarm)
          {
            SaveSelectedFiles();
          }
          if (cmd == ProcessLineCommand.MarkThisLine)
          {
            Utility.EvaluateFAComment(ei);
          }
          return true;
        }
        else
          return false;
      }
      else
      {
        // When the navigated line does not match the stored codes, the user is told which reported
        // line could not be located.
        Utility.InformationMessage(string.Format(Resources.UnableToLocateMessage, ei.LineNumber));
        return false;
      }
    }

    /// <summary>
    /// Inserts CommentLine as one or more new lines directly above the caret line of the open file,
    /// indented like that line; nothing happens when the file is not open.
    /// </summary>
    public void PlaceFACommentInCode(string CommentLine, ErrorInfo ei)
    {
      Document doc = FileAlreadyOpenInIDE(ei.FileName);
      if (doc == null) return;
      TextDocument textDocument = (TextDocument)doc.Object("TextDocument");
      EditPoint editPoint = textDocument.StartPoint.CreateEditPoint();

      int currentLineNumber = textDocument.Selection.CurrentLine;
      editPoint.LineDown(currentLineNumber - 1);
      string line = editPoint.GetText(editPoint.LineLength);
      string indenting = string.Empty;
      
      // Collects the leading spaces and tabs of the caret line. The scan stops at the first other
      // character and breaks at the last character, so an all-whitespace line is taken whole,
      // while line-break characters neither add nor stop. Example: "\t  x = 1;" gives indenting
      // "\t  ", and an empty line gives none.
      int i = 0;
      bool borderIsFound = false;
      while (!borderIsFound && line.Length > 0)
      {
        char c = line[i];
        if ((c.Equals('\r') == true) || (c.Equals('\n') == true))
          borderIsFound = false;
        else if (c.Equals(' ') || c.Equals('\t'))
          indenting += c;
        else
          borderIsFound = true;

        if (i == line.Length - 1)
          break; else
        i++;
      }
        // With indentation, CommentLine is split on '\n', each piece is trimmed and prefixed, and
        // the pieces are joined with Environment.NewLine; without indentation the text is kept as
        // given.
        if (!string.IsNullOrEmpty(indenting))
        {
            string[] commentLines = CommentLine.Split('\n');
            CommentLine = string.Empty;
            foreach (string commentPiece in commentLines)
            {
                CommentLine += indenting + commentPiece.Trim() + Environment.NewLine;
            }
        }

      // One character left of the caret line's start is the end of the previous line, so inserting
      // a line break and then the comment puts the comment between the two lines; TrimEnd drops
      // the break the loop left at the end.
      editPoint.CharLeft(1);

      editPoint.Insert(Environment.NewLine + CommentLine.TrimEnd());
      if (SettingsManager.Instance.Settings.SaveAfterEachMarkAsFalseAlarm)
      {
        SaveSelectedFiles();
      }
    }

    /// <summary>
    /// Returns the active document's selected text, or an empty string when there is no document,
    /// no text document or no selection text.
    /// </summary>
    public string GetCurrentSelection()
    {
      if (ObmeRix.DTE.ActiveDocument == null)
        return string.Empty;

      TextDocument textDocument = (TextDocument)ObmeRix.DTE.ActiveDocument.Object(string.Empty);
      if (textDocument == null)
        return string.Empty;

      if (textDocument.Selection.Text != null)
        return textDocument.Selection.Text;
      else
        return string.Empty;
    }

    public string AddTODOtaskMark(ErrorInfo ei)
    {
      if (string.IsNullOrEmpty(ei.ErrorCode))
        return null;

      if (OpenDocumentAndNavigateTo(ei.FileName, ei.LineNumber - 1, 1) == false)
        return null;

      if (ObmeRix.EVBENORErrorList_pane.control.SearchForLine(ei.CodeCurrent, ei.CodePrev, ei.CodeNext))
      {
        Document doc = FileAlreadyOpenInIDE(ei.FileName);
        if (doc == null)
          return null;

        string todoMessage = InsertTODOTaskWithIDE(doc, ei);
        SaveSelectedFiles();
        return todoMessage;
      }
      else
      {
        Utility.InformationMessage(string.Format(Resources.UnableToLocateMessage, ei.LineNumber));
        return null;
      }
    }

    /// <summary>
    /// Opens the Russian documentation resource only for the Russian help language; any other
    /// setting opens the default one.
    /// </summary>
    public void ShowDocumentationHtml()
    {
      if (SettingsManager.Instance.Settings.HelpLanguage == IntegratedHelpLanguage.Russian)
      {
          OpenWebPage(Resources.DocumentationAdress_RU);
      }
      else
      {
        OpenWebPage(Resources.DocumentationAdress);
      }
    }

    /// <summary>
    /// Same language choice as ShowDocumentationHtml, applied to the output-window documentation.
    /// </summary>
    public void ShowDocumentationOutputWindow()
    {
      if (SettingsManager.Instance.Settings.HelpLanguage == IntegratedHelpLanguage.Russian)
      {
          OpenWebPage(Resources.DocumentationOutputWindow_RU);
      }
      else
      {
          OpenWebPage(Resources.DocumentationOutputWindow);}
    }

    /// <summary>
    /// Returns the key part of the command's first binding, or an empty string when it has none. A
    /// binding has the form scope::keys; the regex matches from the first "::" to the end, and
    /// TrimStart removes the colons. Example: "Global::Ctrl+Shift+Q" gives "Ctrl+Shift+Q".
    /// </summary>
    public string GetBindingForCommand(string Command)
    {
      EnvDTE.Command cmd = ObmeRix.DTE.Commands.Item(Command, -1);
      object[] bindings = (object[])cmd.Bindings;
      if (bindings.Length > 0)
      {
        Regex r = new Regex(@"(::.+)+");
        return r.Match((string)bindings[0]).ToString().TrimStart(':');
      }
      return string.Empty;
    }

    /// <summary>
    /// Passes the three line hashes and the active TextDocument to the error list control's search;
    /// false when no document is active.
    /// </summary>
    public bool FindLineInMSVSDocument(UInt32 TargetLineHash_Cur, UInt32 TargetLineHash_Prev, UInt32 TargetLineHash_Next)
    {
      if (ObmeRix.DTE.ActiveDocument == null)
        return false;

      TextDocument textDocument = (TextDocument)ObmeRix.DTE.ActiveDocument.Object(string.Empty);

      return DynamicErrorListControl.Instance.FindLineInOpenDocument(TargetLineHash_Cur, TargetLineHash_Prev, TargetLineHash_Next, textDocument);
    }

    /// <summary>
    /// Selects what a hierarchy walk collects. AllSupportedTypes is only a filter for
    /// WalkSolutionFolders and GetFilesForAnalysisForSolution, and EnumHierarchyItemsFlatInternal
    /// throws if it meets a project item with it. CsProject collects one C# source per project,
    /// which CreateSpecificProjectItems can turn into a whole-project item.
    /// </summary>
    public enum HierarchyFileType
    {
      AllSupportedTypes = 0,
      CppSource = 1,
      CppHeader = 2,
      CsSource = 3,
      CsProject = 4
    }

    /// <summary>
    /// A COM exception with one specific error code is shown as the busy message. Anything else is
    /// reported with solution, project, file, platform and configuration, where the item helpers
    /// return empty strings for missing values.
    /// </summary>
    public void ProcessProjectItemError(Exception e, ProjectItem projectItem)
    {
      COMException comException = e as COMException;
      if ((comException != null) && (comException.ErrorCode == -2147418111))
      {
        Utility.InformationMessage(Resources.VSCOMIsBusy);
      }
      else
      {
        Utility.ExceptionMessage(
          e, 
          GetSolution(), 
          GetProject(projectItem),
          GetFile(projectItem),
          GetPlatform(projectItem),
          GetConfiguration(projectItem)
          );
      }
    }

    public void AskSupport()
    {
      OpenWebPage(Resources.RequestHelpAdress);
    }

    /// <summary>
    /// Non-VS shell calls.
    /// </summary>
    private void OpenWebPage(string url)
    {
      ObmeRix.DTE.ItemOperations.Navigate(url, vsNavigateOptions.vsNavigateOptionsNewWindow);
    }
  }
}
