/*
 * Static helpers shared across the extension cover dialogs, posts to the dynamic error list,
 * exception reports, file-type and mask checks, process owner lookups, thread start-up and bitmap
 * slicing. Every message and question helper goes through ShowModalDialog. In command-line runs
 * that method writes the text to the file named by ExceptionsLogName instead of showing a box
 * (license-expiry text excepted) and returns a fixed affirmative answer. ProcessInternalError
 * turns known exceptions into short information messages; all others go to a full report built by
 * ExceptionMessage, with GetSystemInfo appended. LogMessageFromExtension wraps text in an
 * ErrorInfo and hands it to the error list control, creating its window first when needed.
 */
using System;
using System.Collections.Generic;
using System.Diagnostics;
using System.Drawing;
using System.Globalization;
using System.IO;
using System.Management;
using System.Runtime.InteropServices;
using System.Runtime.Serialization;
using System.Text;
using System.Text.RegularExpressions;
using System.Threading;
using System.Windows.Forms;
using System.Xml;
using BelraVex.ObmeRix.CommonTypes;
using BelraVex.ObmeRix.Properties;
using Common = BelraVex.ObmeRix.CommonTypes.CommonUtils;


namespace BelraVex.ObmeRix
{
    public sealed class Utility
    {
        //string constants
        public static string Filter = "XML log file (*.plog)|*.plog|Filtered XML log file (*.plog)|*.plog";
        /// <summary>
        /// Path of the text log used in command-line runs; while it is empty,
        /// AppendTextFileWithExceptions writes nothing.
        /// </summary>
        public static string ExceptionsLogName = string.Empty;
        public static bool GUITestMode = false;
        /// <summary>
        /// Set by ProcessInternalError when an exception falls through to the full report.
        /// </summary>
        public static bool ProcessInternalErrorFlag = false;

        /// <summary>
        /// Builds a fresh XmlDocument on every read. The placeholder in the embedded MSBuild XML is
        /// replaced with the full path of the MSBuild DLL beside this module, and the child nodes
        /// of the root element are returned. Each read gives nodes of a new document, so changes
        /// made to them are not shared.
        /// </summary>
        public static XmlNodeList ObmeRixNodes
        {
            get
            {
                string ObmeRixMSBuildXML = Resources.ObmeRixMSBuildXML.Replace("%ObmeRix_AssemblyFilePath%",
                    EnvironmentUtils.GetModuleDirectory() + Path.DirectorySeparatorChar + "EVBENOR-Studio-MSBuild.dll");

                XmlDocument doc = new XmlDocument();
                doc.LoadXml(ObmeRixMSBuildXML);

                return doc.DocumentElement.ChildNodes;
            }
        }

        /// <summary>
        /// Joins the configured comment lines, each followed by a newline, skipping null entries,
        /// and asks the plugin to place the result for the given error. Nothing is placed when the
        /// joined text is empty or whitespace.
        /// </summary>
        public static void EvaluateFAComment(ErrorInfo ei)
        {
            string str = string.Empty;
            //If there are specified comments them get to output as they are, one after another
            if (SettingsManager.Instance.Settings.FalseAlarmComment != null)
            {
                foreach (string commentStr in SettingsManager.Instance.Settings.FalseAlarmComment)
                {
                    if (commentStr == null)
                        continue;
                    str += commentStr + Environment.NewLine;
                }
            }
            if (string.IsNullOrEmpty(str.Trim()))
                return;

            // Environment variables are expanded before the placeholders are replaced. Unknown
            // %names% are left as they are, so the placeholders survive expansion, and percent
            // signs in the inserted error text are never expanded. Example: '// %PVSMESSAGE%'
            // becomes '// ' followed by the error code, a colon and the message, since matching
            // ignores case.
            str = Environment.ExpandEnvironmentVariables(str);
            str = Regex.Replace(str, @"%pvsmessage%", ei.ErrorCode + ": " + ei.Message, RegexOptions.IgnoreCase);
            str = Regex.Replace(str, @"%date%", DateTime.Now.Date.ToShortDateString(), RegexOptions.IgnoreCase);
            str = Regex.Replace(str, @"%time%", DateTime.Now.ToLongTimeString(), RegexOptions.IgnoreCase);

            ProcessingEngine.PluginInstance.PlaceFACommentInCode(str, ei);
        }

