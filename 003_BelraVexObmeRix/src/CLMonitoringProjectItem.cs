/*
 * Rebuilds preprocessed output for one compiler call captured by monitoring. The constructor
 * derives system include roots, language, platform, compiler version and char signedness from the
 * captured call. GeneratePreprocessedFile then reruns preprocessing. For cl.exe it first tries the
 * bundled clang.exe in cl driver mode with MSVC-style defines, and falls back to the captured
 * preprocessor if that fails. Each run writes a bat file plus a response file and launches them
 * through preprocessing.cmd. A run succeeds only when the exit code is 0 and PreprocessedFileName
 * exists.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.Diagnostics;
using System.IO;
using System.Threading;

using BelraVex.ObmeRix.CommonTypes;

namespace BelraVex.ObmeRix
{
    public class CLMonitoringProjectItem : StandaloneProjectItem
    {
        public PreprocessedFileInfo PreprocessedInfo;
        /// <summary>
        /// Maps a precompiled-header key to include directories. When the file's
        /// UsePrecompiledHeaderKey is found here, each non-blank directory becomes an include
        /// option prepended to the command line.
        /// </summary>
        public Dictionary<string, List<string>> PrecompiledIncludeDirs;
        /// <summary>
        /// Filled through the out parameter in the constructor. Only the values 14 to 18 select an
        /// _MSC_VER define set; any other value adds none.
        /// </summary>
        private readonly int CompilerVersion;
        /// <summary>
        /// SystemInclRoot is filtered before the toolset root is added, so the filter never removes
        /// the directory found by the loop below.
        /// </summary>
        public CLMonitoringProjectItem(PreprocessedFileInfo info, Dictionary<string, List<string>> precompiledIncludeDirs) : base()
            
        {
            this.PreprocessedInfo = info;
            this.SourcefileName = info.SourceFileName;
            this.PreprocessedFilename = info.PreprocessedFileName;
            this.Preprocessor = Common.ConvertMonitoringPreprocessorToEnginePreprocessor(info.preprocessor);
            this.PrecompiledIncludeDirs = precompiledIncludeDirs;
            this.SystemInclRoot = info.IncludeDirs;
            // clean up 'non-system' include paths
            Common.FilterOutNonSystemPaths(ref SystemInclRoot, Path.GetDirectoryName(info.PreprocessorImageLine), info.WorkingDir);
            // sometimes logs are prepared in some non-original location (where Microsoft.Cpp props are not imported), so there are no include dirs defined in log
            // in these cases we "magically" detect intallation dir and include windows system include dirs
            DirectoryInfo parentDirInfo = new DirectoryInfo(Path.GetDirectoryName(info.PreprocessorImageLine));
            // Walks up from the preprocessor's directory and adds the parent of the first ancestor
            // whose full path ends with "bin", provided that parent is not a drive root. Example:
            // for C:\VS\VC\bin\amd64, the name C:\VS\VC\bin matches, so C:\VS\VC is added. The
            // root itself is never tested because the loop requires a parent.
            while(parentDirInfo.Parent != null)
            {
                if (parentDirInfo.Parent.Parent!=null && parentDirInfo.FullName.EndsWith("bin", StringComparison.InvariantCultureIgnoreCase))
                {
                    SystemInclRoot.Add(parentDirInfo.Parent.FullName);
                    break;
                }
                parentDirInfo = parentDirInfo.Parent;
            }
            // Also sets base.Platfrom and CompilerVersion through out parameters; both are read
            // later in GeneratePreprocessedFile.
            Language = Common.GetLanguageVersionByCompilerCommandLine(info, out base.Platfrom, out this.CompilerVersion);
            bool UseUnsignedChar=false;
            // Each flag is found by a substring test with a leading space, so it matches only when
            // another token comes before it. Preprocessors other than CL, GCC, CLANG and BCC32
            // leave the default of signed char.
            if (info.preprocessor == CLMonitoringPreprocessor.CL)
            {
                UseUnsignedChar = info.PreprocessorCommandLine.Contains(" /J");
            }
            else if (info.preprocessor == CLMonitoringPreprocessor.GCC || info.preprocessor == CLMonitoringPreprocessor.CLANG)
            {
                UseUnsignedChar = info.PreprocessorCommandLine.Contains(" -funsigned-char");
            }
            else if (info.preprocessor == CLMonitoringPreprocessor.BCC32)
            {
                UseUnsignedChar = info.PreprocessorCommandLine.Contains(" -K");
            }
            DefCharIsUnsigned = UseUnsignedChar;
        }
        public bool GeneratePreprocessedFile(out string PreprocessorOutput, out CLMonitoringPreprocessor FinalPreprocessor)
        {
            // An environment with exactly one key is treated as unusable. The method returns false
            // with the formatted message and does not start any process.
            if (PreprocessedInfo.Environment.Keys.Count==1)
            {
                PreprocessorOutput = String.Format(Resources.CannotPreprocess,System.IO.Path.GetFileName(PreprocessedInfo.SourceFileName));
                FinalPreprocessor = PreprocessedInfo.preprocessor;
                return false;
            }
            int ExitCode = -1;
            // This local holds the path of the generated bat file, not the preprocessed output. It
            // is the file deleted after success.
            string PreprocessedFilename = string.Empty;
            string Output = string.Empty;

            PreprocessedFileInfo MonitorInfo = this.PreprocessedInfo;
			FinalPreprocessor = MonitorInfo.preprocessor;
            string IncDirOption = string.Empty;
            // Preprocessors other than the four listed get an empty option prefix, so precompiled
            // include directories would be prepended bare.
            if (FinalPreprocessor == CLMonitoringPreprocessor.CL)
            {
                IncDirOption = "/I";
            }
            else if (FinalPreprocessor == CLMonitoringPreprocessor.CLANG || FinalPreprocessor == CLMonitoringPreprocessor.GCC || FinalPreprocessor == CLMonitoringPreprocessor.BCC32)
            {
                IncDirOption = "-I";
            }
            // Example: a directory "C:\inc\" under CL becomes /I "C:\inc" followed by a space. All
            // such options go before the captured command line.
            if (!string.IsNullOrEmpty(MonitorInfo.UsePrecompiledHeaderKey) && PrecompiledIncludeDirs.ContainsKey(MonitorInfo.UsePrecompiledHeaderKey))
            {
                string precompiledincludedirs = string.Empty;
                foreach (string dir in PrecompiledIncludeDirs[MonitorInfo.UsePrecompiledHeaderKey])
                {
                    if (dir != null && !string.IsNullOrEmpty(dir.Trim()))
                        precompiledincludedirs += IncDirOption + " \"" + dir.TrimEnd('\\') + "\" ";// trim '\\' fixes strange "Calling batch fileGCC C preprocessing fails (cannot find stdc-predef.h)" issue
                }
                MonitorInfo.PreprocessorCommandLine = precompiledincludedirs + MonitorInfo.PreprocessorCommandLine;// ?? add in front of the includes :-/
            }
            bool CLTriedAndFailed = false;
            // Used only in the CL branch, to define __cplusplus when the file is not compiled as
            // C.
            bool ShouldBeCompiledAsCpp = !Common.ShouldCompileAsC(MonitorInfo.PreprocessorCommandLine, this.SourcefileName, this.Preprocessor,Platfrom);
            if (FinalPreprocessor == CLMonitoringPreprocessor.CL)
            {
                // try to emulate cl.exe output with clang
                // turn off all "real code" defines
                string programDefines = "--driver-mode=cl ";
                programDefines += " /D \"__GCCXML__ \" /D \"WIN32\" /D \"_WINDOWS\" /D \"_WIN32\" /U \"__GNUC__\" /U \"__GNUG__\" /U \"__GNUC_MINOR__\" /U \"__GNUC_PATCHLEVEL__\"";
                programDefines += " /U \"__SSE__\" /U \"__SSE2__\" /U \"__MMX__\"";
                if (MonitorInfo.PreprocessorCommandLine.Contains(" /openmp"))
                {
                    programDefines += " /D \"_OPENMP\"";
                }
                if (MonitorInfo.PreprocessorCommandLine.Contains(" /RTC1") ||
                    MonitorInfo.PreprocessorCommandLine.Contains(" /RTCs") ||
                    MonitorInfo.PreprocessorCommandLine.Contains(" /RTCu") ||
                    MonitorInfo.PreprocessorCommandLine.Contains(" /RTCc"))
                {
                    programDefines += " /D \"__MSVC_RUNTIME_CHECKS\"";
                }
                if (MonitorInfo.PreprocessorCommandLine.Contains(" /ZW"))
                {
                    programDefines += " /D \"__cplusplus_winrt\"";
                }
                if (MonitorInfo.PreprocessorCommandLine.Contains(" /Zl"))
                {
                    programDefines += " /D \"_VC_NODEFAULTLIB\"";
                }
                // /Za also defines __STDC__=1, but only when /Tc or /TC marks the source as C.
                if (MonitorInfo.PreprocessorCommandLine.Contains(" /Za"))
                {
                    programDefines += " /U \"_MSC_EXTENSIONS\"";
                    if (MonitorInfo.PreprocessorCommandLine.Contains(" /Tc") || MonitorInfo.PreprocessorCommandLine.Contains(" /TC"))
                    {
                        programDefines += " /D \"__STDC__=1\"";
                    }
                }
                // The lower-cased executable path is used only by the x86 fallback, to recognise
                // Visual Studio 8 and 9 installs.
                string monitorexelow = MonitorInfo.PreprocessorImageLine.ToLower();
                if (ShouldBeCompiledAsCpp)
                {
                    programDefines += " /D \"__cplusplus=199711L\"";
                }
                programDefines += " /U __clang__";// fix for strange(!) clang behavior under Microsoft.Cpp
                if (CompilerVersion == 14)// if defines do not match toolset expectations, clang
                {
                    programDefines += " /D \"_MSC_VER=1400\" /D \"_MSC_FULL_VER=140050727\" /D \"_MFC_VER=0x0800\" /D \"_ATL_VER=0x0800\"";
                }
                else if (CompilerVersion == 15)
                {
                    programDefines += " /D \"_MSC_VER=1500\" /D \"_MSC_FULL_VER=150020706\" /D \"_MFC_VER=0x0900\" /D \"_ATL_VER=0x0900\"";
                }
                else if (CompilerVersion == 16)
                {
                    programDefines += " /D \"_MSC_VER=1600\" /D \"_MSC_FULL_VER=160040219\" /D \"_MFC_VER=0x0A00\" /D \"_ATL_VER=0x0A00\"";
                }
                else if (CompilerVersion == 17)
                {
                    programDefines += " /D \"_MSC_VER=1700\" /D \"_MSC_FULL_VER=170050727\" /D \"_MFC_VER=0x0B00\" /D \"_ATL_VER=0x0B00\"";
                }
                else if (CompilerVersion == 18)
                {
                    programDefines += " /D \"_MSC_VER=1800\" /D \"_MSC_FULL_VER=180021005\" /D \"_MFC_VER=0x0C00\" /D \"_ATL_VER=0x0C00\"";
                }
                // Platfrom is compared exactly and case-sensitively. Any value other than "x64" or
                // "Itanium" takes the x86 branch.
                if (Platfrom == "x64")// if arch does not match, then clang breaks or stdc++ header is too old or ???
                {
                    programDefines += " /U \"_M_IX86_FP\" /U \"__x86_64__\" /U \"__x86_64\" /U \"__LP64__\" /U \"_LP64\"";
                }
                else if (Platfrom == "Itanium")
                {
                    programDefines += " /U \"_M_IX86_FP\" /U \"__i386__\" /U \"i386\" /U \"_M_IX86\" /D \"_M_IA64\" /D \"_WIN64\"";
                }
                else// ?? x86
                {
                    // SSE2 must be tested before SSE because " /arch:SSE" is a substring of "
                    // /arch:SSE2". Reversed, /arch:SSE2 would yield _M_IX86_FP=1. Likewise
                    // /arch:AVX2 contains " /arch:AVX" and gets 2.
                    if (MonitorInfo.PreprocessorCommandLine.Contains(" /arch:SSE2"))
                    {
                        programDefines += " /D \"_M_IX86_FP=2\"";
                    }
                    else if (MonitorInfo.PreprocessorCommandLine.Contains(" /arch:SSE"))
                    {
                        programDefines += " /D \"_M_IX86_FP=1\"";
                    }
                    else if (MonitorInfo.PreprocessorCommandLine.Contains(" /arch:IA32"))
                    {
                        programDefines += " /U \"_M_IX86_FP\"";
                    }
                    else if (MonitorInfo.PreprocessorCommandLine.Contains(" /arch:AVX"))
                    {
                        programDefines += " /D \"_M_IX86_FP=2\"";
                    }
                    else if (monitorexelow.Contains("visual studio 8") || monitorexelow.Contains("visual studio 9"))
                    {
                        programDefines += " /U \"_M_IX86_FP\"";
                    }
                    else
                    {
                        programDefines += " /D \"_M_IX86_FP=2\"";
                    }
                    programDefines += " /U \"__i386__\" /U \"i386\"";
                }
                programDefines = programDefines + " " + MonitorInfo.PreprocessorCommandLine;

                // The clang attempt runs on a shallow copy. Replacing the command line and
                // executable there leaves MonitorInfo's values intact for the fallback run.
                PreprocessedFileInfo tryclang = MonitorInfo.ShallowCopy();
                tryclang.PreprocessorCommandLine = programDefines;
                tryclang.PreprocessorImageLine = Path.GetDirectoryName(EnvironmentUtils.GetObmeRixExePath()) + Path.DirectorySeparatorChar + "clang.exe";

                PreprocessedFilename = WritePreprocessorBatFile(tryclang);
                ExitCode = RunPreprocessor(tryclang, out Output, PreprocessedFilename);

                // Existence is checked on MonitorInfo.PreprocessedFileName, so the clang run
                // counts only if it wrote to the name the captured call expects.
                if (ExitCode != 0 || !File.Exists(MonitorInfo.PreprocessedFileName))
                {
                    CLTriedAndFailed = true;
                }
                else
                {
                    FinalPreprocessor = CLMonitoringPreprocessor.CLANG;
                }
            }
            else
            {
                CLTriedAndFailed = true;// default value - this preprocessor is not for cl.exe compilers
            }
            // The fallback uses the captured command line, including any prepended precompiled
            // include directories. It runs for every non-CL preprocessor and after a failed clang
            // attempt.
            if (CLTriedAndFailed)
            {
                // try to preprocess with original preprocessor (might work well with g++, bcc32.exe or Microsoft nmake.exe compiler versions etc)
                PreprocessedFilename = WritePreprocessorBatFile(MonitorInfo);
                ExitCode = RunPreprocessor(MonitorInfo, out Output, PreprocessedFilename);
            }
            // Only the last bat and response file are deleted, and only on success. On failure
            // both stay on disk and the collected output is returned.
            if (ExitCode == 0 && File.Exists(MonitorInfo.PreprocessedFileName))
            {
                File.Delete(PreprocessedFilename);
                File.Delete(PreprocessedFilename + ".rsp");
                PreprocessorOutput = string.Empty;
                return true;
            }
            else
            {
                PreprocessorOutput = Output;
                return false;
            }
        }
        private string WritePreprocessorBatFile(PreprocessedFileInfo target)
        {
            // WorkingDir is concatenated directly with the file name, so it must end with a
            // separator. Example: "C:\proj\", "a.cpp", CL and OwnerPID 42 give
            // "C:\proj\a.cpp_CL_42.CLMonitoring.bat".
            List<string> cmdlines = new List<string>();// write some cmd-style bat file
            string batFilename = target.WorkingDir + Path.GetFileName(target.SourceFileName) + "_" + target.preprocessor + "_" + target.OwnerPID + ".CLMonitoring.bat";
            string responsefilename = batFilename + ".rsp";
            cmdlines.Add("@ECHO OFF");
            // Replays the captured environment as set lines, skipping VS_UNICODE_OUTPUT and every
            // MPCL_-prefixed variable. Keys and values are cast to string.
            foreach (DictionaryEntry kvp in target.Environment)
            {
                string key = (string)kvp.Key;
                string value = (string)kvp.Value;
                if (!key.Equals("VS_UNICODE_OUTPUT", StringComparison.InvariantCultureIgnoreCase) && !key.StartsWith("MPCL_", StringComparison.InvariantCultureIgnoreCase))
                {
                    cmdlines.Add("set " + key + "=" + value);
                }
            }
            // For BCC32 the bat calls cpp32.exe from the same directory instead of the captured
            // executable.
            string preprocessorexe = target.preprocessor != CLMonitoringPreprocessor.BCC32 ? target.PreprocessorImageLine : Path.GetDirectoryName(target.PreprocessorImageLine) + Path.DirectorySeparatorChar + "cpp32.exe";
            // The response file is referenced by bare name, so it resolves against the working
            // directory. RunPreprocessor sets that directory to WorkingDir, where the file was
            // written. 2>&1 merges stderr into the redirected stdout.
            cmdlines.Add("@call \"" + preprocessorexe + "\" @\"" + Path.GetFileName(responsefilename) + "\" 2>&1");
            // The bat and response files are written with the same encoding.
            File.WriteAllLines(batFilename, cmdlines.ToArray(), Console.OutputEncoding);
            File.WriteAllText(responsefilename, target.PreprocessorCommandLine, Console.OutputEncoding);
            return batFilename;
        }

        /// <summary>
        /// Runs preprocessing.cmd from the module directory, passing the bat file path, and returns
        /// the process exit code. The quoted script and argument are placed together in FileName.
        /// </summary>
        private int RunPreprocessor(PreprocessedFileInfo info, out string Output, string batfilename)
        {
            using (Process PreprocessingProcess = new Process())
            {
                string PreprocessingExeName = EnvironmentUtils.GetModuleDirectory() + Path.DirectorySeparatorChar + "preprocessing.cmd";
                PreprocessingProcess.StartInfo.FileName = "\"" + PreprocessingExeName + "\" \"" + batfilename + "\"";
                PreprocessingProcess.StartInfo.UseShellExecute = false;
                PreprocessingProcess.StartInfo.CreateNoWindow = true;
                PreprocessingProcess.StartInfo.RedirectStandardOutput = true;
                PreprocessingProcess.StartInfo.WorkingDirectory = info.WorkingDir;
                PreprocessingProcess.StartInfo.WindowStyle = ProcessWindowStyle.Hidden;
                
                // A failed start is retried once after one second. A second failure propagates to
                // the caller.
                try
                {
                    PreprocessingProcess.Start();
                }
                catch (Exception)
                {
                    Thread.Sleep(1000);
                    PreprocessingProcess.Start();
                }

                // Stdout is read to the end before WaitForExit; waiting first could block once the
                // output pipe buffer fills.
                Output = PreprocessingProcess.StandardOutput.ReadToEnd();
                PreprocessingProcess.WaitForExit();
                return PreprocessingProcess.ExitCode;
            }
        }
    }
}
