/*
 * Static helpers that turn captured compiler invocations and analyzer output into data the
 * extension uses. GetLanguageVersionByCompilerCommandLine probes each compiler executable once and
 * caches its platform, language level and version. It then uses ShouldCompileAsC and the
 * command-line switches to choose C, C++CLR or the cached level. The path helpers resolve, filter
 * and normalize include directories and masks. GetErrorInfo parses one delimited analyzer line and
 * classifies its code through GetAnalyzerType. The disabled-code string kept by
 * ModifyDetactableErrors is read back by ErrorDetectionEnabled, and the report helpers limit,
 * group and write HTML rows for the parsed records.
 */
using Microsoft.Win32;
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Data;
using System.Diagnostics;
using System.IO;
using System.Text;
using System.Windows.Forms;
using System.Web;
using BelraVex.ObmeRix.CommonTypes;
using System.Collections.Specialized;
using System.Linq;
using System.Text.RegularExpressions;
namespace BelraVex.ObmeRix
{
    class Common
    {
        public const string CLMonitoringProgressMarker = "Compiler invocations detected: ";

        /// <summary>
        /// Shared by every call and keyed by the lower-cased compiler path. Each value is
        /// "platform#language#version", for example "x64#C++11#16", so a given compiler is launched
        /// only on its first lookup.
        /// </summary>
        static Dictionary<string, string> CompilersPlatformsAndCppVersion = new Dictionary<string, string>();


        /// <summary>
        /// <remarks>false positive err code !!!!!!(if strings are not equal)</remarks>
        /// </summary>
        public static
        void
        ModifyDetactableErrors(ref string disabledErrorCodes, string code, bool enable)
        {
            // Codes are stored upper-case and space-terminated, which is the same form
            // ErrorDetectionEnabled searches for.
            code = code.ToUpper() + " ";

            if (disabledErrorCodes.Contains(code))
            {
                if (enable)
                    disabledErrorCodes = disabledErrorCodes.Replace(code, string.Empty);
            }
            else
                if (!enable) disabledErrorCodes += " " + code;

            // Normalizes the list. For example, disabling V502 on "V501 " appends to give "V501
            // V502 ". Trimming and re-adding the space keeps the double gap, and the replace then
            // yields "V501 V502 ". Enabling V501 afterwards removes "V501 " and leaves "V502 ".
            disabledErrorCodes = disabledErrorCodes.Trim();
            disabledErrorCodes += " ";
            disabledErrorCodes = disabledErrorCodes.Replace("  ", " ");
        }




        public static
        string
        GetDescription<T>(T instance)
        {
            // Finds the enum member whose name equals instance.ToString() and reads its first
            // DescriptionAttribute; a member without one makes the [0] index throw
            // IndexOutOfRangeException.
            var desc = ((DescriptionAttribute)typeof(T).GetMember(instance.ToString())[0]
            .GetCustomAttributes(typeof(DescriptionAttribute), false)[0]).Description;
            return desc;
        }

        

        public static PreprocessorEnum ConvertMonitoringPreprocessorToEnginePreprocessor(CLMonitoringPreprocessor preprocessor)
        {
            if (preprocessor == CLMonitoringPreprocessor.BCC32)
                return PreprocessorEnum.BorlandCpp;
            else if (preprocessor == CLMonitoringPreprocessor.CL)
                return PreprocessorEnum.VisualCPP;
            else if (preprocessor == CLMonitoringPreprocessor.CLANG)
                return PreprocessorEnum.Clang;
            else if (preprocessor == CLMonitoringPreprocessor.GCC)
                return PreprocessorEnum.gcc;
            // Any other value falls back to the Visual C++ preprocessor.
            return PreprocessorEnum.VisualCPP;
        }


