/*
 * Shows dialogs, posts messages to the analyzer's error list, builds false-alarm comments, runs
 * custom build steps, crops icon bitmaps and reports internal errors, all as static helpers. Every
 * dialog goes through ShowModalDialog. In command-line mode it appends the text to the file named
 * by ExceptionsLogName instead of blocking, and during an incremental run it skips OK-only boxes.
 * Internal errors flow from ProcessInternalError to ExceptionMessage, which uses the same
 * command-line check and log file. Error-list messages are wrapped into one ErrorInfo and appended
 * to the DynamicErrorListControl singleton, waiting until that control exists. ExceptionsLogName
 * must be set before command-line use, since an empty name turns logging into a no-op.
 */
#define TRACE
using System;
using System.Xml;
using System.Windows.Forms;
using System.Drawing;
using System.Text.RegularExpressions;
using System.Management;
using System.Diagnostics;
using System.Collections.Generic;
using System.IO;
using System.Text;
using System.Threading;
using BelraVex.ObmeRix.CommonTypes;
using BelraVex.ObmeRix.UI;
using BelraVex.ObmeRix.UI.DynamicErrorList;
using Microsoft.VisualStudio.Shell;
using Microsoft.VisualStudio.Shell.Interop;
using System.ServiceModel.Description;
using System.Collections;

namespace BelraVex.ObmeRix
{
    /// <summary>
    /// Utility class
    /// </summary>
    public sealed class Utility
    {
        /// <summary>
        /// Filtered output logs file dialog's Filter
        /// </summary>
        public static string Filter = "XML log file (*.plog)|*.plog|Filtered XML log file (*.plog)|*.plog";

        /// <summary>
        /// Parses the embedded MSBuild XML resource afresh on every access and returns the root
        /// element's children. Before parsing, it replaces the placeholder with the full path of
        /// EVBENOR-Studio-MSBuild.dll in the add-in's module directory. Replace is case-sensitive,
        /// so only the exact placeholder spelling is substituted, and a resource that is not
        /// well-formed XML makes LoadXml throw.
        /// </summary>
        public static XmlNodeList ObmeRixNodes
        {
            get
            {
                string XmlStr = global::BelraVex.ObmeRix.Resources.ObmeRixMSBuildXML;
                string ToReplace = "%ObmeRix_AssemblyFilePath%";
                string ModuleDir = CommonTypes.EnvironmentUtils.GetModuleDirectory();
                string RepStr = XmlStr.Replace(ToReplace, ModuleDir + Path.DirectorySeparatorChar + "EVBENOR-Studio-MSBuild.dll");
                XmlDocument list = new XmlDocument();
                list.LoadXml(RepStr);
                return list.DocumentElement.ChildNodes;
            }
        }

        /// <summary>
        /// Builds a false-alarm comment from the configured template lines and hands it to the
        /// plugin for insertion at the error's location. Each non-null line is followed by a
        /// newline. When the lines are absent or contain only whitespace, nothing is inserted.
        /// </summary>
        public static void EvaluateFAComment(ErrorInfo ei)
        {
            string Comment = string.Empty;
            if (SettingsManager.Instance.Settings.FalseAlarmComment != null)
            {
                foreach (string comment in SettingsManager.Instance.Settings.FalseAlarmComment)
                    if (comment != null)
                        Comment += comment + Environment.NewLine;
            }

            if (string.IsNullOrEmpty(Comment.Trim()))
                return;
            // Environment expansion runs before the placeholder replacements. Names that are not
            // defined environment variables are left as typed, so the placeholders below survive
            // unless a variable of the same name exists.
            Comment = Environment.ExpandEnvironmentVariables(Comment);

            // Placeholders match in any letter case: for code V123 and message "x",
            // %EvbenorMessage% becomes "V123: x".
            Comment = Regex.Replace(Comment, "%pvsmessage%",
                ei.ErrorCode + ": " + ei.Message, RegexOptions.IgnoreCase);

            // The date uses the current culture's short date format and the time its long time
            // format, read from a second DateTime.Now call.
            DateTime now = DateTime.Now;
            string date = now.Date.ToShortDateString();
            string time = DateTime.Now.ToLongTimeString();

            Comment = Regex.Replace(Comment, "%date%", date, RegexOptions.IgnoreCase);
            Comment = Regex.Replace(Comment, "%time%", time, RegexOptions.IgnoreCase);

            ProcessingEngine.PluginInstance.PlaceFACommentInCode(Comment, ei);
        }