        //////////////////////////////////////////////////////////////////////// 

        public static bool IsProcessOpen(string name)
        {
            // A process counts only if its name contains the given text and its WMI owner name
            // contains the current user name, compared in lowercase.
            foreach (Process process in Process.GetProcesses())
            {
                if (process.ProcessName.Contains(name))
                {
                    // try to avoid process hiding - use systems processes
                    if (GetProcessOwner(process.Id).ToLower().Contains(Environment.UserName.ToLower()))
                        return true;
                }
            }

            return false;
        }

        /// <summary>
        /// Win32_Process.GetOwner fills the two-element array with the user and domain names and
        /// returns 0 on success. The user name is returned, or 'NO OWNER' when no object matches or
        /// every call fails.
        /// </summary>
        public static string GetProcessOwner(int processId)
        {
            string WMIquery = "Select * From Win32_Process Where ProcessID = " + processId;
            using (ManagementObjectSearcher query = new ManagementObjectSearcher(WMIquery))
            using (ManagementObjectCollection queryCollection = query.Get())
            {
                foreach (ManagementObject mo in queryCollection)
                {
                    using (mo)
                    {
                        string[] argList = new string[] { String.Empty, String.Empty };
                        int returnVal = Convert.ToInt32(mo.InvokeMethod("GetOwner", argList));
                        if (returnVal == 0)
                            return argList[0];
                    }
                }
            }
            return "NO OWNER";
        }

        /// <summary>
        /// Only the Timeout registration state counts as expired. The stored date is parsed as
        /// seconds since the Unix epoch, converted to a local short date and posted to the error
        /// list under the renew marker code before true is returned. A non-numeric date makes
        /// long.Parse throw to the caller.
        /// </summary>
        public static bool LicenseExpired()
        {
            bool result = false;

            if (SettingsManager.Instance.LicenseInfo.RegistrationState ==
                LicenseInfo.RegistrationStates.Timeout)
            {
                long time_t = long.Parse(SettingsManager.Instance.LicenseInfo.date);

                DateTime dt = Time_T2DateTime(time_t);
                string date = dt.Date.ToShortDateString();

                LogMessageFromExtension(Resources.RenewMarker,
                    string.Format(Resources.LicenseExpired,
                                  date), string.Empty);

                result = true;
            }

            return result;
        }

        /// <summary>
        /// Returns true as soon as one of the codes v2001 to v2013 is missing from the lowercased
        /// disabled list; the loop bound 2014 is exclusive. Example: a list naming all thirteen
        /// gives false, one lacking v2005 gives true.
        /// </summary>
        public static bool SettingsContainVisibleCSErrors(ApplicationSettings settings)
        {
            bool result = false;
            string ds = settings.DisableDetectableErrors.ToLower();
            for (int i = 2001; i < 2014; i++)
                if (!ds.Contains("v" + i.ToString()))
                {
                    result = true;
                    break;
                }
            return result;
        }

        /// <summary>
        /// Accepts text whose lowercased extension is one of the C, C++ or C# source extensions;
        /// headers are left to StringIsCPPHeader. An ArgumentException from Path.GetExtension is
        /// posted with the text to the error list, any other failure is shown as a dialog, and both
        /// return false.
        /// </summary>
        public static bool StringIsSupportedFile(string line)
        {
            try
            {
                if (string.IsNullOrEmpty(line))
                    return false;

                string ext = Path.GetExtension(line);
                if (!string.IsNullOrEmpty(ext))
                {
                    ext = ext.ToLower();
                    if (ext.Equals(".c") || ext.Equals(".cc") || ext.Equals(".cpp") ||
                        ext.Equals(".cxx") || ext.Equals(".cs") )
                        return true;
                }
                return false;
            }
            catch (ArgumentException e)
            {
                LogMessageFromExtension(string.Empty, e.Message + " " + line, string.Empty);
                return false;
            }
            catch (Exception e)
            {
                ErrorMessage(e.Message, string.Empty);
                return false;
            }
        }

