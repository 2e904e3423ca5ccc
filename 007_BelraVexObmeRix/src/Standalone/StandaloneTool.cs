/*
 * Hosts the plugin interface inside the standalone viewer. A single static instance registers
 * itself with ProcessingEngine and forwards callbacks to the main form in ParentMDIForm, which the
 * methods read directly, so it must be set before they are used. File and URL tabs are tracked in
 * openedTabs under prefixed keys, and the keys are kept current by the rename and URL-change
 * handlers and by closeTab. Calls that touch the form from another thread are marshalled with
 * Invoke. The marking methods open the file, confirm the line by its hashes, rewrite the current
 * selection and may save; many IDE-specific members return fixed or empty values.
 */
using System;
using System.IO;
using System.Linq;
using System.Collections.Generic;
using System.Windows.Forms;
using WeifenLuo.WinFormsUI.Docking;
using BelraVex.ObmeRix.CommonTypes;
using BelraVex.ObmeRix.UI;
using BelraVex.ObmeRix.UI.DynamicErrorList;
using Microsoft.Win32;
using ScintillaNET;

namespace BelraVex.ObmeRix.Standalone
{
    using Application = System.Windows.Forms.Application;

    /// <summary>
    /// Host-side implementation of IObmeRixPlugin for the standalone viewer; one shared instance
    /// routes plugin callbacks to the main form.
    /// </summary>
    public class StandaloneTool : IObmeRixPlugin
    {
        /// <summary>
        /// Only OpenFileInIDEAndNavigateTo and OpenURLInIDEWindow check this for null; the other
        /// members dereference it straight away.
        /// </summary>
        static public FormMain ParentMDIForm { get; set; }

        public Dictionary<string, DockContent> OpenedTabs
        {
            get { return openedTabs; }
        }
        /// <summary>
        /// Created eagerly with the type; the constructor is private, so this is the only instance
        /// and every forwarding call through it reaches the same object.
        /// </summary>
        public static StandaloneTool instance = new StandaloneTool();

        /// <summary>
        /// Keys are a tab mark plus the file path or URL text, for example "File:" followed by the
        /// path; values are the open tab for that key.
        /// </summary>
        private Dictionary<string, DockContent> openedTabs = new Dictionary<string, DockContent>();
        /// <summary>
        /// The separate marks keep a file path and a URL with the same text from colliding in
        /// openedTabs.
        /// </summary>
        private string fileTabMark = "File:";
        private string urlTabMark = "URL:";

        /// <summary>
        /// Registration with ProcessingEngine happens here, so touching instance is enough to
        /// connect the engine to this host; the search, comment and options windows are built once
        /// and reused by the Open and Close methods.
        /// </summary>
        private StandaloneTool()
        {
            ProcessingEngine.PluginInstance = this;
            ProcessingEngine.DependenciesFound = DependencyManagement.DependencyManager.Instance.AddDependencyList;
            
            optionsDialog = new OptionsDialog();

            searchForm = new ContainerForm();
            searchForm.MainControl = new EVBENORSearchWindow();
            searchForm.Width = 360;
            searchForm.Height = 420;
            searchForm.Text = "Search";
            searchForm.AutoScaleMode = AutoScaleMode.Dpi;

            commentForm = new ContainerForm();
            commentForm.MainControl = new ReportWindow();
            commentForm.Text = "Write a comment";
            commentForm.Width = 450;
            commentForm.AutoScaleMode = AutoScaleMode.Dpi;
        }
        ContainerForm searchForm = null;
        ContainerForm commentForm = null;
        OptionsDialog optionsDialog = null;

        #region implemented abstract members of IObmeRixPlugin

        public CLMonitoringUIClient MonitoringClient = new CLMonitoringUIClient();

        /// <summary>
        /// Stays empty until SetSuppressFilePath is called; GetSuppressFilePath returns it whatever
        /// project name is asked for.
        /// </summary>
        private string _suppressFilePath = string.Empty;		