        /// <summary>
        /// True when a process whose name contains name (case-sensitive substring) is owned by the
        /// current user, judged by the owner string containing the user name in any case. The
        /// &amp;&amp; short-circuits, so a WMI owner query is made only for processes whose name
        /// matches.
        /// </summary>
        public static bool IsProcessOpen(string name)
        {
            Process[] pList = Process.GetProcesses();
            foreach (Process process in pList)
            {
                // A process that ended after GetProcesses has no name to read and is skipped.
                try
                {
                    if (process.ProcessName.Contains(name) &&
                        Utility.GetProcessOwner(process.Id).ToLower().Contains(Environment.UserName.ToLower()))
                        return true;
                }
                catch (InvalidOperationException) { }
            }
            return false;
        }

        /// <summary>
        /// Queries WMI's Win32_Process for this id. GetOwner writes its output parameters back into
        /// argList, and a return value of 0 means success, after which element 0 is returned.
        /// Returns "NO OWNER" when no process has that id or every GetOwner call fails.
        /// </summary>
        public static string GetProcessOwner(int processId)
        {
            string query = "Select * From Win32_Process Where ProcessID = " + processId;
            using (ManagementObjectSearcher searcher = new ManagementObjectSearcher(query))
            using (ManagementObjectCollection processList = searcher.Get())
            foreach (ManagementObject obj in processList)
            {
                using (obj)
                {
                    string[] argList = new string[] { string.Empty, string.Empty };
                    int returnVal = Convert.ToInt32(obj.InvokeMethod("GetOwner", argList));
                    if (returnVal == 0)
                        // return DOMAIN\user
                        return argList[0];
                }
            }
            return "NO OWNER";
        }

        /// <summary>
        /// Only the Timeout registration state counts as expired. The stored date is read as
        /// seconds since the Unix epoch and posted as a short date under the renew marker code. A
        /// date string that is not an integer makes Int64.Parse throw out of this method.
        /// </summary>
        public static bool LicenseExpired()
        {
            if (SettingsManager.Instance.LicenseInfo.RegistrationState == LicenseInfo.RegistrationStates.Timeout)
            {
                DateTime validDay = Time_T2DateTime(Int64.Parse(SettingsManager.Instance.LicenseInfo.date));
                string dt = validDay.Date.ToShortDateString();
                
                Utility.LogMessageFromExtension(
                    Resources.RenewMarker,
                    string.Format(Resources.LicenseExpired, dt),
                    string.Empty);
                    
                return true;
            }
            else
                return false;
        }
        /// <summary>
        /// Returns true as soon as one of the codes v2001 to v2013 is absent from the lowercased
        /// DisableDetectableErrors text. With every code from v2001 to v2013 listed it returns
        /// false. With v2005 missing, the loop stops at i = 2005 and returns true. Matching is by
        /// substring.
        /// </summary>
        public static bool SettingsContainVisibleCSErrors(ApplicationSettings settings)
        {
            bool containCS = false;
            string dde = settings.DisableDetectableErrors.ToLower();
            for (int i = 2001; i < 2014; i++)
            {
                if (!dde.Contains("v" + i.ToString()))
                {
                    containCS = true;
                    break;
                }
            }
            return containCS;
        }

