/*
 * Rebuilds a recorded compiler invocation as a project item and reruns its preprocessing step to
 * produce the preprocessed file. The constructor derives system include roots, language, platform,
 * compiler version and default char signedness from the recorded command line.
 * GeneratePreprocessedFile first prepends precompiled-header include directories. For CL it then
 * tries clang in cl driver mode with emulated MSVC macros, and otherwise, or on failure, runs the
 * recorded preprocessor. Each attempt goes through WritePreprocessorBatFile (batch plus response
 * file) and then RunPreprocessor (runs preprocessing.cmd).
 */
using System;
using System.IO;
using System.Diagnostics;
using System.Collections.Generic;
using System.Threading;
using BelraVex.ObmeRix.CommonTypes;

namespace BelraVex.ObmeRix {
  /// <summary>
  /// Project item with additional functions for CLMonitoring
  /// </summary>
  public class CLMonitoringProjectItem : StandaloneProjectItem {
    /// <summary>
    /// Underlying preprocessing information.
    /// </summary>
    public PreprocessedFileInfo PreprocessedInfo;

    /// <summary>
    /// Include directories to taking into consideration in the precompiled headers it implicity ompiles.
    /// </summary>
    public Dictionary<string, List<string>> PrecompiledIncludeDirs;

    /// <summary>
    /// Compiler version
    /// </summary>
    private readonly int CompilerVersion;
    /// <summary>
    /// Constructor
    /// </summary>
    /// <param name="info"></param>
    /// <param name="precompiledIncludeDirs"></param>
    public CLMonitoringProjectItem(
      PreprocessedFileInfo info,
      Dictionary<string, List<string>> precompiledIncludeDirs) {
      // Kept as the source of the command line, environment and file names that
      // GeneratePreprocessedFile uses later.
      PreprocessedInfo = info;

      // gather standalone project item information from info
      this.SourcefileName = info.SourceFileName;
      this.PreprocessedFilename = info.PreprocessedFileName;
      this.Preprocessor = Common.ConvertMonitoringPreprocessorToEnginePreprocessor(info.preprocessor);
      this.PrecompiledIncludeDirs = precompiledIncludeDirs;

      // retrieve system includes
      this.SystemInclRoot = info.IncludeDirs;
      // filter system includes
      string dirWithSource = Path.GetDirectoryName(info.PreprocessorImageLine);
      // SystemInclRoot is filtered in place through ref, using the compiler's directory and the
      // working directory as reference points.
      Common.FilterOutNonSystemPaths(ref this.SystemInclRoot, dirWithSource, info.WorkingDir);
      // filter also parent's bin or subfolers of bin which might contain include files
      DirectoryInfo dir = new DirectoryInfo(dirWithSource);
      // Walks up from the compiler directory and stops at the first folder whose name ends with
      // "bin" and that has a grandparent, then adds that folder's parent. For example,
      // C:\VC\bin\amd64 gives C:\VC. A root-level C:\bin is skipped because C:\ has no parent.
      while (null != dir.Parent) {
        if (null != dir.Parent.Parent && dir.FullName.EndsWith("bin", StringComparison.InvariantCultureIgnoreCase)) {
          this.SystemInclRoot.Add(dir.Parent.FullName);
          break;
        }
        dir = dir.Parent;
      }

      // Platfrom and CompilerVersion are set through out parameters here and later select the
      // platform and _MSC_VER macros in GeneratePreprocessedFile.
      this.Language = Common.GetLanguageVersionByCompilerCommandLine(info, out Platfrom, out CompilerVersion);
      // Test default char signed | unsigned
      bool defCharIsUnsigned = false;
      // These are plain substring checks, so a switch counts only when a space precedes it in the
      // command line.
      switch (info.preprocessor) {
      case CLMonitoringPreprocessor.CL:
        defCharIsUnsigned = info.PreprocessorCommandLine.Contains(" /J");
        break;
      case CLMonitoringPreprocessor.GCC:
      case CLMonitoringPreprocessor.CLANG:
        defCharIsUnsigned = info.PreprocessorCommandLine.Contains(" -funsigned-char");
        break;
      case CLMonitoringPreprocessor.BCC32:
        defCharIsUnsigned = info.PreprocessorCommandLine.Contains(" -K");
        break;
      default:
        break;
      };
      this.DefCharIsUnsigned = defCharIsUnsigned;
    }