        /// <summary>
        /// Same steps as StringIsSupportedFile but for the four header extensions; 'A.HPP' passes
        /// because the extension is lowercased first.
        /// </summary>
        public static bool StringIsCPPHeader(string line)
        {
            try
            {
                if (string.IsNullOrEmpty(line))
                    return false;

                string ext = Path.GetExtension(line);
                if (!string.IsNullOrEmpty(ext))
                {
                    ext = ext.ToLower();
                    if (ext.Equals(".h") || ext.Equals(".hh") || ext.Equals(".hpp") || ext.Equals(".hxx"))
                        return true;
                }
                return false;
            }
            catch (ArgumentException e)
            {
                LogMessageFromExtension(string.Empty, e.Message + " " + line, string.Empty);
                return false;
            }
            catch (Exception e)
            {
                ErrorMessage(e.Message, string.Empty);
                return false;
            }
        }

        /// <summary>
        /// Runs each line of args as its own hidden 'cmd.exe /c' command in currentDirectory, in
        /// order, waiting for each to exit. The first nonzero exit code is returned at once and the
        /// remaining lines are skipped; 0 means no line failed. The same Process object is
        /// restarted for every line.
        /// </summary>
        public static int ExecuteCustomBuildStep(string args, string currentDirectory)
        {
            using (Process p = new Process())
            {
                p.StartInfo.FileName = "cmd.exe";
                foreach (string s in args.Split(Environment.NewLine.ToCharArray()))
                {
                    p.StartInfo.Arguments = "/c " + s;
                    p.StartInfo.UseShellExecute = false;
                    p.StartInfo.CreateNoWindow = true;
                    p.StartInfo.WorkingDirectory = currentDirectory;
                    p.Start();
                    p.WaitForExit();
                    if (p.ExitCode != 0)
                        return p.ExitCode;
                }
            }

            return 0;
        }

        /// <summary>
        /// The delegate receives a two-element object array holding param and then IsIncremental,
        /// so it must unpack them by index. The apartment state is set before Start because it
        /// cannot be changed once the thread runs.
        /// </summary>
        public static void RunCommandInThreadWithParam(
            ParameterizedThreadStart threadDelegate,
            object param,
            bool IsIncremental,
            ApartmentState ApState)
        {
            Thread thread = new Thread(threadDelegate);
            thread.Name = "EVBENOR-Studio Parameterized Thread";

            object[] parameter = new object[2];
            parameter[0] = param;
            parameter[1] = IsIncremental;

            // Start the thread
            thread.SetApartmentState(ApState);
            thread.Start(parameter);
        }

        public static void RunCommandInThread(ThreadStart threadDelegate, ApartmentState ApState)
        {
            Thread thread = new Thread(threadDelegate);
            thread.Name = "EVBENOR-Studio Non-parameterized Thread";
            // Start the thread
            thread.SetApartmentState(ApState);
            thread.Start();
        }

        /// <summary>
        /// Copies the given rectangle of the source into a new bitmap of the rectangle's size at
        /// the source's resolution; the returned bitmap belongs to the caller.
        /// </summary>
        public static Bitmap GetBitmapSection(Bitmap srcBitmap, Rectangle section)
        {
            // Create the new bitmap and associated graphics object
            Bitmap bmp = new Bitmap(section.Width, section.Height);
            // recover resolution of original image
            bmp.SetResolution(srcBitmap.HorizontalResolution, srcBitmap.VerticalResolution);
            Graphics g = Graphics.FromImage(bmp);
            g.SmoothingMode = System.Drawing.Drawing2D.SmoothingMode.HighQuality;

            // Draw the specified section of the source bitmap to the new one
            g.DrawImage(srcBitmap, 0, 0, section, GraphicsUnit.Pixel);

            // Save the graphics state
            g.Save();
            // Clean up
            g.Dispose();
            // Return the bitmap
            return bmp;
        }