        /// <summary>
        /// Classifies a path as a C, C++ or C# source file by its extension, compared lowercased.
        /// "Main.CPP" gives ".cpp" and true, while "Makefile" has no extension and gives false.
        /// </summary>
        public static bool StringIsSupportedFile(string line)
        {
            try
            {
                if (string.IsNullOrEmpty(line))
                    return false;

                string ext = System.IO.Path.GetExtension(line);

                if (!string.IsNullOrEmpty(ext))
                {
                    ext = ext.ToLower();

                    if (ext.Equals(".c") || ext.Equals(".cc") || ext.Equals(".cpp") || ext.Equals(".cxx") || ext.Equals(".cs"))
                        return true;
                }
                return false;
            }

            catch (ArgumentException e)
            {
                // Path.GetExtension rejects paths with invalid characters. Such a path is posted
                // to the error list, not shown in a dialog, and counts as unsupported.
                Utility.LogMessageFromExtension(
                    string.Empty,
                    e.Message + " " + line,
                    string.Empty);
                return false;
            }
            catch (Exception e)
            {
                // Any other failure goes to an error dialog, or to the log in command-line mode,
                // and the path counts as unsupported.
                Utility.ErrorMessage(e.Message, string.Empty);
                return false;
            }
        }

        ///<summary>
        ///<para>     
        /// Function determines wether a specified file is a supported C/C++ header file by extension. 
        /// Supported extensions are: .h, .hh, .hxx, .hpp
        ///</para>
        ///</summary>
        ///<param name="line">A full file name with path</param>
        public static bool StringIsCPPHeader(string line)
        {
            try
            {
                if (string.IsNullOrEmpty(line))
                    return false;

                string ext = System.IO.Path.GetExtension(line);

                if (!string.IsNullOrEmpty(ext))
                {
                    ext = ext.ToLower();

                    // Extensions are compared lowercased, so "A.HPP" counts, while any extension
                    // outside these four gives false.
                    if (ext.Equals(".h") || ext.Equals(".hh") || ext.Equals(".hpp") || ext.Equals(".hxx"))
                        return true;
                }
                return false;
            }
            catch (ArgumentException e)
            {
                Utility.LogMessageFromExtension(
                    string.Empty,
                    e.Message + " " + line,
                    string.Empty);
                return false;
            }
            catch (Exception e)
            {
                Utility.ErrorMessage(e.Message, string.Empty);
                return false;
            }
        }

        ///<summary>
        ///<para>     
        /// Executes custom build step for project item
        ///</para>
        ///</summary>
        ///<param name="args">Execution parameters</param>
        ///<param name="currentDirectory">Working directory</param>
        public static int ExecuteCustomBuildStep(string args, string currentDirectory)
        {
            // One Process object is reused for every line, so ExitCode at the end belongs to the
            // last command that ran.
            using (Process p = new Process())
            {
                p.StartInfo.FileName = "cmd.exe";

                // Splitting on each newline character separately turns "a\r\nb" into "a", "" and
                // "b", and the empty entry is run as well. An empty args string still runs one
                // cmd /c with no command.
                string[] splitedCommands = args.Split(Environment.NewLine.ToCharArray());

                foreach (string command in splitedCommands)
                {
                    p.StartInfo.Arguments = "/c " + command;
                    p.StartInfo.UseShellExecute = false;
                    p.StartInfo.CreateNoWindow = true;
                    p.StartInfo.WorkingDirectory = currentDirectory;

                    p.Start();
                    p.WaitForExit();

                    // Stops at the first command with a non-zero exit code, which is then
                    // returned; later lines are not run.
                    if (p.ExitCode != 0)
                        break;
                }

                return p.ExitCode;
            }
        }

        /// <summary>
        /// Runs delegate in a new thread
        /// </summary>
        /// <param name="threadDelegate">Delegate</param>
        /// <param name="param">Parameter</param>
        public static void RunCommandInThreadWithParam(ParameterizedThreadStart threadDelegate, object param, bool IsIncremental, ApartmentState ApState)
        {
            // The delegate receives an object[2] holding param at index 0 and the boxed
            // IsIncremental at index 1, not param itself, so the target must unpack the array.
            Thread th = new Thread(threadDelegate);
            th.Name = "EVBENOR-Studio Parameterized Thread";
            object[] PIncremental = new object[2];
            PIncremental[0] = param;
            PIncremental[1] = IsIncremental;
            // Apartment state can only be set before Start. STA is required when the thread
            // touches COM objects or Windows Forms.
            th.SetApartmentState(ApState);
            th.Start(PIncremental);
        }