		/// <summary>
		/// Invoke blocks until the lambda has stored the handle on the form's thread, so hwnd is
		/// filled in before the wrapper is built.
		/// </summary>
		public IWin32Window GetParent()
		{
			IntPtr hwnd = IntPtr.Zero;

			if (ParentMDIForm.InvokeRequired)
			{
				ParentMDIForm.Invoke(new Action(() => {hwnd = ParentMDIForm.Handle;} ));
			}
			else
			{
				hwnd = ParentMDIForm.Handle;
			}
			
			return new NativeWindowWrapper(hwnd);
		}
        
        public string GetIDEIdentity()
        {
            return "Standalone";
        }

        public void RefreshIDEAboutBoxRegistrationInfo()
        {
        	
        }

        public void HideEVBENORSearchWindow()
        {
            return;
        }

        public void SetSuppressFilePath(string suppressFilePath)
        {
            _suppressFilePath = suppressFilePath;
        }

        public string GetCppLanguageStyle(PreprocessorEnum preprocessor, string CComLine, string CurPlatName)
        {
			return null;
        }

		public void UpdateEVBENORWindowPaneTitleAndIconForNewMessages()
		{
		}

		public void NativeIDEStatusBar_SetText(string text)
		{
			// Off the UI thread the method re-invokes itself on the form's thread and returns, so
			// the control updates below always run there.
			if (ParentMDIForm.InvokeRequired)
			{
				ParentMDIForm.Invoke(new Action<string>(NativeIDEStatusBar_SetText), new object[] { text });
				return;
			}

			// A marquee bar shows activity with no known end; the left filler is shown only when
			// the zoom item is hidden.
			ParentMDIForm.StripProgressBar.Style = ProgressBarStyle.Marquee;
			ParentMDIForm.StripProgressBar.Value = 0;
			ParentMDIForm.StripProgressBar.Visible = true;
			ParentMDIForm.StripStatusLabel.Text = text;
			ParentMDIForm.StripStatusLabel.Visible = true;
			if (!ParentMDIForm.statusZoom.Visible)
				ParentMDIForm.StripProgressLeftFiller.Visible = true;
		}

		public void NativeIDEStatusBar_MakeProgress(bool Progress, string Text, int completed, int total)
		{
			if (ParentMDIForm.InvokeRequired)
			{
				ParentMDIForm.Invoke(new Action<bool, string, int, int>(NativeIDEStatusBar_MakeProgress), new object[] { Progress, Text, completed, total });
				return;
			}

			ParentMDIForm.StripProgressBar.Visible = true;
			ParentMDIForm.StripProgressBar.Style = ProgressBarStyle.Continuous;
			// Maximum is set before Value so that completed may be as large as total; completed
			// has to lie in 0..total or the bar rejects it. Example: completed 4 of total 10 fills
			// the bar to 40%.
			ParentMDIForm.StripProgressBar.Maximum = total;
			ParentMDIForm.StripProgressBar.Value = completed;
			ParentMDIForm.StripStatusLabel.Visible = true;
			ParentMDIForm.StripStatusLabel.Text = Text;
		}

		public void NativeIDEStatusBar_Clear()
		{
			if (ParentMDIForm.InvokeRequired)
			{
				ParentMDIForm.Invoke(new Action(NativeIDEStatusBar_Clear));
				return;
			}

			// Hides the bar, label and filler that the two status methods above show.
			ParentMDIForm.StripProgressBar.Visible = false;
			ParentMDIForm.StripStatusLabel.Visible = false;
			ParentMDIForm.StripProgressLeftFiller.Visible = false;
		}

        public void DisableIncrementalAnalysisMenuItem()
        {
        }

        public string GetColorThemeGUID()
        {
        	return null;
        }