        /// <summary>
        /// Cuts icon number index, counting from 1, out of a horizontal strip of equal-width icons
        /// at full strip height. Example: index 3 with IconWidth 16 takes the 16-pixel-wide column
        /// starting at x 32.
        /// </summary>
        public static Bitmap GetIconFromBitmapStrip(int index, int IconWidth, Bitmap source)
        {
            return GetBitmapSection(source, new Rectangle
                                    (IconWidth * (index - 1),
                                     0, IconWidth, source.Height));
        }

        /// <summary>
        /// The background overloads post without bringing the tool window forward; the other short
        /// overloads pass true.
        /// </summary>
        public static void LogMessageFromExtensionInBackground(string ErrorCode, string ErrorMessage,
            string ProjectName)
        {
            LogMessageFromExtension(ErrorCode, ErrorMessage, ProjectName, string.Empty, 0, false);
        }

        public static void LogMessageFromExtensionInBackground(string ErrorCode, string ErrorMessage,
            string ProjectName, string FileName)
        {
            LogMessageFromExtension(ErrorCode, ErrorMessage, ProjectName, FileName, 0, false);
        }

        public static void LogMessageFromExtension(string ErrorCode,
            string ErrorMessage, string ProjectName)
        {
            LogMessageFromExtension(ErrorCode, ErrorMessage, ProjectName, string.Empty, 0, true);
        }

        public static void LogMessageFromExtension(string ErrorCode, string ErrorMessage,
            string ProjectName, string FileName)
        {
            LogMessageFromExtension(ErrorCode, ErrorMessage, ProjectName, FileName, 0, true);
        }

        /// <summary>
        /// Wraps the message in one ErrorInfo of unknown analyzer type with a single project name
        /// and appends it to the dynamic error list. A null or empty message posts nothing.
        /// </summary>
        public static void LogMessageFromExtension(string ErrorCode, string ErrorMessage,
            string ProjectName = "", string FileName = "", uint ErrorLevel = 0, bool BringToFront = true)
        {
            if (string.IsNullOrEmpty(ErrorMessage))
                return;

            List<ErrorInfo> messages = new List<ErrorInfo>();
            ErrorInfo ei1 = new ErrorInfo();
            ei1.ErrorCode = ErrorCode;
            ei1.Message = ErrorMessage;
            ei1.AnalyzerType = AnalyzerType.Unknown;
            ei1.Level = ErrorLevel;
            ei1.ProjectNames = new List<string>();
            ei1.ProjectNames.Add(ProjectName);
            ei1.FileName = FileName;

            messages.Add(ei1);

            // If the list control does not exist yet, opening the tool window is requested. The
            // calling thread then sleeps in one-second steps until the instance appears, so this
            // call blocks until the window exists.
            if (UI.DynamicErrorList.DynamicErrorListControl.Instance == null)
            {
                // The window is not created yet - ask to open it
                ProcessingEngine.PluginInstance.BringEVBENORToolWindowToFront();
            }
            while (UI.DynamicErrorList.DynamicErrorListControl.Instance == null)
            {
                // Wait while the window will be open
                Thread.Sleep(1000);
            }

            // Row counts before and after the append are compared, so the window is brought
            // forward only when the message actually added visible rows.
            int OldVisibleRowsCount = UI.DynamicErrorList.DynamicErrorListControl.Instance.VisibleRowsCount;
            UI.DynamicErrorList.DynamicErrorListControl.Instance.AppendMessagesToErrorList(messages);

            if (BringToFront && OldVisibleRowsCount <
                UI.DynamicErrorList.DynamicErrorListControl.Instance.VisibleRowsCount)
            {
                ProcessingEngine.PluginInstance.BringEVBENORToolWindowToFront();
            }
        }

        /// <summary>
        /// Enables ability of the unit tests for Dynamic Error List inwindow by adding a little buttons.
        /// </summary>
        public static void TestGUI()
        {
            MessageBox.Show("GUI Test Mode is enabled");
            GUITestMode = true;
        }