        /// <summary>
        /// Runs delegate in a new thread
        /// </summary>
        /// <param name="threadDelegate">Delegate</param>
        /// <param name="ApState">Apartment state</param>
        public static void RunCommandInThread(ThreadStart threadDelegate, ApartmentState ApState)
        {
            Thread th = new Thread(threadDelegate);
            th.Name = "EVBENOR-Studio Non-parameterized Thread";
            th.SetApartmentState(ApState);
            th.Start();
        }

        /// <summary>
        /// Gets part of bitmap
        /// </summary>
        /// <param name="srcBitmap">Source bitmap</param>
        /// <param name="section">Rectangle area</param>
        /// <returns>Copied part of source bitmap</returns>
        public static Bitmap GetBitmapSection(Bitmap srcBitmap, Rectangle section)
        {
            // Copies the pixels inside section from srcBitmap into a new bitmap of the section's
            // size, placed at 0,0. The source's resolution is kept so DrawImage does not rescale
            // the copy. The caller owns the returned bitmap and must dispose it.
            Bitmap bmp = new Bitmap(section.Width, section.Height);

            bmp.SetResolution(srcBitmap.HorizontalResolution, srcBitmap.VerticalResolution);
            Graphics g = Graphics.FromImage(bmp);
            g.SmoothingMode = System.Drawing.Drawing2D.SmoothingMode.HighQuality;

            g.DrawImage(srcBitmap, 0, 0, section, GraphicsUnit.Pixel);

            g.Save();
            g.Dispose();

            return bmp;
        }

        /// <summary>
        /// Gets indexed bitmap from strip
        /// </summary>
        /// <param name="index">Index (First icon index must be 1)</param>
        /// <param name="IconWidth">Width of single icon</param>
        /// <param name="source">Strip</param>
        /// <returns>Icon from strip</returns>
        public static Bitmap GetIconFromBitmapStrip(int index, int IconWidth, Bitmap source)
        {
            // Icons run left to right with a 1-based index: index 3 with width 16 takes x from 32
            // to 47 at full strip height. Index 0 would give a negative x.
            return Utility.GetBitmapSection(source, new Rectangle(IconWidth * (index-1), 0, IconWidth, source.Height));
        }

        /// <summary>
        /// Background variants post the message without raising the tool window.
        /// </summary>
        public static void LogMessageFromExtensionInBackground(
                string ErrorCode,
                string ErrorMessage,
                string ProjectName
            )
        {
            LogMessageFromExtension(ErrorCode, ErrorMessage, ProjectName, string.Empty, 0, false);
        }

        public static void LogMessageFromExtensionInBackground(
                string ErrorCode,
                string ErrorMessage,
                string ProjectName,
                string FileName
            )
        {
            LogMessageFromExtension(ErrorCode, ErrorMessage, ProjectName, FileName, 0, false);
        }

        public static void LogMessageFromExtension(
                string ErrorCode,
                string ErrorMessage,
                string ProjectName
            )
        {
            LogMessageFromExtension(ErrorCode, ErrorMessage, ProjectName, string.Empty, 0, true);
        }

        public static void LogMessageFromExtension(
                string ErrorCode,
                string ErrorMessage,
                string ProjectName,
                string FileName
            )
        {
            LogMessageFromExtension(ErrorCode, ErrorMessage, ProjectName, FileName, 0, true);
        }