    /// <summary>
    /// Generate a preprocessed file
    /// </summary>
    /// <returns>true if successfull, false if not. Sets error output accordingly</returns>
    public bool GeneratePreprocessedFile(
      out string PreprocessorOutput, out CLMonitoringPreprocessor FinalPreprocessor
    ) {
      // An environment with exactly one entry is reported with the CannotPreprocess message, and
      // no batch file is written or run.
      if (1 == PreprocessedInfo.Environment.Keys.Count) {
        PreprocessorOutput = string.Format(Resources.CannotPreprocess,
                                           Path.GetFileName(PreprocessedInfo.SourceFileName));
        FinalPreprocessor = PreprocessedInfo.preprocessor;
        return false;
      }

      int ExitCode = -1;
      string tempBatName = String.Empty;
      string Output = String.Empty;
      var Info = PreprocessedInfo;
      FinalPreprocessor = Info.preprocessor;
      string IncldKey = string.Empty;

      // Sets the include-switch spelling for the prepended directories; any other preprocessor
      // leaves it empty.
      if (CLMonitoringPreprocessor.CL == FinalPreprocessor) {
        IncldKey = "/I";
      }
      else if (CLMonitoringPreprocessor.CLANG == FinalPreprocessor
          || CLMonitoringPreprocessor.GCC == FinalPreprocessor
          || CLMonitoringPreprocessor.BCC32 == FinalPreprocessor) {
        IncldKey = "-I";
      }

      // Each non-blank directory mapped to the precompiled-header key becomes, for example, /I
      // "C:\inc" . Trailing backslashes are trimmed so they cannot escape the closing quote.
      if (!string.IsNullOrEmpty(Info.UsePrecompiledHeaderKey)
          && PrecompiledIncludeDirs.ContainsKey(Info.UsePrecompiledHeaderKey))
      {
        string IncludeDirs = string.Empty;
        foreach (var IncludeDir in PrecompiledIncludeDirs[Info.UsePrecompiledHeaderKey]) {
          if (null != IncludeDir && !string.IsNullOrEmpty(IncludeDir.Trim())) {
            IncludeDirs += IncldKey
                            + " \""
                            + IncludeDir.TrimEnd(new char[] { '\\' })
                            + "\" ";
          }
        }
        // Info refers to PreprocessedInfo itself, so the prefix is stored on the shared object and
        // sits ahead of the original switches.
        Info.PreprocessorCommandLine = IncludeDirs + Info.PreprocessorCommandLine;
      }

      bool RereparseWithClang = false;
      // Evaluated after the include prefix is added, so it sees the full command line.
      bool ShouldCompileAsC =
        Common.ShouldCompileAsC(Info.PreprocessorCommandLine, this.SourcefileName,
                                this.Preprocessor, this.Platfrom);

      switch (FinalPreprocessor) {
        case CLMonitoringPreprocessor.CL:
          // Clang parses MSVC-style switches in this mode. The defines and undefines below make it
          // see the macros cl would predefine, not its own GNU ones.
          string Options = "--driver-mode=cl ";
          
          Options += " /D \"__GCCXML__ \" /D \"WIN32\" /D \"_WINDOWS\" /D \"_WIN32\" /U \"__GNUC__\" /U \"__GNUG__\" /U \"__GNUC_MINOR__\" /U \"__GNUC_PATCHLEVEL__\"";
          Options += " /U \"__SSE__\" /U \"__SSE2__\" /U \"__MMX__\"";

          // Each recorded MSVC switch that makes cl predefine a macro is mirrored here by an
          // explicit /D or /U.
          if (Info.PreprocessorCommandLine.Contains(" /openmp")) {
            Options += " /D \"_OPENMP\"";
          }
          if (Info.PreprocessorCommandLine.Contains(" /RTC1")
            || Info.PreprocessorCommandLine.Contains(" /RTCs")
            || Info.PreprocessorCommandLine.Contains(" /RTCu")
            || Info.PreprocessorCommandLine.Contains(" /RTCc")) {
            Options += " /D \"__MSVC_RUNTIME_CHECKS\"";
          }
          if (Info.PreprocessorCommandLine.Contains(" /ZW")) {
            Options += " /D \"__cplusplus_winrt\"";
          }
          if (Info.PreprocessorCommandLine.Contains(" /Zl")) {
            Options += " /D \"_VC_NODEFAULTLIB\"";
          }
          if (Info.PreprocessorCommandLine.Contains(" /Za")) {
            Options += " /U \"_MSC_EXTENSIONS\"";
            if (Info.PreprocessorCommandLine.Contains(" /Tc")
             || Info.PreprocessorCommandLine.Contains(" /TC")) {
              Options += " /D \"__STDC__=1\"";
            }
          }

          // Lowercased so the Visual Studio install-path checks below ignore case.
          string lowerpreprocessorImageLine = Info.PreprocessorImageLine.ToLower();

          // __cplusplus is defined only when the source is not treated as C.
          if (!ShouldCompileAsC) {
            Options += " /D \"__cplusplus=199711L\"";
          }

          Options += " /U __clang__";

          // Here we should define the defines required for a given msvc version.
          if (this.CompilerVersion == 14) {
            Options += " /D \"_MSC_VER=1400\" /D \"_MSC_FULL_VER=140050727\" /D \"_MFC_VER=0x0800\" /D \"_ATL_VER=0x0800\"";
          } else if (this.CompilerVersion == 15) {
            Options += " /D \"_MSC_VER=1500\" /D \"_MSC_FULL_VER=150020706\" /D \"_MFC_VER=0x0900\" /D \"_ATL_VER=0x0900\"";
          } else if (this.CompilerVersion == 16) {
            Options += " /D \"_MSC_VER=1600\" /D \"_MSC_FULL_VER=160040219\" /D \"_MFC_VER=0x0A00\" /D \"_ATL_VER=0x0A00\"";
          } else if (this.CompilerVersion == 17) {
            Options += " /D \"_MSC_VER=1700\" /D \"_MSC_FULL_VER=170050727\" /D \"_MFC_VER=0x0B00\" /D \"_ATL_VER=0x0B00\"";
          } else if (this.CompilerVersion == 18) {
            Options += " /D \"_MSC_VER=1800\" /D \"_MSC_FULL_VER=180021005\" /D \"_MFC_VER=0x0C00\" /D \"_ATL_VER=0x0C00\"";
          }


          // One of the flags "x64", "Itanium", "Win32" is obligatory.
          if (this.Platfrom == "x64") {
            Options += " /U \"_M_IX86_FP\" /U \"__x86_64__\" /U \"__x86_64\" /U \"__LP64__\" /U \"_LP64\"";
          } else if (this.Platfrom == "Itanium") {
            Options += " /U \"_M_IX86_FP\" /U \"__i386__\" /U \"i386\" /U \"_M_IX86\" /D \"_M_IA64\" /D \"_WIN64\"";
          } else {
            // The defines of the Win32 build rely on compiler options.
            if (Info.PreprocessorCommandLine.Contains(" /arch:SSE2")) {
              Options += " /D \"_M_IX86_FP=2\"";
            }
            else if (Info.PreprocessorCommandLine.Contains(" /arch:SSE")) {
              Options += " /D \"_M_IX86_FP=1\"";
            }
            else if (Info.PreprocessorCommandLine.Contains(" /arch:IA32")) {
              Options += " /U \"_M_IX86_FP\"";
            }
            else if (Info.PreprocessorCommandLine.Contains(" /arch:AVX")) {
              Options += " /D \"_M_IX86_FP=2\"";
            }
            // The default is SSE1 for Visual Studio 2005/2008
            else if (lowerpreprocessorImageLine.Contains("visual studio 8")
                  || lowerpreprocessorImageLine.Contains("visual studio 9")) {
              Options += " /U \"_M_IX86_FP\"";
            }
            // The default is SSE2 for Visual Studio 2010
            else {
              Options += " /D \"_M_IX86_FP=2\"";
            }
            Options += " /U \"__i386__\" /U \"i386\"";
          }

          // The original command line goes last, so its own /D and /U switches follow the emulated
          // ones.
          Options += " " + Info.PreprocessorCommandLine;
          // The clang command line and image path are set on NewInfo, while the fallback run below
          // uses Info with its recorded values.
          PreprocessedFileInfo NewInfo = Info.ShallowCopy();
          NewInfo.PreprocessorCommandLine = Options;
          // Clang is expected as clang.exe beside the ObmeRix executable.
          NewInfo.PreprocessorImageLine = Path.GetDirectoryName(EnvironmentUtils.GetObmeRixExePath()) + Path.DirectorySeparatorChar + "clang.exe";

          tempBatName = WritePreprocessorBatFile(NewInfo);
          ExitCode = RunPreprocessor(NewInfo, out Output, tempBatName);
          // Success needs both a zero exit code and the output file to exist.
          if (0 != ExitCode || !File.Exists(Info.PreprocessedFileName)) {
            RereparseWithClang = true;
          }
          else {
            // Reports to the caller that clang produced the output.
            FinalPreprocessor = CLMonitoringPreprocessor.CLANG;
          }
          break;
        default:
          // Non-CL preprocessors run the recorded command directly.
          RereparseWithClang = true;
          break;
      }

      // NewInfo keeps Info's preprocessor and file names, so the fallback writes to the same batch
      // name and overwrites the clang attempt's files.
      if (RereparseWithClang) {
        tempBatName = WritePreprocessorBatFile(Info);
        ExitCode = RunPreprocessor(Info, out Output, tempBatName);
      }
      
      // Temporary files are removed only on success; on failure they stay and the captured output
      // is returned.
      if (0 == ExitCode && File.Exists(Info.PreprocessedFileName)) {
        File.Delete(tempBatName);
        File.Delete(tempBatName + ".rsp");
        PreprocessorOutput = string.Empty;
        return true;
      }
      PreprocessorOutput = Output;
      return false;
    }