        public static void FilterOutNonSystemPaths(ref List<string> list, string CompilerInstDir, string CompilerWorkingDirectory)
        {
            // All three roots are lower-cased so that the later substring test ignores case.
            var VCPath = new DirectoryInfo(CompilerInstDir).FullName.ToLower();
            // Inside a 32-bit process, %ProgramFiles% expands to the x86 folder, so removing "
            // (x86)" yields the native Program Files path alongside ProgramFiles_x86.
            var ProgramFiles = new DirectoryInfo(Environment.ExpandEnvironmentVariables("%ProgramFiles%")).FullName.ToLower().Replace(" (x86)", "");
            var ProgramFiles_x86 = new DirectoryInfo(Environment.ExpandEnvironmentVariables("%ProgramFiles(x86)%")).FullName.ToLower();

            
            // Walks backwards so that RemoveAt never shifts an entry that has not been visited
            // yet.
            for (int i = list.Count-1; i >=0; i--)
            {
                try
                {
                    // Quotes are stripped and relative entries are resolved against the compiler's
                    // working directory before the comparison.
                    var curIncludeDir = list[i].Trim(new char[] { '"' });
                    Common.ExpandRelativePath(ref curIncludeDir, CompilerWorkingDirectory);
                    curIncludeDir = curIncludeDir.ToLower();
                    // A directory stays only if it contains the compiler install path or either
                    // Program Files path. For example, "c:\program files (x86)\...\include" is
                    // kept and "d:\work\inc" is removed.
                    if (!curIncludeDir.Contains(VCPath)
                        && !curIncludeDir.Contains(ProgramFiles)
                        && !curIncludeDir.Contains(ProgramFiles_x86))
                    {
                        list.RemoveAt(i);
                        continue;
                    }
                }
                catch (Exception)
                {
                    // Entries whose path handling throws are dropped as well.
                    list.RemoveAt(i);
                }
            }
        }


        /// <summary>
        /// Returns "C", "C++CLR", "C++CX", "C++03" or "C++11", and reports Platform and
        /// CompilerVersion through out parameters. Platform defaults to Win32 and CompilerVersion
        /// to -1 when the compiler is not probed.
        /// </summary>
        public static string GetLanguageVersionByCompilerCommandLine(PreprocessedFileInfo PreprocessedItem, out string Platform, out int CompilerVersion)
        {
            CompilerVersion = -1;
            Platform = "Win32";
            string CppVer = "C++03";
            var preprocessorImageLoweCase = PreprocessedItem.PreprocessorImageLine.ToLower();
            var preprocessor = PreprocessedItem.preprocessor;
            
            // Cache hit: the stored string is split back into platform, language and version, for
            // example "x64#C++11#16".
            if (CompilersPlatformsAndCppVersion.ContainsKey(preprocessorImageLoweCase))
            {
                var strArr = CompilersPlatformsAndCppVersion[preprocessorImageLoweCase].Split(new[] {'#'});
                Platform = strArr[0];
                Int32.TryParse(strArr[2], out CompilerVersion);
                CppVer = strArr[1];
            }
            else
            {
                if (preprocessor == CLMonitoringPreprocessor.GCC || preprocessor == CLMonitoringPreprocessor.CLANG)
                {
                    // gcc and clang print their target for -dumpmachine. Only x64 and arm are
                    // recognized, and anything else keeps Win32.
                    var res = Common.RunProcessWithArgs(PreprocessedItem.PreprocessorImageLine, "-dumpmachine",
                        PreprocessedItem.Environment);
                    if (res.ToLower().Contains("x64"))
                        Platform = "x64";
                    else if (res.ToLower().Contains("arm"))
                        Platform = "ARM";
                    CppVer = "C++11";
                }
                else if (preprocessor == CLMonitoringPreprocessor.BCC32)
                {
                    CppVer = "C++03";
                }
                else if (preprocessor == CLMonitoringPreprocessor.CL)
                {
                    // cl run without arguments prints a banner with its version and target, which
                    // are read from the combined output.
                    var res = Common.RunProcessWithArgs(PreprocessedItem.PreprocessorImageLine, string.Empty, PreprocessedItem.Environment);
                    if (res.Contains(" x64"))
                        Platform = "x64";
                    else if (res.Contains(" ARM"))
                        Platform = "ARM";
                    else if (res.Contains(" IA64"))
                        Platform = "Itanium";

                    // The regex takes the number that follows whitespace and precedes ".digits.",
                    // so "Version 16.00.40219.01 for x64" gives 16. With no match, TryParse sets
                    // 0, which keeps the C++03 default.
                    Int32.TryParse(Regex.Match(res, @"(?<=\s)(\d+)(?=\.\d+\.)").Value, out CompilerVersion);
                    // ARM takes priority over the version; versions 14 and 15 give C++03, and 16
                    // or above give C++11.
                    if (Platform == "ARM")
                        CppVer = "C++CX";
                    else if (CompilerVersion == 14 || CompilerVersion == 15)
                        CppVer = "C++03";
                    else if (CompilerVersion >= 16)
                        CppVer = "C++11";
                }

                // Only the compiler-level result is cached. The checks below depend on each file's
                // own command line, so they run on every call.
                CompilersPlatformsAndCppVersion.Add(preprocessorImageLoweCase,
                    Platform + "#" + CppVer + "#" + CompilerVersion.ToString());
            }


            // C detection takes priority over the /clr switches, and both use this item's command
            // line, so two files built by the same compiler can get different answers.
            if (Common.ShouldCompileAsC(PreprocessedItem.PreprocessorCommandLine, PreprocessedItem.SourceFileName,
                Common.ConvertMonitoringPreprocessorToEnginePreprocessor(PreprocessedItem.preprocessor), Platform))
                return "C";
            else if ((PreprocessedItem.PreprocessorCommandLine.Contains("/clr")
                || PreprocessedItem.PreprocessorCommandLine.Contains("-clr")
                || PreprocessedItem.PreprocessorCommandLine.Contains("D \"__cplusplus_cli\"")))
                return "C++CLR";

            return CppVer;
        }

