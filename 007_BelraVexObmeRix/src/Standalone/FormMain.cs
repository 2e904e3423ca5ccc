/*
 * The Standalone's main window. It registers itself as StandaloneTool.ParentMDIForm before any tool
 * window is made, then holds a DockPanel with the start page, the analyzer output (error list) and
 * the editor and browser tabs, a status strip that StandaloneTool drives for progress, and a menu
 * and toolbar whose items each call the core method of one Standalone job. A report path given on
 * the command line is opened once the window is shown.
 */
using System;
using System.Collections.Generic;
using System.Drawing;
using System.IO;
using System.Threading;
using System.Windows.Forms;
using WeifenLuo.WinFormsUI.Docking;
using BelraVex.ObmeRix.CommonTypes;
using BelraVex.ObmeRix.UI;
using BelraVex.ObmeRix.UI.DynamicErrorList;

namespace BelraVex.ObmeRix.Standalone
{
    public class FormMain : Form
    {
        readonly string solutionPath;
        readonly DockPanel dockPanel = new DockPanel();
        readonly OutputToolwindow outputWindow;
        readonly StartPageWindow startPage;
        /// <summary>Items that start or change a report or an analysis; EnableCommands locks them while one runs.</summary>
        readonly List<ToolStripItem> lockedItems = new List<ToolStripItem>();
        ToolStripItem backButton, forwardButton, statusCancel;
        Action progressCancel;

        public ToolStripProgressBar StripProgressBar = new ToolStripProgressBar { Visible = false };
        public ToolStripStatusLabel StripStatusLabel = new ToolStripStatusLabel { Visible = false };
        public ToolStripStatusLabel StripProgressLeftFiller = new ToolStripStatusLabel { Spring = true, Visible = false };
        public ToolStripStatusLabel statusZoom = new ToolStripStatusLabel { Spring = true, TextAlign = ContentAlignment.MiddleRight, Visible = false };
        public ToolStripMenuItem toolStripMenuItemNavigateNext;
        public ToolStripMenuItem toolStripMenuItemNavigatePrevious;
        public DisplaceableQueue<Tuple<string, int>> NavigationHistory = new DisplaceableQueue<Tuple<string, int>>();
        public RecentFilesMenu RecentFilesMenu;

        public FormMain(string solutionPath)
        {
            this.solutionPath = solutionPath;
            StandaloneTool.ParentMDIForm = this;

            Text = EnvironmentUtils.GetAppName() + " Standalone";
            Icon = Resources.Package;
            Size = new Size(1100, 760);
            StartPosition = FormStartPosition.CenterScreen;

            dockPanel.Dock = DockStyle.Fill;
            dockPanel.DocumentStyle = DocumentStyle.DockingWindow;
            dockPanel.Theme = new DockPanelTheme.ClassicTheme();
            dockPanel.ActiveDocumentChanged += (sender, e) => UpdateZoomStatus();

            var menu = new MenuStrip();
            var toolbar = new ToolStrip { GripStyle = ToolStripGripStyle.Hidden };
            var status = new StatusStrip();
            BuildMenu(menu, toolbar);
            statusCancel = new ToolStripStatusLabel("Cancel") { IsLink = true, Visible = false };
            statusCancel.Click += (sender, e) => { if (progressCancel != null) progressCancel(); };
            status.Items.AddRange(new ToolStripItem[] { StripStatusLabel, StripProgressLeftFiller, StripProgressBar, statusCancel, statusZoom });

            Controls.Add(dockPanel);
            Controls.Add(toolbar);
            Controls.Add(menu);
            Controls.Add(status);
            MainMenuStrip = menu;

            NavigationHistory.PositionChanged += (sender, e) =>
            {
                backButton.Enabled = !NavigationHistory.IsFirstItem;
                forwardButton.Enabled = !NavigationHistory.IsLastItem;
            };
            backButton.Enabled = forwardButton.Enabled = false;

            outputWindow = new OutputToolwindow();
            startPage = new StartPageWindow();
            // A loaded report keeps its suppressed messages in the .suppress file beside it.
            DynamicErrorListControl.Instance.ObmeRixLogLoadedSuccessfully += (sender, e) =>
                StandaloneTool.instance.SetSuppressFilePath(Path.ChangeExtension(e.LogPath, SuppressionUtils.SuppressMessagesExt));
        }