        /// <summary>
        /// The Standalone has no IDE theme, so its palette is the system colours of the desktop.
        /// </summary>
        public System.Collections.Hashtable GetControlColors(out bool result)
        {
            var colors = new System.Collections.Hashtable();
            // The tests run top to bottom and the first match wins: GridLink gets HotTrack
            // although it starts with "Grid", and a name that starts with "Grid" but contains
            // "Text" gets ControlText, because the text test comes before the window test.
            foreach (EVBENORColorIndexes index in Enum.GetValues(typeof(EVBENORColorIndexes)))
            {
                string name = index.ToString();
                System.Drawing.Color color =
                    index == EVBENORColorIndexes.GridLink ? System.Drawing.SystemColors.HotTrack :
                    index == EVBENORColorIndexes.ToolStripPressedButtonBackground || name.StartsWith("MenuMouseOver") ? System.Drawing.SystemColors.Highlight :
                    name.Contains("Text") || name.EndsWith("Glyph") || name.EndsWith("Highlight") ? System.Drawing.SystemColors.ControlText :
                    name.StartsWith("Grid") || name.StartsWith("SearchField") || name.StartsWith("Property") ? System.Drawing.SystemColors.Window :
                    System.Drawing.SystemColors.Control;
                colors[index] = color;
            }
            // Always reports success, since every enum value gets a colour.
            result = true;
            return colors;
        }

        public string GetCurrentEditorSelection()
        {
            // Returns an empty string when the active tab is not an editor page.
            var page = ParentMDIForm.ActiveDocument as EditorPage;
            return page != null ? page.Editor.Selection.Text : string.Empty;
        }

		public bool IDEWantsShutDown()
		{
			return false;
		}

		public string PlaceTODOMArkInCode(ErrorInfo ei)
		{
			// Forwards to the shared instance, which is this same object.
			return StandaloneTool.instance.AddTODOtaskMark(ei);
		}

		public bool PlaceFAMarkInCode(ErrorInfo ei, ProcessLineCommand com)
		{
			return StandaloneTool.instance.PlaceFalseAlarmMarkInCode(ei, com);
		}

        public bool IsProjectGroupOpen()
        {
			return true;
		}

		public void OpenProjectInIDE(string Path)
		{
		}

		public string GetIDEVersion()
		{
			// Prefers the IDE version recorded in the loaded log and falls back to a resource
			// string when the log has none.
			if(!string.IsNullOrEmpty(DynamicErrorListControl.Instance.Plog.IDEVersion))
				return DynamicErrorListControl.Instance.Plog.IDEVersion;
			return Resources.LogVersionIndependent;
		}

		public void BringEVBENORToolWindowToFront()
		{
			NativeMethods.SetForegroundWindow(ParentMDIForm.GetWindowHandle());
		}
		
		public string GetKeyBindingsForCommand(ObmeRixGLobalCommands Command)
		{
			// Only the next and previous navigation commands have shortcuts here; any other
			// command yields an empty string.
			switch(Command)
			{
				case ObmeRixGLobalCommands.AnalyzerOutputNavigateToNext:
					return ParentMDIForm.toolStripMenuItemNavigateNext.ShortcutKeyDisplayString;
				case ObmeRixGLobalCommands.AnalyzerOutputNavigateToPrevious:
					return ParentMDIForm.toolStripMenuItemNavigatePrevious.ShortcutKeyDisplayString;
				default:
					return string.Empty;
			}
		}
		
		public string GetProjectGroupDirectory()
		{
			return string.Empty;
		}
		
		public string GetProjectFullPathByName(string projectName)
		{
			return string.Empty;
		}
		
		public IEnumerable<ProjectPathListItem> GetProjectsList()
		{
			// The list holds at most one item, the suppress file path, and is empty until that
			// path is set.
			List<ProjectPathListItem> result = new List<ProjectPathListItem>();
			
			if(!string.IsNullOrEmpty(_suppressFilePath))
				result.Add(new ProjectPathListItem(_suppressFilePath));
			
			return result;
		}

		/// <summary>The checked folder while its run's statistics are written (FormMain.AnalyzeFilesInFolder), else empty.</summary>
		public string ProjectGroupFilename = string.Empty;

		public string GetProjectGroupFilename()
		{
			return ProjectGroupFilename;
		}