    /// <summary>
    /// Write BAT file that may be executed by preprocessing.cmd
    /// </summary>
    /// <param name="target">
    /// BelraVex.ObmeRix.CommonTypes.PreprocessedFileInfo instance. XML-serializable.
    /// </param>
    /// <returns>Full file path of the BAT file</returns>
    private string WritePreprocessorBatFile(PreprocessedFileInfo target) {
      List<string> BAT = new List<string>();
      // WorkingDir is joined directly, so it must end with a separator. For example, C:\w\, a.cpp,
      // CL and PID 42 give C:\w\a.cpp_CL_42.CLMonitoring.bat.
      string tempBatName = target.WorkingDir
                            + Path.GetFileName(target.SourceFileName)
                            + "_" + target.preprocessor.ToString()
                            + "_" + target.OwnerPID.ToString()
                            + ".CLMonitoring.bat";
      string tempResponseFileName = tempBatName + ".rsp";

      BAT.Add("@ECHO OFF");
      // Replays the recorded environment as set lines, leaving out VS_UNICODE_OUTPUT and any
      // variable starting with MPCL_.
      foreach (System.Collections.DictionaryEntry kvPair in target.Environment) {
        string Key = (string)kvPair.Key;
        string Value = (string)kvPair.Value;
        // Skip environment variables that begin with this
        if (!Key.Equals("VS_UNICODE_OUTPUT", StringComparison.InvariantCultureIgnoreCase)
         && !Key.StartsWith("MPCL_", StringComparison.InvariantCultureIgnoreCase)) {
          BAT.Add("set " + Key + '=' + Value);
        }
      }

      // choose preprocessor
      string Preprocessor;
      // For BCC32, cpp32.exe from the compiler's directory is called instead of the compiler
      // image.
      switch (target.preprocessor) {
        case CLMonitoringPreprocessor.BCC32:
          Preprocessor = Path.GetDirectoryName(target.PreprocessorImageLine)
                          + Path.DirectorySeparatorChar + "cpp32.exe";
          break;
        default:
          Preprocessor = target.PreprocessorImageLine;
          break;
      }

      // write invocation of preprocessor
      BAT.Add("@call \"" + Preprocessor + "\" @\""
              + Path.GetFileName(tempResponseFileName) + "\" 2>&1");

      // write BAT file to disk
      File.WriteAllLines(tempBatName, BAT.ToArray(), Console.OutputEncoding);

      // Write command line to the response file
      File.WriteAllText(tempResponseFileName, target.PreprocessorCommandLine, Console.OutputEncoding);

      return tempBatName;
    }