        /// <summary>
        /// Removes " and ' ' symbols from a file name
        /// </summary>
        /// <param name="fileName">fileName to trim</param>
        /// <returns>trimmed fileName</returns>
        public static string TrimFileName(string fileName)
        {
            // Only leading and trailing quotes and spaces are removed. Example: " a b.cpp " with
            // its quotes becomes a b.cpp, and the inner space stays.
            string e = fileName.Trim(new[] { '\"', ' ' });
            return e;
        }

        /// <summary>
        /// Show documentation in PDF form
        /// </summary>
        public static void ShowDocumentationPdf()
        {
            // The PDF beside the module is opened by file path through Process.Start. Any failure
            // is shown as an information message that includes the path.
            string path = EnvironmentUtils.GetModuleDirectory() + Path.DirectorySeparatorChar
                + "EVBENOR-Studio-Documentation.pdf";

            try
            {
                Process p = new Process();
                p.StartInfo.FileName = path;
                p.Start();
            }
            catch (Exception e)
            {
                InformationMessage(e.Message + ": " + path);
            }
        }

        /// <summary>
        /// Returns short version of current Version info, e.g. "4.7"
        /// </summary>
        /// <returns> return version </returns>
        public static Version GetShortCurrentVersion()
        {
            Version vers = new Version("6.0");
            return vers;
        }

        /// <summary>
        /// Checks the input mask pattern. The symbols '*' and '?' can be
        /// used only in the beginning or at the end of the pattern string.
        /// </summary>
        public static bool IsMaskPatternSupported(string pattern)
        {
            // Leading and trailing asterisks are trimmed first; then any '*' or '?' with at least
            // one character on both sides rejects the pattern. Examples: '*abc*' and '?abc' pass,
            // 'a*c' and 'ab?c' fail.
            pattern = pattern.Trim(new[] { '*' });

            Regex regexp = new Regex(@"(.+(\*|\?).+)");
            if (regexp.IsMatch(pattern))
            {
                //there is unsupported symbols
                return false;
            }

            //everything is fine
            return true;
        }

        /// <summary>
        /// The helpers below differ only in buttons, icon, caption and owner; each goes through
        /// ShowModalDialog.
        /// </summary>
        public static void WarningMessage(string msg)
        {
            ShowModalDialog(msg, MessageBoxButtons.OK, MessageBoxIcon.Exclamation, string.Empty);
        }

        public static DialogResult WarningMessageWithCancel(string msg)
        {
            return ShowModalDialog(msg, MessageBoxButtons.OKCancel, MessageBoxIcon.Exclamation, string.Empty);
        }

        public static void InformationMessage(string msg, IntPtr Parent)
        {
            ShowModalDialog(msg, MessageBoxButtons.OK, MessageBoxIcon.Asterisk, string.Empty, Parent);
        }


        public static void InformationMessage(string msg)
        {
            ShowModalDialog(msg, MessageBoxButtons.OK, MessageBoxIcon.Asterisk, string.Empty);
        }

        public static DialogResult InformationMessageYesNo(string msg)
        {
            return ShowModalDialog(msg, MessageBoxButtons.YesNo, MessageBoxIcon.Asterisk, string.Empty);
        }

        public static DialogResult InformationMessageYesNo(string msg, IntPtr Parent)
        {
            return ShowModalDialog(msg, MessageBoxButtons.YesNo, MessageBoxIcon.Asterisk, string.Empty, Parent);
        }

        public static void ErrorMessage(string msg, string caption)
        {
            ShowModalDialog(msg, MessageBoxButtons.OK, MessageBoxIcon.Error, caption);
        }