        /// <summary>
        /// Wraps the message in a single ErrorInfo of unknown analyzer type with one project name
        /// (possibly empty) and appends it to the error list. A null or empty message is dropped.
        /// </summary>
        public static void LogMessageFromExtension(
                string ErrorCode,
                string ErrorMessage,
                string ProjectName = "",
                string FileName = "",
                uint ErrorLevel = 0,
                bool BringToFront = true
            )
        {
            if (string.IsNullOrEmpty(ErrorMessage))
                return;

            List<ErrorInfo> errorInfos = new List<ErrorInfo>();
            ErrorInfo ei = new ErrorInfo();
            ei.ErrorCode = ErrorCode;
            ei.Message = ErrorMessage;
            ei.AnalyzerType = AnalyzerType.Unknown;
            ei.Level = ErrorLevel;
            ei.ProjectNames = new List<string>();
            ei.ProjectNames.Add(ProjectName);
            ei.FileName = FileName;
            errorInfos.Add(ei);

            // Bring errors list window to front
            if (BelraVex.ObmeRix.UI.DynamicErrorList.DynamicErrorListControl.Instance == null)
                ProcessingEngine.PluginInstance.BringEVBENORToolWindowToFront();

            // Raising the tool window is what creates the control. This loop then polls once a
            // second and blocks the calling thread, with no timeout, until the control exists.
            while (BelraVex.ObmeRix.UI.DynamicErrorList.DynamicErrorListControl.Instance == null)
                Thread.Sleep(1000);

            // The row count is read before appending, so the window is raised only when the append
            // actually increases the visible rows.
            int visibleRowsCount = BelraVex.ObmeRix.UI.DynamicErrorList.DynamicErrorListControl.Instance.VisibleRowsCount;
            BelraVex.ObmeRix.UI.DynamicErrorList.DynamicErrorListControl.Instance.AppendMessagesToErrorList(errorInfos);
            if (BringToFront && visibleRowsCount < BelraVex.ObmeRix.UI.DynamicErrorList.DynamicErrorListControl.Instance.VisibleRowsCount)
                ProcessingEngine.PluginInstance.BringEVBENORToolWindowToFront();
        }
        
        /// <summary>
        /// GUI Test Mode
        /// </summary>
        public static bool GUITestMode = false;
        /// <summary>
        /// Shows a notice, then sets GUITestMode.
        /// </summary>
        public static void TestGUI()
        {
            MessageBox.Show("GUI Test Mode is enabled");
            GUITestMode = true;
        }

        /// <summary>
        /// Trims leading and traling double quotas and spaces in file name
        /// </summary>
        /// <param name="fileName">File name</param>
        /// <returns>Trimmed file name</returns>
        public static string TrimFileName(string fileName)
        {
            // Strips any run of double quotes and spaces from both ends while inner spaces stay.
            // Input made of a quote, a space, a b.cpp, a space and a quote becomes "a b.cpp". A
            // null name throws.
            return fileName.Trim('"', ' ');
        }

        /// <summary>
        /// Opens documentation pdf file
        /// </summary>
        public static void ShowDocumentationPdf()
        {
            // The PDF is expected next to the add-in module and is opened through the shell, so
            // the user's associated viewer starts. A missing file or viewer is reported in an
            // information dialog together with the path.
            string pdfPath = CommonTypes.EnvironmentUtils.GetModuleDirectory() + Path.DirectorySeparatorChar + @"EVBENOR-Studio-Documentation.pdf";

            try
            {
                Process proc = new Process();
                proc.StartInfo.FileName = pdfPath;
                proc.Start();
            }
            catch (Exception e)
            {
                Utility.InformationMessage(e.Message + ": " + pdfPath);
            }
        }

        public static Version GetShortCurrentVersion()
        {
            return new Version("6.0");
        }

        /// <summary>
        /// Leading and trailing stars are trimmed first, then any * or ? with at least one
        /// character on each side rejects the mask. "*.cpp" becomes ".cpp" and passes, "foo*bar"
        /// fails, and "?abc" passes because nothing precedes the ?.
        /// </summary>
        static public bool IsMaskPatternSupported(string pattern)
        {
            pattern = pattern.Trim('*');
            Regex starPattern = new Regex(@"(.+(\*|\?).+)");
            if (starPattern.IsMatch(pattern))
                return false;
            else
                return true;
        }
        #region Message boxes

        /// <summary>
        /// The wrappers below differ only in buttons, icon and title. All route through
        /// ShowModalDialog, so in command-line mode they log the text and return OK or Yes.
        /// </summary>
        public static void WarningMessage(string msg)
        {
            ShowModalDialog(
                msg,
                MessageBoxButtons.OK,
                MessageBoxIcon.Warning, 
                string.Empty
            );
        }

        public static DialogResult WarningMessageWithCancel(string msg)
        {
            return ShowModalDialog(
                msg,
                MessageBoxButtons.OKCancel,
                MessageBoxIcon.Warning, 
                string.Empty
            );
        }