        /// <summary>
        /// Decides between C and C++ from the last language switch on the command line, since a
        /// later switch overrides an earlier one, and falls back to the source file extension.
        /// </summary>
        public static
           bool
           ShouldCompileAsC(string compilerCommandLine, string sourceFileName, PreprocessorEnum preprocessor, string CurPlatName)
        {
            // Вычисляем, компилируется ли файл как C или как C++
            int TCPosition = -1;
            int TPPosition = -1;
            // ищем последнее вхождение одного из флагов /Tc, /Tp, -Tc, -Tp
            if(preprocessor == PreprocessorEnum.VisualCPP)
            {
                // For Visual C++, the position of the last TC or Tc switch, in either slash or
                // dash form, is compared with that of the last TP or Tp switch. For example, "/TC
                // a.cpp /TP " gives the larger TP position and therefore C++.
                TCPosition = Math.Max(Math.Max(compilerCommandLine.LastIndexOf("/TC "), compilerCommandLine.LastIndexOf("/Tc ")),
                           Math.Max(compilerCommandLine.LastIndexOf("-TC "), compilerCommandLine.LastIndexOf("-Tc ")));
                TPPosition = Math.Max(Math.Max(compilerCommandLine.LastIndexOf("/TP "), compilerCommandLine.LastIndexOf("/Tp ")),
                            Math.Max(compilerCommandLine.LastIndexOf("-TP "), compilerCommandLine.LastIndexOf("-Tp ")));
            }
            else if(preprocessor == PreprocessorEnum.Clang || preprocessor == PreprocessorEnum.gcc)
            {
                // "-x c " with its trailing space cannot match inside "-x c++", so the two
                // searches never find the same switch.
                TCPosition = compilerCommandLine.LastIndexOf("-x c ");
                TPPosition = compilerCommandLine.LastIndexOf("-x c++");
            }
            else if(preprocessor == PreprocessorEnum.BorlandCpp)
            {
                if(CurPlatName.Equals("x64", StringComparison.InvariantCultureIgnoreCase) ||
                    CurPlatName.Equals("win64", StringComparison.InvariantCultureIgnoreCase))
                {
                    TCPosition = compilerCommandLine.LastIndexOf("-x c ");
                    TPPosition = compilerCommandLine.LastIndexOf("-x c++");
                }
                else
                {
                    // For 32-bit Borland only -P is searched for, and it can only select C++;
                    // without it both positions stay -1 and the extension decides.
                    TCPosition = -1;
                    TPPosition = compilerCommandLine.LastIndexOf("-P");
                }
            }

            bool bC = false;

            // Equal positions mean that neither switch was found; in that case only a ".c"
            // extension, in any letter case, selects C.
            if (TCPosition == TPPosition)
            {
                // Не нашли ни /Tc, ни /Tp - оставляем решение компилятору
                bC = Path.GetExtension(sourceFileName).Equals(".c", StringComparison.InvariantCultureIgnoreCase);
            }
            else
            {
                bC = TCPosition > TPPosition;
            }

            return bC;
        }