        /// <summary>
        /// Builds a block of tool, Visual Studio and Windows details separated by blank lines. Any
        /// exception while reading them discards what was gathered and returns an empty string.
        /// </summary>
        public static string GetSystemInfo()
        {
            string delimeter = string.Empty + Environment.NewLine + Environment.NewLine;
            string errString;

            try
            {
                errString = string.Empty;
                errString += "EVBENOR-Studio Version: 6.0.15162.1" + delimeter;
                errString += "Visual Studio Version: " + ObmeRix.DTE.Version + " " + ObmeRix.DTE.Edition + delimeter;

                CultureInfo ciVS = new CultureInfo(ObmeRix.DTE.LocaleID);
                errString += "Visual Studio LocaleID: " + ciVS.TwoLetterISOLanguageName + delimeter;
                OperatingSystem VS = Environment.OSVersion;

                errString += "Windows Version: " + VS.VersionString + delimeter;

            }
            catch (Exception)
            {
                errString = string.Empty;
            }

            return errString;
        }

        /// <summary>
        /// Walks the exception and each inner exception, outermost first, writing message, type and
        /// stack for each and marking every block after the first as an inner exception. Non-empty
        /// context values and GetSystemInfo follow. In command-line runs the report is appended to
        /// the exceptions log; otherwise it is shown in a modal MessageBoxEx.
        /// </summary>
        public static void ExceptionMessage(Exception e, string solution, string project, string file, string platform, string configuration)
        {
            string delimeter = string.Empty + Environment.NewLine + Environment.NewLine;
            string exceptioMessageString = string.Empty;

            Exception ex = e;
            bool innerException = false;
            string stack;
            while (true)
            {
                if (innerException)
                {
                    exceptioMessageString += "Inner Exception: " + Environment.NewLine + delimeter;
                }
                stack = Common.GetStack(ex);
                exceptioMessageString += "Exception message: " + Environment.NewLine
                       + ex.Message + delimeter;
                exceptioMessageString += "Exception type: " + Environment.NewLine
                       + ex.GetType().ToString() + delimeter;
                exceptioMessageString += "Stack: " + stack + delimeter;
                ex = ex.InnerException;
                if (ex == null)
                {
                    break;
                }
                innerException = true;
            }

            if (!string.IsNullOrEmpty(solution))
            {
                exceptioMessageString += "Solution: " + solution + delimeter;
            }
            if (!string.IsNullOrEmpty(project))
            {
                exceptioMessageString += "Project: " + project + delimeter;
            }
            if (!string.IsNullOrEmpty(file))
            {
                exceptioMessageString += "File: " + file + delimeter;
            }
            if (!string.IsNullOrEmpty(platform))
            {
                exceptioMessageString += "Platform: " + platform + delimeter;
            }
            if (!string.IsNullOrEmpty(configuration))
            {
                exceptioMessageString += "Configuration: " + configuration + delimeter;
            }
            exceptioMessageString += GetSystemInfo();

            if (ProcessingEngine.Instance.RunFromCommandLine)
            { //suppress the exception
                AppendTextFileWithExceptions(ExceptionsLogName, exceptioMessageString);
            }
            else
            {
                UI.MessageBoxEx dlg = new UI.MessageBoxEx(
                    Resources.InternalError,
                    exceptioMessageString);
                dlg.ShowDialog();
            }
        }

        /// <summary>
        /// These use the application name as the caption unless a title is given.
        /// </summary>
        public static DialogResult QuestionMessage(string msg)
        {
            return ShowModalDialog(msg, MessageBoxButtons.YesNo, MessageBoxIcon.Question, EnvironmentUtils.GetAppName());
        }

        public static DialogResult QuestionMessage2(string msg)
        {
            return ShowModalDialog(msg, MessageBoxButtons.YesNoCancel, MessageBoxIcon.Question, EnvironmentUtils.GetAppName());
        }

        public static DialogResult QuestionMessageWithTitle(string msg, string title)
        {
            return ShowModalDialog(msg, MessageBoxButtons.YesNoCancel, MessageBoxIcon.Question, title);
        }