        public static void InformationMessage(string msg, IntPtr Parent)
        {
            ShowModalDialog(
                msg,
                MessageBoxButtons.OK,
                MessageBoxIcon.Information,
                string.Empty,
                Parent
            );
        }

        public static void InformationMessage(string msg)
        {
            ShowModalDialog(
                msg,
                MessageBoxButtons.OK,
                MessageBoxIcon.Information,
                string.Empty
            );
        }

        public static DialogResult InformationMessageYesNo(string msg)
        {
            return ShowModalDialog(
                msg,
                MessageBoxButtons.YesNo,
                MessageBoxIcon.Information,
                string.Empty
            );
        }

        public static DialogResult InformationMessageYesNo(string msg, IntPtr Parent)
        {
            return ShowModalDialog(
                msg,
                MessageBoxButtons.YesNo,
                MessageBoxIcon.Information,
                string.Empty,
                Parent
            );
        }

        public static void ErrorMessage(string msg, string caption)
        {
            ShowModalDialog(
                msg,
                MessageBoxButtons.OK,
                MessageBoxIcon.Error, 
                caption
            );
        }
        /// <summary>
        /// Collects the add-in, IDE and Windows versions for error reports, each entry followed by
        /// a blank line. Any failure, such as an unreadable IDE property or an unknown LocaleID,
        /// yields an empty string so the report can still be built.
        /// </summary>
        public static string GetSystemInfo()
        {
            try
            {
                string NewLine = String.Empty + Environment.NewLine + Environment.NewLine;
                string systemInfo = string.Empty;
                systemInfo += "EVBENOR-Studio Version: 6.0.15162.1" + NewLine;
                systemInfo += "Visual Studio Version: " + ObmeRix.DTE.Version + " " + ObmeRix.DTE.Edition + NewLine;

                // LocaleID is a Windows locale number; only its two-letter language code is
                // reported.
                System.Globalization.CultureInfo ci =
                    new System.Globalization.CultureInfo(ObmeRix.DTE.LocaleID);

                systemInfo += "Visual Studio LocaleID: " + ci.TwoLetterISOLanguageName + NewLine;

                OperatingSystem os = System.Environment.OSVersion;

                systemInfo += "Windows Version: " + os.VersionString + NewLine;

                return systemInfo;
            }
            catch (Exception)
            {
                return string.Empty;
            }


        }

        /// <summary>
        /// Builds a full report in three parts. First come the message, type and stack of each
        /// exception in the InnerException chain. Then come the non-empty context fields, and last
        /// the system info.
        /// </summary>
        public static void ExceptionMessage(
            Exception e,
            string solution,
            string project,
            string file,
            string platform,
            string configuration)
        {
            string NewLine = String.Empty + Environment.NewLine + Environment.NewLine;
            
            string msg = string.Empty;


            Exception tmpE = e;
            bool IsInner = false;

            // The do-while always covers the outer exception, and every later pass is labelled as
            // inner, so a chain of three gives one plain and two labelled sections.
            do
            {
                if (IsInner == true)
                    msg += "Inner Exception: " + Environment.NewLine + NewLine;

                String sStack = BelraVex.ObmeRix.Common.GetStack(tmpE); 

                msg += "Exception message: " + Environment.NewLine + tmpE.Message + NewLine;
                msg += "Exception type: " + Environment.NewLine + tmpE.GetType().ToString() + NewLine;
                msg += "Stack: " + sStack + NewLine;
                tmpE = tmpE.InnerException;
                IsInner = true;
            } while (tmpE != null);

            if (string.IsNullOrEmpty(solution) == false)
                msg += "Solution: " + solution + NewLine;

            if (string.IsNullOrEmpty(project) == false)
                msg += "Project: " + project + NewLine;

            if (string.IsNullOrEmpty(file) == false)
                msg += "File: " + file + NewLine;

            if (string.IsNullOrEmpty(platform) == false)
                msg += "Platform: " + platform + NewLine;

            if (string.IsNullOrEmpty(configuration) == false)
                msg += "Configuration: " + configuration + NewLine;
            
            msg += Utility.GetSystemInfo();

            // In command-line mode the report is only appended to the exceptions log. That does
            // nothing when ExceptionsLogName is empty or its folder is missing.
            if (ProcessingEngine.Instance.RunFromCommandLine)
            {
                Utility.AppendTextFileWithExceptions(ExceptionsLogName, msg);
                return;
            }
            
            // UIHelper class couldn't be used because of non-modal window.
            // Any calls to MessageBox show (from inside UIHelper or not)
            // block this window because it is focused.
            UI.MessageBoxEx messageBoxEx = 
                new UI.MessageBoxEx(Resources.InternalError, msg);
            messageBoxEx.ShowDialog();
        }