        /// <summary>
        /// Runs Image with arg under the given environment, waits for it to exit, and returns its
        /// standard output and standard error interleaved as lines.
        /// </summary>
        private static
        string
        RunProcessWithArgs(string Image, string arg, StringDictionary ProcEnvir)
        {
            Process proc = new Process();
            ProcessStartInfo start = new ProcessStartInfo(Image);


            start.Arguments = arg;
            start.UseShellExecute = false;
            start.CreateNoWindow = true;

            // Cleared first so the child sees only the captured variables, minus VS_UNICODE_OUTPUT
            // and any key starting with MPCL_.
            start.EnvironmentVariables.Clear();
            foreach (System.Collections.DictionaryEntry d in ProcEnvir)
            {
                if (!((string) d.Key).Equals("VS_UNICODE_OUTPUT", StringComparison.InvariantCultureIgnoreCase) && !((string) d.Key).StartsWith("MPCL_", StringComparison.InvariantCultureIgnoreCase))
                    start.EnvironmentVariables.Add((string) d.Key, (string) d.Value);
            }

            start.RedirectStandardOutput = true;
            start.RedirectStandardError = true;
            proc.StartInfo = start;

            string Output = string.Empty;

            // Output and error events arrive on separate thread-pool threads, so the appends are
            // serialized through this lock.
            Object locker = new Object();
            DataReceivedEventHandler OutputReceivedHandler = (sender, e) => { lock (locker) Output += e.Data + Environment.NewLine; };
            proc.OutputDataReceived += OutputReceivedHandler;
            proc.ErrorDataReceived += OutputReceivedHandler;

            
            proc.Start();
            proc.BeginOutputReadLine();
            proc.BeginErrorReadLine();
            // The parameterless WaitForExit also waits for the asynchronous readers to reach end
            // of stream, so Output is complete when it is returned.
            proc.WaitForExit();

            return Output;
        }

        public static
        string
        GetStack(Exception e)
        {
            return e.StackTrace;
        }

        /// <summary>
        /// Создает маску директории
        /// </summary>
        /// <param name="OriginalPath">Исходный путь</param>
        /// <returns>Возвращает маску директории</returns>
        public static
        string
        NormalizePathMask(string OriginalPath)
        {
            string RetVal = string.Empty;
            // Any exception from the Path methods, such as one caused by invalid characters,
            // yields an empty mask.
            try
            {
                // Отрасываем пустые строки
                if (string.IsNullOrEmpty(OriginalPath))
                    return string.Empty;

                // Получаем директорию цели и расширение
                string Directory = Path.GetDirectoryName(OriginalPath);
                // For "C:\src\*.cpp", Directory is "C:\src" and FileName is "*.cpp". For a bare
                // root such as "C:\", GetDirectoryName returns null and the root itself is
                // returned.
                string FileName = Path.GetFileName(OriginalPath);
                string Ext = Path.GetExtension(OriginalPath);
                // Обработка корня
                if (Directory == null && string.IsNullOrEmpty(Ext) && !string.IsNullOrEmpty(Path.GetPathRoot(OriginalPath)))
                    return Path.GetPathRoot(OriginalPath);


                // Если путь содержит имя директории то собираем конечную маску
                if (!string.IsNullOrEmpty(Directory))
                {
                    // A wildcard directory with nothing after it, such as "C:\src*\", is returned
                    // as "C:\src*". A directory that is a lone separator is kept as is, because
                    // trimming would leave nothing. Other directories lose their trailing
                    // separators and get exactly one back before the file name.
                    if ((Directory.EndsWith("*") || Directory.EndsWith("?"))
                        && string.IsNullOrEmpty(FileName))
                        RetVal = Directory;
                    else
                        if (Directory.Equals(Path.DirectorySeparatorChar.ToString()))
                            RetVal = Directory + FileName;
                        else
                            RetVal = Directory.TrimEnd(Path.DirectorySeparatorChar) + Path.DirectorySeparatorChar + FileName;
                }
                else
                    // Директория - отсутствует, очищяем пути
                    RetVal = FileName;
            }
            catch (Exception) { return string.Empty; }

            return RetVal;
        }