        void BuildMenu(MenuStrip menu, ToolStrip toolbar)
        {
            var file = new ToolStripMenuItem("&File");
            var openReport = Item(file, "&Open Report...", null, Keys.Control | Keys.O, OpenReport, true);
            var saveReport = Item(file, "&Save Report", ResourcesIndependent.document_save, Keys.Control | Keys.S, () => ProcessingEngine.Instance.SaveCurrentLog(), true);
            Item(file, "Save Report &As...", null, Keys.None, () => ProcessingEngine.Instance.SaveLog(string.Empty), true);
            file.DropDownItems.Add(new ToolStripSeparator());
            Item(file, "Save File", null, Keys.Control | Keys.Shift | Keys.S, () => WithEditor(page => page.Save()), false);
            Item(file, "Save File As...", null, Keys.None, () => WithEditor(page => page.SaveAs()), false);
            var recent = new ToolStripMenuItem("&Recent Files");
            file.DropDownItems.Add(recent);
            RecentFilesMenu = new RecentFilesMenu(recent);
            file.DropDownItems.Add(new ToolStripSeparator());
            Item(file, "E&xit", null, Keys.Alt | Keys.F4, Close, false);

            var analysis = new ToolStripMenuItem("&Analysis");
            var checkFiles = Item(analysis, "Check Preprocessed Files in Folder...", ResourcesIndependent.PreprocessedFiles, Keys.None, AnalyzeFilesInFolder, true);
            var monitoring = Item(analysis, "Compiler Monitoring...", ResourcesIndependent.CLMonitoring, Keys.None, StartMonitoring, true);

            var navigate = new ToolStripMenuItem("&Navigate");
            toolStripMenuItemNavigateNext = Item(navigate, "Next Message", null, Keys.F4, () => DynamicErrorListControl.Instance.CycleMessage(true), false);
            toolStripMenuItemNavigateNext.ShortcutKeyDisplayString = "F4";
            toolStripMenuItemNavigatePrevious = Item(navigate, "Previous Message", null, Keys.Shift | Keys.F4, () => DynamicErrorListControl.Instance.CycleMessage(false), false);
            toolStripMenuItemNavigatePrevious.ShortcutKeyDisplayString = "Shift+F4";
            navigate.DropDownItems.Add(new ToolStripSeparator());
            var back = Item(navigate, "Navigate &Back", ResourcesIndependent.back, Keys.Alt | Keys.Left, NavigateBack, false);
            var forward = Item(navigate, "Navigate &Forward", ResourcesIndependent.forward, Keys.Alt | Keys.Right, NavigateForward, false);
            navigate.DropDownItems.Add(new ToolStripSeparator());
            Item(navigate, "Toggle Bookmark", null, Keys.Control | Keys.F2, () => WithEditor(page => page.Editor.ToggleMarker()), false);
            Item(navigate, "Next Bookmark", null, Keys.F2, () => WithEditor(page => NextBookmark(page.Editor)), false);
            Item(navigate, "Previous Bookmark", null, Keys.Shift | Keys.F2, () => WithEditor(page => PreviousBookmark(page.Editor)), false);

            var view = new ToolStripMenuItem("&View");
            Item(view, "&Start Page", null, Keys.None, () => startPage.Show(dockPanel, DockState.Document), false);
            Item(view, "Analyzer &Output", null, Keys.None, () => outputWindow.Show(dockPanel), false);
            var find = Item(view, "&Find in Analyzer Output...", ResourcesIndependent.search4files, Keys.Control | Keys.F, () => StandaloneTool.instance.OpenEVBENORSearchWindow(), false);
            view.DropDownItems.Add(new ToolStripSeparator());
            var zoomIn = Item(view, "Zoom In", ResourcesIndependent.ZoomIn, Keys.Control | Keys.Oemplus, () => WithEditor(page => page.zoomIn()), false);
            var zoomOut = Item(view, "Zoom Out", ResourcesIndependent.ZoomOut, Keys.Control | Keys.OemMinus, () => WithEditor(page => page.zoomOut()), false);
            var zoomReset = Item(view, "Reset Zoom", ResourcesIndependent.ZoomReset, Keys.Control | Keys.D0, () => WithEditor(page => page.zoomReset()), false);
            zoomIn.ShortcutKeyDisplayString = "Ctrl++";
            zoomOut.ShortcutKeyDisplayString = "Ctrl+-";
            Item(view, "Fold All", null, Keys.None, () => WithEditor(page => page.Collapse()), false);
            Item(view, "Unfold All", null, Keys.None, () => WithEditor(page => page.Collapse(false)), false);

            var tools = new ToolStripMenuItem("&Tools");
            var options = Item(tools, "&Options...", ResourcesIndependent.preferences_system, Keys.None, ShowOptions, true);
            Item(tools, "Suppressed Messages...", null, Keys.None, ShowSuppressedMessages, true);
            Item(tools, "Analysis Statistics...", null, Keys.None, () => StandaloneTool.instance.ShowModalDialogForIDE(new StatisticsDialog()), false);
            tools.DropDownItems.Add(new ToolStripSeparator());
            Item(tools, "Export Settings...", null, Keys.None, () => SettingsManager.Instance.ExportConfig(), true);
            Item(tools, "Import Settings...", null, Keys.None, () => { SettingsManager.Instance.ImportConfig(); DynamicErrorListControl.Instance.RefreshErrorList(); }, true);
            Item(tools, "Reset Settings to Defaults", null, Keys.None, ResetSettings, true);
            Item(tools, "Reset Detectable Errors to Defaults", null, Keys.None, ResetErrors, true);

            var help = new ToolStripMenuItem("&Help");
            var about = Item(help, "&About", ResourcesIndependent.about_unicorn, Keys.None, ShowAbout, false);

            menu.Items.AddRange(new ToolStripItem[] { file, analysis, navigate, view, tools, help });

            backButton = ToolButton(toolbar, back, "Back");
            forwardButton = ToolButton(toolbar, forward, "Forward");
            toolbar.Items.Add(new ToolStripSeparator());
            ToolButton(toolbar, saveReport, "Save");
            toolbar.Items.Add(new ToolStripSeparator());
            ToolButton(toolbar, checkFiles, "Check Files");
            ToolButton(toolbar, find, "Find");
            ToolButton(toolbar, monitoring, "Monitoring");
            toolbar.Items.Add(new ToolStripSeparator());
            ToolButton(toolbar, options, "Options");
            toolbar.Items.Add(new ToolStripSeparator());
            ToolButton(toolbar, zoomIn, "Zoom In");
            ToolButton(toolbar, zoomOut, "Zoom Out");
            ToolButton(toolbar, zoomReset, "Zoom 100%");
            toolbar.Items.Add(new ToolStripSeparator());
            ToolButton(toolbar, about, "About");
        }