        /// <summary>
        /// Displays message boxes with "Yes/No" buttons set and with "?" icon
        /// </summary>
        /// <param name="msg">Message</param>
        /// <returns></returns>
        public static DialogResult QuestionMessage(string msg)
        {
            return ShowModalDialog(
                msg,
                MessageBoxButtons.YesNo,
                MessageBoxIcon.Question,
                CommonTypes.EnvironmentUtils.GetAppName()
            );
        }

        /// <summary>
        /// Like QuestionMessage but with a Cancel button; in command-line mode it still answers
        /// Yes.
        /// </summary>
        public static DialogResult QuestionMessage2(string msg)
        {
            return ShowModalDialog(
                msg,
                MessageBoxButtons.YesNoCancel,
                MessageBoxIcon.Question,
                CommonTypes.EnvironmentUtils.GetAppName()
            );
        }

        public static DialogResult QuestionMessageWithTitle(string msg, string title)
        {
            return ShowModalDialog(
                msg,
                MessageBoxButtons.YesNoCancel,
                MessageBoxIcon.Question,
                title
            );
        }

        private static DialogResult ShowModalDialog(string msg, MessageBoxButtons buttons, MessageBoxIcon icon, 
            string Title)
        {
            return ShowModalDialog(
                msg,
                buttons,
                icon,
                Title,
                IntPtr.Zero);
        }

        /// <summary>
        /// An empty Title falls back to the application name.
        /// </summary>
        private static DialogResult ShowModalDialog(string msg, MessageBoxButtons buttons, MessageBoxIcon icon,
            string Title, IntPtr Parent)
        {
            // More friendly assembly name instead of default "EVBENOR-Studio (Release|Debug)"
            string AppName = CommonTypes.EnvironmentUtils.GetAppName();

            if (string.IsNullOrEmpty(Title) == false)
                AppName = Title;

            // Avoid blocking of command line interface if application is in command line mode
            if (ProcessingEngine.Instance.RunFromCommandLine &&
               (!msg.StartsWith( Resources.LicenseExpired)))
            {
                // Messages starting with the license-expired resource text are exempt and still
                // reach a dialog. All others are appended to the log and answered with Yes for
                // YesNo and YesNoCancel, and with OK for every other button set, including
                // OKCancel.
                Utility.AppendTextFileWithExceptions(ExceptionsLogName, msg);
                if (buttons == MessageBoxButtons.YesNo || buttons == MessageBoxButtons.YesNoCancel)
                    return DialogResult.Yes;
                else
                    return DialogResult.OK;
            }
            //Avoid blocking of Dialogs if incremental analysis is being run.

            if (ProcessingStarted.IsRunning && ProcessingStarted.IsRunningAndIncremental && buttons == MessageBoxButtons.OK)
            {
                // During an incremental analysis, OK-only boxes are skipped so the run is not
                // interrupted, while boxes that ask a question still appear.
                return DialogResult.OK;
            }
            // With no explicit owner, the plugin's parent window is used and the IDE shell's
            // modeless windows are disabled while the box is open. EnableModeless returns 0 on
            // success, and only then is the box owned and modeless mode restored afterwards.
            // Otherwise an unowned box is shown.
            if (Parent == IntPtr.Zero)
            {
                IWin32Window parentWnd = ProcessingEngine.PluginInstance.GetParent();
                DialogResult ReturnResult = new DialogResult();

                if (parentWnd != null && ObmeRix.UIShell != null && ObmeRix.UIShell.EnableModeless(0) == 0)
                {
                    ReturnResult = MessageBox.Show(parentWnd, msg, AppName, buttons, icon);
                    ObmeRix.UIShell.EnableModeless(1);
                    return ReturnResult;
                }
                else
                    return MessageBox.Show(msg, AppName, buttons, icon);
            }
            else
            {
                // A non-zero handle is wrapped so it can act as the box's owner window.
                NativeWindowWrapper window = new NativeWindowWrapper(Parent);
                return MessageBox.Show(window, msg, AppName, buttons, icon);
            }
        }