        public static
        string
        ExpandDotsInPathFragment(string pathFragment)
        {
            // Fast path: when no "." or ".." segment is followed by a separator, the fragment is
            // returned unchanged.
            if (!pathFragment.Contains("." + Path.DirectorySeparatorChar) && !pathFragment.Contains(".." + Path.DirectorySeparatorChar))
                return pathFragment;

            var StrBuilder = new StringBuilder(pathFragment.Length);
            for (int i = 0; i < pathFragment.Length; i++)
            {
                // Only a dot that starts a segment is treated specially; dots inside names are
                // copied.
                if (pathFragment[i] == '.' && (((i>0 && pathFragment[i-1] == Path.DirectorySeparatorChar)) || i==0))
                {
                    // A lone trailing dot segment is dropped, so "a\." gives "a\".
                    if (i == pathFragment.Length - 1)
                        continue;
                    else if (i < pathFragment.Length - 1)
                    {
                        // A ".\" segment is skipped whole, so "a\.\b" gives "a\b".
                        if (pathFragment[i + 1] == Path.DirectorySeparatorChar)
                        {
                            ++i;
                            continue;
                        }
                        else if (pathFragment[i + 1] == '.' && i < pathFragment.Length - 2 && pathFragment[i + 2] == Path.DirectorySeparatorChar)
                        {
                            // A "..\" segment removes the previous segment. In "a\b\..\c" the
                            // builder holds "a\b\", characters are deleted back to the separator
                            // before b to leave "a\", and appending c gives "a\c". With an empty
                            // builder, as in "..\x", the segment is just dropped and the result is
                            // "x".
                            i += 2;
                            if (StrBuilder.Length == 0)
                                continue;
                            var ind = StrBuilder.Length - 1;
                            do
                            {
                                StrBuilder.Remove(ind, 1);
                                --ind;
                                // Stops at index 0, so a first segment without a leading separator
                                // is erased entirely.
                                if (ind < 0)
                                    break;
                            } while (StrBuilder[ind] != Path.DirectorySeparatorChar);
                            continue;
                        }
                    }
                }
                StrBuilder.Append(pathFragment[i]);
            }
            return StrBuilder.ToString();
        }

        /// <summary>
        /// Trial mode keeps only the first 20 records in input order; otherwise all records are
        /// copied into a new list.
        /// </summary>
        private static IEnumerable<ErrorInfo> LimitErrorInfos(IEnumerable<ErrorInfo> filteredErrors, bool isTrial)
        {
            List<ErrorInfo> limited = new List<ErrorInfo>();
            if (isTrial)
            {
                int ind = 0;
                foreach (var error in filteredErrors)
                {
                    if (ind == 20)
                        break;
                    limited.Add(error);
                    ind++;
                }
            }
            else
                limited.AddRange(filteredErrors);

            return limited;
        }

        private static void WriteTableRow(TextWriter writer, ErrorInfo errorInfo)
        {
            // The code and the message are HTML-encoded before they are written as cell text.
            string safeErrorCode = HttpUtility.HtmlEncode(errorInfo.ErrorCode);
            string safeErrorMessage = HttpUtility.HtmlEncode(errorInfo.Message);
            writer.WriteLine("<tr>");
            // The file link uses forward slashes, and in trial mode the line number is replaced by
            // a resource text.
            writer.WriteLine("<td style='width: 35%;'><a href='file:///{0}'>{1}({2})</a></td>", errorInfo.FileName.Replace('\\', '/'), Path.GetFileName(errorInfo.FileName), errorInfo.TrialMode ? Resources.TrialLineNumber : errorInfo.LineNumber.ToString());
            writer.WriteLine("<td style='width: 5%;'><a href='http://www.analyzer.example/en/{0}'>{0}</a></td>", safeErrorCode);
            writer.WriteLine("<td style='width: 60%;'>{0}</td>", safeErrorMessage);
            writer.WriteLine("</tr>");
        }