        public void OpenEVBENORSearchWindow()
        {
            // The one search window is focused if it is already shown; otherwise it is shown as a
            // window owned by the main form.
            if (searchForm.Visible)
            {
                searchForm.Focus();
            }
            else
            {
                searchForm.Show(ParentMDIForm);
            }
        }

        public void OpenEVBENOROptionsWindow()
        {
            optionsDialog.ShowDialog();
        }

        private void GoToInEditor(Editor editor, int line, int column)
        {
            editor.UnfoldAtLine(line);
            editor.GoTo.Position(editor.FindColumn(line, column));

            int locationToMoveTo = editor.Lines.Current.Number - ((editor.Lines.FirstVisibleIndex + editor.Lines.VisibleCount / 2));
            editor.Scrolling.ScrollBy(0, locationToMoveTo);
        }

        public bool OpenFileInIDEAndNavigateTo(string path, int line, int column)
        {
            return OpenFileInIDEAndNavigateTo(path, line, column, true);
        }

        /// <summary>
        /// line is zero-based here, as the marking methods below pass LineNumber - 1.
        /// </summary>
        public bool OpenFileInIDEAndNavigateTo(string path, int line, int column, bool addToNavigationHistory = true)
        {
            if (ParentMDIForm == null)
            {
                return false;
            }

            try
            {
                // A file that already has a tab is reused: the editor navigates, then the tab is
                // activated and focused.
                if (openedTabs.ContainsKey(fileTabMark + path))
                {
                    EditorPage page = openedTabs[fileTabMark + path] as EditorPage;
                    Editor editor = page.Editor;
                    GoToInEditor(editor, line, column);
                    
                    page.Activate();
                    editor.Focus();

                    return true;
                }

                // The handler is attached after Filename is set, so only later renames re-key the
                // tab; navigation happens before the tab is added to the form.
                EditorPage tab = new EditorPage();
                tab.Filename = path;
                tab.FilenameChanged += page_FilenameChanged;
                GoToInEditor(tab.Editor, line, column);

                ParentMDIForm.addTab(tab);
                tab.Activate();
                tab.Editor.Focus();

                // The key is recorded only after addTab succeeds, so a failure while creating the
                // tab leaves openedTabs unchanged.
                openedTabs.Add(fileTabMark + path, tab);

                if (ParentMDIForm.InvokeRequired)
                {
                    ParentMDIForm.Invoke(new Action<string>(ParentMDIForm.RecentFilesMenu.AddFile), new object[] { tab.Filename });
                }
                else
                {                    
                    ParentMDIForm.RecentFilesMenu.AddFile(tab.Filename);
                }
            }
            catch (ArgumentException e)
            {
                
				// Argument errors are shown as information, I/O errors return false silently, and
				// any other error is shown in an error box.
				Utility.InformationMessage(e.Message, ParentMDIForm.GetWindowHandle());
                return false;
            }
            catch (IOException)
            {
                return false;
            }
            catch (Exception e)
            {
                Utility.ErrorMessage(e.Message, "Error!");
                return false;
            }
            finally 
            {
                // The finally block runs on every path, including the reuse return and the failure
                // returns. An entry is pushed only when path or line differs from the current one,
                // so navigating twice to the same file and line adds one entry; pushing also drops
                // any forward history.
                if (addToNavigationHistory)
                {
                    Tuple<string, int> lastPosition = ParentMDIForm.NavigationHistory.GetCurrent();
                    if (lastPosition == null || path != lastPosition.Item1 || line != lastPosition.Item2)
                    {
                        ParentMDIForm.NavigationHistory.PushNew(new Tuple<string, int>(path, line));
                    }
                }
            }
            return true;
        }

        private void page_FilenameChanged(object sender, ValueChangedEventArgs<string> e)
        {
            DockContent page;
            // If the old name was not registered nothing changes; Add throws if another tab
            // already holds the new name.
            if (openedTabs.TryGetValue(fileTabMark + e.OldValue, out page))
            {
                openedTabs.Remove(fileTabMark + e.OldValue);
                openedTabs.Add(fileTabMark + e.NewValue, page);
            }
        }