        /// <summary>
        /// Adds a menu item whose click runs the action; an exception from it goes to the internal
        /// error report instead of ending the program.
        /// </summary>
        ToolStripMenuItem Item(ToolStripMenuItem parent, string text, Image image, Keys keys, Action action, bool locked)
        {
            var item = new ToolStripMenuItem(text, image, (sender, e) => Run(action));
            if (keys != Keys.None)
                item.ShortcutKeys = keys;
            parent.DropDownItems.Add(item);
            if (locked)
                lockedItems.Add(item);
            return item;
        }

        /// <summary>A toolbar button doing what the menu item does (the menu item's text is its tooltip).</summary>
        ToolStripItem ToolButton(ToolStrip toolbar, ToolStripMenuItem menuItem, string text)
        {
            var button = new ToolStripButton(text, menuItem.Image, (sender, e) => menuItem.PerformClick())
            {
                DisplayStyle = ToolStripItemDisplayStyle.ImageAndText,
                ToolTipText = menuItem.Text.Replace("&", "")
            };
            toolbar.Items.Add(button);
            if (lockedItems.Contains(menuItem))
                lockedItems.Add(button);
            return button;
        }

        static void Run(Action action)
        {
            try
            {
                action();
            }
            catch (Exception ex)
            {
                Utility.ProcessInternalError(ex);
            }
        }

        protected override void OnShown(EventArgs e)
        {
            base.OnShown(e);
            startPage.Show(dockPanel, DockState.Document);
            outputWindow.Show(dockPanel);

            if (string.IsNullOrEmpty(solutionPath))
                return;
            if (File.Exists(solutionPath))
                ProcessingEngine.Instance.LoadLog(solutionPath);
            else
                Utility.InformationMessage(string.Format(ResourcesIndependent.CommandLineFileNotExist, solutionPath), Handle);
        }

        protected override void OnFormClosing(FormClosingEventArgs e)
        {
            base.OnFormClosing(e);
            if (e.CloseReason == CloseReason.UserClosing && !ProcessingEngine.Instance.LogModificationCheck(ProcessingEngine.LogModificationCheckType.OnShutwown))
                e.Cancel = true;
        }

        /// <summary>
        /// The tab shown among the documents. Under Mono DockPanelSuite's activation does not follow
        /// a clicked tab, so DockPanel.ActiveDocument can name another one; the pane's does.
        /// </summary>
        public IDockContent ActiveDocument
        {
            get { return dockPanel.ActiveDocumentPane != null ? dockPanel.ActiveDocumentPane.ActiveContent : dockPanel.ActiveDocument; }
        }