        private static IDictionary<AnalyzerType, IList<ErrorInfo>> GroupByErrorInfo(IEnumerable<ErrorInfo> filteredErrors)
        {
            // The SortedDictionary orders groups by enum value. Every enum key is added first so
            // the indexer below can add errors without checking for missing keys. Empty groups are
            // removed afterwards, so only analyzer types that have errors remain.
            IDictionary<AnalyzerType, IList<ErrorInfo>> errorFiles = new SortedDictionary<AnalyzerType, IList<ErrorInfo>>();
            AnalyzerType[] keys = (AnalyzerType[])Enum.GetValues(typeof(AnalyzerType));
            foreach (var key in keys)
                errorFiles.Add(key, new List<ErrorInfo>());

            foreach (var error in filteredErrors)
                errorFiles[error.AnalyzerType].Add(error);

            foreach (var key in keys)
                if (errorFiles[key].Count == 0)
                    errorFiles.Remove(key);

            return errorFiles;
        }

        public static
        void
        OutputEmptyHtml(string fileName)
        {
            // FileMode.Create truncates an existing report, and FileShare.Read lets other readers
            // open the file while it is written.
            using (TextWriter writer = new StreamWriter(new FileStream(fileName, FileMode.Create, FileAccess.Write, FileShare.Read)))
            {
                writer.Write(Resources.EmptyHtml);
            }
        }

        /// <summary>
        /// This functions is used to get errors
        /// from String so is actually unserealize
        /// of serealization functionality presented
        /// in Errors as object function. 
        /// </summary>
        /// <param name="msg">&lt;#~&gt; Delimited string to instance errorinfo struct</param>
        /// <returns>ErrorInfo</returns>
        public static
        ErrorInfo
        GetErrorInfo(string msg, string fileName, string projectName)
        {
            // Empty input yields a default record to which no project name is added.
            if (string.IsNullOrEmpty(msg))
                return new ErrorInfo();

            string[] separator = { "<#~>" };
            // A trailing carriage return from CRLF input is removed so the last field compares and
            // parses correctly.
            msg = msg.TrimEnd('\r');
            var errorItemStrings = msg.Split(separator, StringSplitOptions.None);

            ErrorInfo item = new ErrorInfo();
            // A structured line has exactly 13 fields and begins with the error marker resource;
            // anything else is kept as a plain message.
            if (errorItemStrings.Length == 13 && errorItemStrings[0] == Resources.ErrorMessagePattern)
            {
                item.TrialMode = errorItemStrings[1] == Resources.TrialMessagePattern;
                item.LineNumber = int.Parse(errorItemStrings[2]);
                // Forward slashes become backslashes, and interning lets the many records from one
                // file share the same string instances.
                item.FileName = string.Intern(errorItemStrings[3].Replace("/", "\\"));
				item.ErrorCode = string.Intern(errorItemStrings[5]);
                item.Message = string.Intern(errorItemStrings[6]);
                item.FalseAlarmMark = errorItemStrings[7].Trim() == "true";
                item.Level = uint.Parse(errorItemStrings[8]);
                // Fields 9 to 11 hold the code around the warning and are stored only as hashes.
                item.CodePrev = ErrorInfo.GetHashCodeEVBENOR(errorItemStrings[9]);
                item.CodeCurrent = ErrorInfo.GetHashCodeEVBENOR(errorItemStrings[10]);
                item.CodeNext = ErrorInfo.GetHashCodeEVBENOR(errorItemStrings[11]);
                item.AnalyzerType = GetAnalyzerType(item.ErrorCode);
                item.LineNumberExtension = errorItemStrings[12];
            }
            else
            {
                var isLicenseError = msg.Contains(Resources.IncorrectLicense);
                item.TrialMode = false;
                item.LineNumber = 1;
                item.FileName = isLicenseError ? string.Empty : fileName;
                item.ErrorCode = string.Empty;
                item.Message = msg;
                item.FalseAlarmMark = false;
                item.Level = 0;
                item.AnalyzerType = AnalyzerType.Unknown;
            }

            // Both branches record the calling project on the item.
            item.ProjectNames.Add(projectName);
            return item;
        }