        public void OpenURLInIDEWindow(string url)
        {
            if (ParentMDIForm == null)
            {
                return;
            }
            
            // The key uses the URL text exactly as passed, so the same page written differently
            // opens a second tab.
            if (openedTabs.ContainsKey(urlTabMark + url))
            {
                BrowserPage page = openedTabs[urlTabMark + url] as BrowserPage;
                page.Activate();
                return;
            }

            BrowserPage tab = new BrowserPage();
            tab.UserChangedUrl += page_UserChangedUrl;
            // new Uri throws on text that is not a valid URI, before the tab is added or
            // registered.
            tab.URL = new Uri(url);
            ParentMDIForm.addTab(tab);

            openedTabs.Add(urlTabMark + url, tab);

            tab.Activate();
        }

        private void page_UserChangedUrl(object sender, ValueChangedEventArgs<Uri> e)
        {
            DockContent page;
            // After this the tab is no longer tracked, so opening the original URL again creates a
            // new tab.
            if (openedTabs.TryGetValue(urlTabMark + e.OldValue, out page))
            {
                openedTabs.Remove(urlTabMark + e.OldValue);
            }
            // The tab may be registered under the URL's original text, which OldValue does not give back.
            closeTab((DockContent)sender);
        }

        public void closeTab(DockContent page)
        {
            // The keys are copied to an array first because a Dictionary cannot be modified while
            // it is being enumerated; every key that maps to this tab object is removed.
            var removeKeys = openedTabs.Where(pair => pair.Value == page).Select(pair => pair.Key).ToArray();
            foreach (var k in removeKeys)
            {
                openedTabs.Remove(k);
            }
        }


        public void OpenDontCheckFilesPage()
        {
            // Selects the page first, so the modal options dialog opens on it.
            StandaloneTool.instance.optionsDialog.ShowDontCheckFilesPage();
            StandaloneTool.instance.OpenEVBENOROptionsWindow();
        }

        public bool SearchForLine(uint TargetLineHash_Cur, uint TargetLineHash_Prev, uint TargetLineHash_Next)
        {
            try
            {
                // If the active tab is not an editor page, document is null and the dereference
                // throws; the catch turns that, and any other error, into false.
                var document = ParentMDIForm.ActiveDocument as EditorPage;
                return DynamicErrorListControl.Instance.FindLineInOpenDocument(TargetLineHash_Cur, TargetLineHash_Prev, TargetLineHash_Next, document.Editor);
            }
            catch (System.Exception)
            {
            }

            return false;
        }

        #endregion

        public string DteWindowCaption 
        { 
        	get; 
        	set;
        }

        public string GetSuppressFilePath(string projectName)
        {
            return _suppressFilePath;
        }

        public int GetCurrentLineNumber(object IDESpecificDocument)
        {
            Scintilla doc;
            if (IDESpecificDocument is Scintilla)
            {
                doc = IDESpecificDocument as Scintilla;
            }
            else
            {
                return -1;
            }

            // Returns the caret's line; any object that is not a Scintilla control yields -1.
            return doc.Caret.LineNumber;
        }

        public string GetCurrentLineText(object IDESpecificDocument)
        {
            Scintilla doc;
            if (IDESpecificDocument is Scintilla)
            {
                doc = IDESpecificDocument as Scintilla;
            }
            else
            {
                return null;
            }
            // Trailing whitespace, including the line ending, is trimmed; null means the object is
            // not a Scintilla control.
            return doc.Lines.Current.Text.TrimEnd();
        }

        public int GetDocBorderLineNumber(object IDESpecificDocument, bool TheEnd)
        {
            Scintilla doc;
            if (IDESpecificDocument is Scintilla)
            {
                doc = IDESpecificDocument as Scintilla;
            }
            else
            {
                return -1;
            }

            // Line numbers are zero-based: the last line is Count - 1 and the first is 0.
            if (TheEnd)
                return doc.Lines.Count - 1;
            else
                return 0;
        }