        /// <summary>
        /// Shows MessageBox as the modal Dialog
        /// </summary>
        /// <param name="msg"></param>
        /// <param name="buttons"></param>
        /// <param name="icon"></param>
        /// <param name="Title"></param>
        /// <returns>Returns the DialogResult of the internal call to the MEssageBox.Show</returns>
        static DialogResult ShowModalDialog(string msg, MessageBoxButtons buttons, MessageBoxIcon icon, string Title)
        {
            return ShowModalDialog(msg, buttons, icon, Title, IntPtr.Zero);
        }

        /// <summary>
        /// Command-line runs log the message, except license-expiry text, and return Yes for yes/no
        /// buttons or OK otherwise. OK-only boxes during an incremental run are dropped and return
        /// OK. Otherwise the box is owned by the IDE window, or by the given native handle when
        /// Parent is nonzero. An empty Title falls back to the application name.
        /// </summary>
        static DialogResult ShowModalDialog(string msg, MessageBoxButtons buttons, MessageBoxIcon icon, string Title, IntPtr Parent)
        {
            string Caption = EnvironmentUtils.GetAppName();
            if (!string.IsNullOrEmpty(Title))
            {
                Caption = Title;
            }
            if (ProcessingEngine.Instance.RunFromCommandLine && !msg.StartsWith(Resources.LicenseExpired))
            {
                AppendTextFileWithExceptions(ExceptionsLogName, msg);
                if (buttons == MessageBoxButtons.YesNo || buttons == MessageBoxButtons.YesNoCancel)
                {
                    return DialogResult.Yes;
                }
                else if (buttons == MessageBoxButtons.OKCancel)
                {
                    return DialogResult.OK;
                }
                else
                {
                    return DialogResult.OK;
                }
            }
            else if (ProcessingStarted.IsRunning && ProcessingStarted.IsRunningAndIncremental && buttons == MessageBoxButtons.OK)
            {
                return DialogResult.OK; //background checker must avoid showing messagebox in case of M$ bugs
            }
            else if (Parent == IntPtr.Zero)
            {
                IWin32Window owner = ProcessingEngine.PluginInstance.GetParent();

                // BUGFIX: Prevent VSIP MessageBox CallStack infinite recursive calls with UIShell.EnableModeless()
                DialogResult dlgResult = DialogResult.No;
                // The owned box is shown only after EnableModeless(0) succeeds, and
                // EnableModeless(1) restores the shell after the box closes. With no owner, no
                // shell or a failed call, an unowned box is shown instead.
                if (owner == null || ObmeRix.UIShell == null || ObmeRix.UIShell.EnableModeless(0) != Microsoft.VisualStudio.VSConstants.S_OK)
                {
                    return MessageBox.Show(msg, Caption, buttons, icon);
                }

                dlgResult = MessageBox.Show(owner, msg, Caption, buttons, icon);
                ObmeRix.UIShell.EnableModeless(1);

                return dlgResult;
            }
            else
            {
                return MessageBox.Show(new NativeWindowWrapper(Parent), msg, Caption, buttons,icon);
            }
        }

        /// <summary>
        /// Converts time_t to .NET DateTime
        /// </summary>
        /// <param name="time_t">time to convert</param>
        /// <returns>DateTime</returns>
        public static DateTime Time_T2DateTime(long time_t)
        {
            // time_t counts seconds since the Unix epoch, and FILETIME counts 100-nanosecond
            // intervals from an earlier epoch. Seconds are therefore scaled by 10,000,000 and the
            // epoch offset added; FromFileTime then gives local time. Example: time_t 1 gives
            // 116444736010000000.
            long lTime = (time_t * 10000000L) + 116444736000000000L;

            return DateTime.FromFileTime(lTime);
        }