        #endregion

        /// <summary>
        /// Multiplying by 10000000 turns seconds into 100-nanosecond ticks. The added constant
        /// moves the origin from the Unix epoch to the FILETIME origin, so time_t 0 becomes the
        /// Unix epoch, which FromFileTime converts to local time. Values landing before the
        /// FILETIME origin make FromFileTime throw.
        /// </summary>
        public static DateTime Time_T2DateTime(long time_t)
        {
            // FT = 116444736000000000 + 10000000 * time_t_value 
            return DateTime.FromFileTime(10000000L * time_t + 116444736000000000L);
        }

        /// <summary>
        /// Path of the text log used in command-line mode. It is empty by default, which turns
        /// logging into a no-op.
        /// </summary>
        public static string ExceptionsLogName = string.Empty;

        /// <summary>
        /// Appends msg as UTF-16 text, adding a trailing newline when it lacks one. FileShare.Write
        /// lets other writers keep the file open for writing at the same time. An empty name or
        /// missing directory returns silently, and any write failure sends the text to standard
        /// error instead.
        /// </summary>
        public static void AppendTextFileWithExceptions(string fileName, string msg)
        {
            if (string.IsNullOrEmpty(fileName))
                return;

            if (!Directory.Exists(new System.IO.FileInfo(fileName).DirectoryName))
                return;

            try
            {
                StreamWriter sw =
                    new StreamWriter(
                        new System.IO.FileStream(fileName, System.IO.FileMode.Append, System.IO.FileAccess.Write, System.IO.FileShare.Write),
                        System.Text.Encoding.Unicode
                    );

                if (!msg.EndsWith(Environment.NewLine))
                    msg = msg + System.Environment.NewLine;
                sw.Write(msg);
                sw.Close();
            }
            catch (Exception)
            {
                Console.Error.Write(msg);
            }
        }

        public static void ProcessInternalError(Exception e)
        {
            ProcessInternalError(e, string.Empty);
        }

        /// <summary>
        /// Routes an unexpected exception. Nothing happens when the engine does not exist or the
        /// IDE is shutting down. The COM busy error and InvalidConfigurationException get a short
        /// notice, and everything else gets the full report from ExceptionMessage.
        /// </summary>
        public static void ProcessInternalError(Exception e, string solutionName)
        {
            if (ProcessingEngine.Instance == null)
                return;

            if (ProcessingEngine.PluginInstance != null && ProcessingEngine.PluginInstance.IDEWantsShutDown())
                return;

            if (e is System.Runtime.InteropServices.COMException &&
                    ((System.Runtime.InteropServices.COMException)e).ErrorCode == -2147418111 // VS is busy
                )
            {
                Utility.InformationMessage(Resources.VSCOMIsBusy); // Info
                return;
            }

            if (e is InvalidConfigurationException)
            {
                Utility.InformationMessage(Resources.CannotGetConfig);
                return;
            }
            // The flag is raised before the report opens and is not cleared here.
            Utility.ProcessInternalErrorFlag = true;
            Utility.ExceptionMessage(e, solutionName, string.Empty, string.Empty, string.Empty, string.Empty);
        }

        public static bool ProcessInternalErrorFlag = false;

        /// <summary>
        /// Runs method on the control's UI thread. From another thread, Invoke marshals the call
        /// and waits for it to finish; on the UI thread, DynamicInvoke runs it directly. args must
        /// match the delegate's parameters in number and type.
        /// </summary>
        public static void CommonUIInvoke(Control userControl, Delegate method, params object[] args)
        {
            if (userControl.InvokeRequired == true)
                userControl.Invoke(method, args);
            else
                method.DynamicInvoke(args);
        }
    }
}