        /// <summary>
        /// Shows an editor or browser tab among the documents; an editor's bookmark menu items step
        /// through its bookmarks, wrapping around at the ends.
        /// </summary>
        public void addTab(DocumentBase tab)
        {
            var page = tab as EditorPage;
            if (page != null)
            {
                page.Editor.NextBookmarkClick += (sender, e) => NextBookmark(page.Editor);
                page.Editor.PreviousBookmarkClick += (sender, e) => PreviousBookmark(page.Editor);
            }
            // The pane shows one tab at a time: another tab shown changes the zoom in the status bar.
            tab.VisibleChanged += (sender, e) => UpdateZoomStatus();
            tab.Show(dockPanel, DockState.Document);
        }

        static void NextBookmark(Editor editor)
        {
            if (!editor.NextMarker())
                editor.NextMarker(true);
        }

        static void PreviousBookmark(Editor editor)
        {
            if (!editor.PreviousMarker())
                editor.PreviousMarker(true);
        }

        void WithEditor(Action<EditorPage> action)
        {
            var page = ActiveDocument as EditorPage;
            if (page == null)
                return;
            action(page);
            UpdateZoomStatus();
        }

        void UpdateZoomStatus()
        {
            var page = ActiveDocument as EditorPage;
            if (page != null)
            {
                statusZoom.Text = string.Format("Zoom: {0:+0;-0;0}", page.Editor.Zoom);
                StripProgressLeftFiller.Visible = false;
            }
            // Shown after its text is set: the status strip takes its height from the items as they are shown.
            statusZoom.Visible = page != null;
        }

        public IntPtr GetWindowHandle()
        {
            if (InvokeRequired)
                return (IntPtr)Invoke(new Func<IntPtr>(GetWindowHandle));
            return Handle;
        }

        public void Lock()
        {
            foreach (var item in lockedItems)
                item.Enabled = false;
        }

        public void Unlock()
        {
            foreach (var item in lockedItems)
                item.Enabled = true;
        }

        /// <summary>
        /// Shows or hides a running marquee with the text in the status strip; when a cancel action
        /// is given, a Cancel link beside it runs that action.
        /// </summary>
        public void DisplayContiniousProgressAction(bool show, string text, Action cancelAction = null)
        {
            if (InvokeRequired)
            {
                Invoke(new Action(() => DisplayContiniousProgressAction(show, text, cancelAction)));
                return;
            }
            progressCancel = cancelAction;
            StripProgressBar.Style = ProgressBarStyle.Marquee;
            StripProgressBar.Visible = show;
            StripStatusLabel.Text = text;
            StripStatusLabel.Visible = show;
            statusCancel.Visible = show && cancelAction != null;
            if (!statusZoom.Visible)
                StripProgressLeftFiller.Visible = show;
        }

        internal void OpenReport()
        {
            outputWindow.Show(dockPanel);
            ProcessingEngine.Instance.LoadLog(string.Empty);
        }

        internal void StartMonitoring()
        {
            StandaloneTool.instance.MonitoringClient.InitializeMonitoring(Font);
        }

        internal void ShowOptions()
        {
            StandaloneTool.instance.OpenEVBENOROptionsWindow();
        }

        /// <summary>
        /// Finds every preprocessed file (*.i) under a chosen folder, with the source file of the
        /// same name beside it, while IFileSearchDialog shows (Abort is honoured per folder; folders it may not read are skipped); unless
        /// the search is aborted, each pair becomes a StandaloneProjectItem and the list goes to
        /// ProcessFiles on a worker thread, as the core's own analyses run.
        /// </summary>
        internal void AnalyzeFilesInFolder()
        {
            string folder;
            using (var fbd = new FolderBrowserDialog { Description = "Folder with preprocessed (*.i) files and their sources" })
            {
                if (fbd.ShowDialog(this) != DialogResult.OK)
                    return;
                folder = fbd.SelectedPath;
            }
            AnalyzeFilesInFolder(folder);
        }