        public static
        AnalyzerType
        GetAnalyzerType(string code)
        {
            // All leading V characters are removed and the rest is parsed. For example, "V501"
            // gives 501 and General, "V4" gives Viva64, "V2005" gives CustomerSpecific, and a
            // non-numeric code leaves TryParse's 0, which is Unknown.
            string number = code.TrimStart('V');

            const int A64Start = 100;
            const int A64End = 499;

            const int GTeststart = 500;
            const int GEnd = 799;

            const int OptStart = 800;
            const int OptEnd = 999;

            const int MPStart = 1000;
            const int MPEnd = 1499;

            const int customerSpecificStart = 2001;
            const int customerSpecificEnd = 2099;

            const int otherErrStart = 4;

            int value = -1;
            Int32.TryParse(number, out value);

            if (value >= A64Start && value <= A64End)
                return AnalyzerType.Viva64;

            if (value >= GTeststart && value <= GEnd)
                return AnalyzerType.General;

            if (value >= OptStart && value <= OptEnd)
                return AnalyzerType.Optimization;

            if (value >= MPStart && value <= MPEnd)
                return AnalyzerType.VivaMP;

            if (value >= customerSpecificStart && value <= customerSpecificEnd)
                return AnalyzerType.CustomerSpecific;

            if (value == otherErrStart)
                return AnalyzerType.Viva64;

            return AnalyzerType.Unknown;
        }

        public static
        bool
        ErrorDetectionEnabled(string code, ApplicationSettings settings)
        {
            // Matches the upper-case, space-terminated form that ModifyDetactableErrors writes.
            if (settings.DisableDetectableErrors.Contains(code.ToUpper() + " "))
                return false;

            return true;
        }

        public static
        bool
        ExpandRelativePath(ref string OriginalPath, string CurrentDir)
        {
            try
            {
                // A relative path is joined to CurrentDir, and FileInfo.FullName resolves its "."
                // and ".." segments, so "..\inc" under "C:\p\src" becomes "C:\p\inc".
                string buff = OriginalPath;

                if (!Path.IsPathRooted(OriginalPath))
                    buff = CurrentDir + Path.DirectorySeparatorChar + buff;

                FileInfo Inf = new FileInfo(buff);
                OriginalPath = Inf.FullName;
            }
            catch (Exception)
            {
                // On failure, OriginalPath is left unchanged and false is returned.
                return false;
            }
            
            return true;
        }

        public static
        bool
        IsMask(string fileMask)
        {
            return fileMask.Contains("*") || fileMask.Contains("?");
        }


        public static bool RemoveRowFromTableByErrorInfo(DataTable table, ref ErrorInfo errorInfo)
        {
            // Rows.Find with three values requires the table's primary key to be line number,
            // message and file name in exactly this order; if the table has no primary key, Find
            // throws.
            object[] identyFields = new object[3]{errorInfo.LineNumber, errorInfo.Message, errorInfo.FileName};
            DataRow foundRow = table.Rows.Find(identyFields);
            if (foundRow != null)
            {
                table.Rows.Remove(foundRow);
                return true;
            }
            return false;
        }
        
    }

    /// <summary>
    /// Информация о .cpp и .i (.cpp.EVBENOR-Studio.cpp) файлах сгенерированных препроцессором
    /// </summary>
    [Serializable]
    public class PreprocessedFileInfo
    {
        /// <summary>
        /// Путь до файла, сгенерированного препроцессором
        /// </summary>
        public string PreprocessedFileName;

        /// <summary>
        /// Путь до файла, который был передан препроцессору
        /// </summary>
        public string SourceFileName;

        /// <summary>
        /// Командная строка со которой был вызван препроцессор
        /// </summary>
        public string PreprocessorCommandLine;

        /// <summary>
        /// Path of the compiler executable. RunProcessWithArgs probes it, and its lower-cased form
        /// is the cache key for platform and language level.
        /// </summary>
        public string PreprocessorImageLine;

        public Int32 OwnerPID;

        public String WorkingDir;

        /// <summary>
        /// Variables passed to the compiler when RunProcessWithArgs probes it.
        /// </summary>
        public System.Collections.Specialized.StringDictionary Environment;

        public List<String> IncludeDirs;

        public CLMonitoringPreprocessor preprocessor;

        public String UsePrecompiledHeaderKey;

        /// <summary>
        /// MemberwiseClone copies references, so the copy shares Environment and IncludeDirs with
        /// the original.
        /// </summary>
        public PreprocessedFileInfo ShallowCopy()
        {
            return (PreprocessedFileInfo)this.MemberwiseClone();
        }
    }
}