    /// <summary>
    /// Run preprocessor using preprocessing.cmd.
    /// </summary>
    /// <param name="info">
    /// BelraVex.ObmeRix.CommonTypes.PreprocessedFileInfo instance. XML-serializable.
    /// </param>
    /// <param name="Output">Output printed by preprocessing.cmd and the preprocessor.</param>
    /// <param name="batfilename">Name of the batch file to invoke preprocessor.</param>
    /// <returns>Exit code of preprocessing.cmd</returns>
    private int RunPreprocessor(PreprocessedFileInfo info, out string Output, string batfilename) {
      // The using block disposes the process once the exit code has been read.
      using (Process PreprocessorProcess = new Process()) {

      // invoke preprocessing.cmd to perform preprocessing
      string strPreprocessingCmd = EnvironmentUtils.GetModuleDirectory()
                                   + Path.DirectorySeparatorChar
                                   + "preprocessing.cmd";
      // The quoted script path and the quoted batch path are packed together into FileName.
      PreprocessorProcess.StartInfo.FileName = "\"" + strPreprocessingCmd + "\" " + "\"" + batfilename + "\"";
      // Only stdout is redirected; stderr already reaches it through 2>&1 in the batch file.
      PreprocessorProcess.StartInfo.RedirectStandardOutput = true;

      // set working directory
      PreprocessorProcess.StartInfo.WorkingDirectory = info.WorkingDir;

      // be silent
      PreprocessorProcess.StartInfo.UseShellExecute = false;
      PreprocessorProcess.StartInfo.CreateNoWindow = true;
      PreprocessorProcess.StartInfo.WindowStyle = ProcessWindowStyle.Hidden;

      // start!
      try {
        // If the start throws, it waits one second and tries once more; a second failure
        // propagates to the caller.
        PreprocessorProcess.Start();
      }
      catch (Exception) {
        // sleep
        Thread.Sleep(1000);
        // and retry
        PreprocessorProcess.Start();
      }

      // read output of preprocessor
      Output = PreprocessorProcess.StandardOutput.ReadToEnd();

      // Wait for the end of preprocessing.
      PreprocessorProcess.WaitForExit();

      // Returns the exit code of preprocessing.cmd, which GeneratePreprocessedFile checks against
      // zero.
      return PreprocessorProcess.ExitCode;
      }
    }
  }
}