        /// <summary>Checks the preprocessed files found in the folder and its subfolders.</summary>
        public void AnalyzeFilesInFolder(string folder)
        {
            if (!ProcessingEngine.Instance.LogModificationCheck(ProcessingEngine.LogModificationCheckType.OnFileProcessing))
                return;

            var items = new List<IProcessableItem>();
            bool completed = false;
            var dialog = new IFileSearchDialog();
            var search = new Thread(() =>
            {
                var folders = new Stack<string>();
                folders.Push(folder);
                while (folders.Count > 0 && !dialog.WantToAbort)
                {
                    string current = folders.Pop();
                    string[] iFiles;
                    try
                    {
                        foreach (string subfolder in Directory.GetDirectories(current))
                            folders.Push(subfolder);
                        iFiles = Directory.GetFiles(current, "*.i");
                    }
                    catch (UnauthorizedAccessException)
                    {
                        continue;
                    }
                    foreach (string iFile in iFiles)
                    {
                        string source = FindSourceFile(iFile);
                        if (source != null)
                            items.Add(new StandaloneProjectItem
                            {
                                SourcefileName = source,
                                PreprocessedFilename = iFile,
                                Language = Path.GetExtension(source).Equals(".c", StringComparison.OrdinalIgnoreCase) ? "C" : "C++11",
                                Platfrom = "Win32",
                                SystemInclRoot = new List<string>(),
                                Preprocessor = PreprocessorEnum.VisualCPP
                            });
                    }
                }
                completed = !dialog.WantToAbort;
                dialog.Invoke(new Action(() => { dialog.WantToAbort = true; dialog.Close(); }));
            });
            dialog.Shown += (sender, e) => search.Start();
            dialog.ShowDialog(this);

            if (completed)
            {
                // The run's suppressed messages are kept beside the checked folder, named after it, as a
                // project's are beside the project (SuppressionUtils.GetSuppressPath).
                StandaloneTool.instance.SetSuppressFilePath(SuppressionUtils.GetSuppressPath(folder));
                DynamicErrorListControl.Instance.ClearErrorList();
                Utility.RunCommandInThread(() =>
                {
                    using (new ProcessingStarted())
                        ProcessingEngine.Instance.ProcessFiles(items, true, false, false, false);
                    if (SettingsManager.Instance.Settings.SaveProjectGroupStatistics)
                    {
                        // The folder names the statistics only; the run's report names no project group
                        // (Solution_Path), so a later start opens it without the other-solution note.
                        StandaloneTool.instance.ProjectGroupFilename = folder;
                        DynamicErrorListControl.Instance.WriteStatistics();
                        StandaloneTool.instance.ProjectGroupFilename = string.Empty;
                    }
                }, ApartmentState.STA);
            }
        }

        static string FindSourceFile(string iFile)
        {
            foreach (string extension in new[] { ".cpp", ".c", ".cxx", ".cc" })
            {
                string source = Path.ChangeExtension(iFile, extension);
                if (File.Exists(source))
                    return source;
            }
            return null;
        }

        void NavigateBack()
        {
            if (NavigationHistory.IsFirstItem)
                return;
            var place = NavigationHistory.MoveToPrevItem();
            StandaloneTool.instance.OpenFileInIDEAndNavigateTo(place.Item1, place.Item2, 0, false);
        }

        void NavigateForward()
        {
            if (NavigationHistory.IsLastItem)
                return;
            var place = NavigationHistory.MoveToNextItem();
            StandaloneTool.instance.OpenFileInIDEAndNavigateTo(place.Item1, place.Item2, 0, false);
        }

        void ShowSuppressedMessages()
        {
            try
            {
                StandaloneTool.instance.ShowModalDialogForIDE(new MessageBaseDialog(DynamicErrorListControl.Instance));
            }
            catch (MismatchVersionException ex)
            {
                Utility.LogMessageFromExtensionInBackground(string.Empty, ex.Message, ex.ProjectName);
            }
            catch (MessageBaseException ex)
            {
                Utility.ErrorMessage(ex.Message, EnvironmentUtils.GetAppName());
            }
        }

        void ResetSettings()
        {
            if (Utility.QuestionMessage(Resources.SettingsReset) != DialogResult.Yes)
                return;
            SettingsManager.Instance.ResetToDefaults();
            DynamicErrorListControl.Instance.RefreshErrorList();
        }

        void ResetErrors()
        {
            if (Utility.QuestionMessage(Resources.ErrorsReset) != DialogResult.Yes)
                return;
            SettingsManager.Instance.ResetErrorsToDefaults();
            DynamicErrorListControl.Instance.SetInitialToolstripButtonsCheckState();
            DynamicErrorListControl.Instance.RefreshErrorList();
        }

        void ShowAbout()
        {
            Utility.InformationMessage(string.Format("{0} Standalone\nVersion {1}", EnvironmentUtils.GetAppName(), ProcessingEngine.GetCurrentVersion()), Handle);
        }
    }
}