        public void MoveSelectionToLineInIDEDocument(object IDESpecificDocument, int line)
        {
            Editor doc;
            if (IDESpecificDocument is Scintilla)
            {
                doc = IDESpecificDocument as Editor;
            }
            else
            {
                return;
            }
            // Unfolds first so the selected line is not hidden inside a fold.
            doc.UnfoldAtLine(line);
            doc.Lines[line].Select();
        }

        public void EnableCommands(bool Enable)
        {
            // Invoke runs the call on the form's thread and waits for it, whichever thread calls
            // this.
            if (Enable)
                ParentMDIForm.Invoke(new Action(() => { ParentMDIForm.Unlock(); }));
            else
                ParentMDIForm.Invoke(new Action(() => { ParentMDIForm.Lock(); }));
        }

        public string AddTODOtaskMark(ErrorInfo ei)
        {
            // Without an error code there is nothing to mark, so the result is null.
            if (string.IsNullOrEmpty(ei.ErrorCode))
            {
                return null;
            }

            if (!OpenFileInIDEAndNavigateTo(ei.FileName, ei.LineNumber - 1, 1))
            {
                return null;
            }

            // The line is confirmed by the hashes of itself and its neighbours, not by the line
            // number alone.
            if (DynamicErrorListControl.Instance.SearchForLine(ei.CodeCurrent, ei.CodePrev, ei.CodeNext))
            {
                EditorPage page = getCurrentEditorPage();
                if (page == null)
                {
                    return null;
                }

                Scintilla doc = page.Editor;

                string td = " http://www.docs.example/en/{0} ";
                string href = String.Format(td, ei.ErrorCode);

                string currentLine = GetCurrentLineText(doc);
                string TODO = currentLine + " //TODO: " + ei.ErrorCode + href + ei.Message;

                doc.Selection.Text = TODO;
                doc.Modified = true;

                page.Save();
                
                return TODO;
            }
            else
            {
                Utility.InformationMessage(string.Format(Resources.UnableToLocateMessage, ei.LineNumber));
            }

            // null signals failure at any step; on success the inserted text is returned.
            return null;
        }

        public bool PlaceFalseAlarmMarkInCode(ErrorInfo ei, ProcessLineCommand cmd)
        {
            if (string.IsNullOrEmpty(ei.ErrorCode))
            {
                return false;
            }

            if (!OpenFileInIDEAndNavigateTo(ei.FileName, ei.LineNumber - 1, 1))
            {
                return false;
            }
            
            if (DynamicErrorListControl.Instance.SearchForLine(ei.CodeCurrent, ei.CodePrev, ei.CodeNext))
            {
                EditorPage page = getCurrentEditorPage();
                if (page == null)
                {
                    return false;
                }

                Scintilla doc = page.Editor;
                
                string currentLine = GetCurrentLineText(doc);

                // ProcessLineForFalseAlarmMark builds the replacement line from the trimmed line,
                // the error and the command.
                string TODO = DynamicErrorListControl.Instance.ProcessLineForFalseAlarmMark(currentLine, ei, cmd);

                doc.Selection.Text = TODO;
                doc.Modified = true;

                try
                {
                    if (SettingsManager.Instance.Settings.SaveAfterEachMarkAsFalseAlarm)
                    {
                        // Saving happens here only when removing a mark or when no false-alarm
                        // comment is configured; otherwise this method does not save, and
                        // PlaceFACommentInCode saves under the same setting.
                        if (cmd == ProcessLineCommand.Remove || isCommentEmpty(SettingsManager.Instance.Settings.FalseAlarmComment))
                        {
                            page.Save();
                        }
                    }
                }
                catch (Exception ex)
                {
                    Utility.ErrorMessage(ex.Message, EnvironmentUtils.GetAppName());
                    // The line has already been changed in the editor when a failed save returns
                    // false.
                    return false;
                }

                // Only an inserted mark has its comment evaluated; a removal skips this.
                if (cmd == ProcessLineCommand.Insert)
                {
                    Utility.EvaluateFAComment(ei);
                }

                return true;
            }
            else
            {
                Utility.InformationMessage(String.Format(Resources.UnableToLocateMessage, ei.LineNumber));
            }
            return false;
        }