        ///<summary>
        ///Writes text to the end of the error logfile
        ///</summary>
        ///<param name="fileName">ErrorLogFile
        ///</param>
        ///<param name="msg">Text message to write
        ///</param>
        public static void AppendTextFileWithExceptions(string fileName, string msg)
        {
            // Nothing is written when no file name is set or its directory is missing. The text is
            // appended as UTF-16 with a trailing newline ensured, and closing the writer also
            // closes the stream. If opening or writing fails, the message goes to standard error
            // instead.
            if (string.IsNullOrEmpty(fileName))
                return;
            if (!Directory.Exists(new FileInfo(fileName).DirectoryName))
                return;
            try
            {
                FileStream fs = new FileStream(fileName, FileMode.Append, FileAccess.Write, FileShare.Write);
                // Create a Writer and Reader using the stream.
                TextWriter Out = new StreamWriter(fs, Encoding.Unicode);
                if (!msg.EndsWith(Environment.NewLine))
                    msg += Environment.NewLine;
                Out.Write(msg);
                Out.Close();
            }
            catch (Exception)
            {
                Console.Error.Write(msg);
            }
        }

        ///<summary>
        ///Handles comcom timeout exceptions, product exceptions & common exceptions
        ///</summary>
        ///<param name="e">Exception recieved
        ///</param>
        public static void ProcessInternalError(Exception e)
        {
            ProcessInternalError(e, string.Empty);
        }

        /// <summary>
        /// Does nothing without a processing engine or while the IDE is shutting down. A rejected
        /// COM call and an invalid configuration each get a short information message. Every other
        /// exception sets ProcessInternalErrorFlag and produces the full report with the solution
        /// name as context.
        /// </summary>
        public static void ProcessInternalError(Exception e, string solutionName)
        {
            if (ProcessingEngine.Instance == null)
                return;
            // Fix: If IDE wants to shutdown - do nothing but exit
            if (ProcessingEngine.PluginInstance != null && ProcessingEngine.PluginInstance.IDEWantsShutDown())
            {
                return;
            }
            COMException coex = e as COMException;
            InvalidConfigurationException inex = e as InvalidConfigurationException;
            // RPC_E_CALL_REJECTED
            if (coex != null && coex.ErrorCode == unchecked((int)0x80010001))
            {
                InformationMessage(Resources.VSCOMIsBusy);
            }
            else if (inex != null)
            {
                InformationMessage(Resources.CannotGetConfig);
            }
            else
            {
                ProcessInternalErrorFlag = true;
                ExceptionMessage(e, solutionName, string.Empty, string.Empty, string.Empty, string.Empty);
            }
        }

        /// <summary>
        /// Invokes CrossThread Safe UI calls
        /// </summary>
        /// <param name="userControl">Instance of the user control</param>
        /// <param name="method">Control method to run</param>
        /// <param name="args">Args of the method to run</param>
        public static void CommonUIInvoke(System.Windows.Forms.Control userControl, Delegate method,
          params object[] args)
        {
            // From another thread, the call is marshalled to the control's UI thread and this
            // thread blocks until it finishes. On the UI thread, the delegate runs directly
            // through DynamicInvoke.
            if (userControl.InvokeRequired)
            {
                userControl.Invoke(method, args);
            }
            else
            {
                method.DynamicInvoke(args);
            }
        }
    }

    /// <summary>
    /// Represents an exception caused by invalid configuration.
    /// </summary>
    [Serializable]
    public class InvalidConfigurationException : Exception
    {
        /// <summary>
        /// GetObjectData stores this under the 'projectName' key and the serialization constructor
        /// reads it back, so the two keys must stay equal.
        /// </summary>
        private string _projectName;
        public InvalidConfigurationException(string projectName)
        {
            _projectName = projectName;
        }
        public InvalidConfigurationException(SerializationInfo info, StreamingContext context)
          : base(info, context)
        {
            _projectName = info.GetString("projectName");
        }

        [System.Security.Permissions.SecurityPermission(
          System.Security.Permissions.SecurityAction.Demand, SerializationFormatter = true)]
        public override void GetObjectData(SerializationInfo info,
          StreamingContext context)
        {
            base.GetObjectData(info, context);

            info.AddValue("projectName", _projectName);
        }

        /// <summary>
        /// Falls back to 'current' when no project name was given.
        /// </summary>
        public string GetProjectName()
        {
            if (string.IsNullOrEmpty(_projectName))
            {
                return "current";
            }
            return _projectName;
        }
    }
}