		private bool isCommentEmpty(string[] comment)
		{
			// Returns true when the array has no lines or only blank or whitespace lines.
			foreach(string line in comment)
				if(!string.IsNullOrWhiteSpace(line))
					return false;
			return true;
		}

		

        public void PlaceFACommentInCode(string CommentToPlace, ErrorInfo ei)
        {
            EditorPage page = getCurrentEditorPage();
            if (page == null)
            {
                return;
            }

            Scintilla doc = page.Editor;

            string currentLine = GetCurrentLineText(doc);

            // Collects the leading spaces and tabs of the current line so the comment lines get
            // the same indent. Example: a line starting with a tab and two spaces gives an indent
            // of a tab and two spaces.
            string indent = string.Empty;
            int i = 0;
            bool exit = false;
            while (!exit)
            {
                char c = currentLine[i];
                if (c.Equals('\r') || c.Equals('\n'))
                {
                    exit = false;
                }
                else if (c.Equals(' ') || c.Equals('\t'))
                {
                    indent += c;
                }
                else
                {
                    exit = true;
                }
                if (i == currentLine.Length - 1)
                    break;
                i++;
            }

            var text = CommentToPlace.Trim().Split('\n');
            if (text != null)
            {
                // The current line is cleared, each trimmed comment line is written with the
                // indent, and the original line text is written back after them.
                doc.Lines.Current.Select();
                doc.Selection.Text = "";
                doc.Modified = true;

                foreach (string comment_part in text)
                {
                    doc.InsertText(indent + comment_part.Trim() + Environment.NewLine);
                    doc.GoTo.Position(doc.Lines.Current.StartPosition);
                }

                doc.InsertText(currentLine);
            }
            else
            {
                doc.GoTo.Position(doc.Lines.Current.StartPosition);
                doc.InsertText(indent + CommentToPlace.Trim() + Environment.NewLine);
                doc.GoTo.Position(doc.Lines.Current.StartPosition);
            }

            // Saves under the same setting that PlaceFalseAlarmMarkInCode checks before saving.
            if (SettingsManager.Instance.Settings.SaveAfterEachMarkAsFalseAlarm)
            {
                page.Save();
            }
        }

        private EditorPage getCurrentEditorPage()
        {
            EditorPage page;
            // Returns null when the active tab is not an editor page.
            if (ParentMDIForm.ActiveDocument is EditorPage)
            {
                page = ParentMDIForm.ActiveDocument as EditorPage;
            }
            else
            {
                return null;
            }
            return page;
        }

        public void ShowModalDialogForIDE(Form frm)
        {
            // From another thread, BeginInvoke only queues the dialog and returns at once; on the
            // UI thread ShowDialog blocks until the dialog closes.
            if (ParentMDIForm.InvokeRequired)
            {
                ParentMDIForm.BeginInvoke(new Action(() =>
                    {
                        frm.ShowDialog(ParentMDIForm);
                    }));
            }
            else
            {
                frm.ShowDialog(ParentMDIForm);
            }
        }


        #region IObmeRixPlugin Members


       

        public void OpenCommentWindow()
        {
            // Same reuse as the search window: focus it if shown, otherwise show it owned by the
            // main form.
            if (commentForm.Visible)
            {
                commentForm.Focus();
            }
            else
            {
                
                commentForm.Show(ParentMDIForm);
            }
        }

        #endregion

        #region IObmeRixPlugin Members

        public void CloseReportWindow()
        {
            // Hides rather than closes, so the same form can be shown again.
            commentForm.Hide();
        }

        #endregion

        #region IObmeRixPlugin Members

        public string GetTrialExtensionReturnIconExePath()
        {
            // Returns the running executable's own path.
            return Application.ExecutablePath;
        }

        #endregion

        #region IObmeRixPlugin Members


        public void GetActiveConfigurationAndPlatform(out string platform, out string configuration)
        {
            // The standalone viewer has no active configuration or platform, so both outputs are
            // null.
            platform = null;
            configuration = null;
        }

        #endregion
    }

}
