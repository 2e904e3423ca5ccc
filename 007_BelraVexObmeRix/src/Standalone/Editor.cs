/*
 * Provides the code editor control: a Scintilla subclass with a context menu for undo and redo,
 * clipboard, select all, folding, bookmarks and code search. Menu items are kept in fields so that
 * the document-change and selection-change overrides can enable or disable them as the editor
 * state changes. When the menu opens, ContextMenuStrip_Opened decides which search items to show.
 * The reference and definition searches run on a background task and feed a results window. One
 * CancellationTokenSource field links the progress bar's cancel action, the closing of the results
 * window and Dispose to the running search.
 */
using System;
using System.Drawing;
using System.Windows.Forms;
using System.Threading;
using BelraVex.ObmeRix.DependencyManagement;
using ScintillaNET;
using BelraVex.ObmeRix.Models;

namespace BelraVex.ObmeRix.Standalone
{
    public class Editor : Scintilla
    {
        #region Constants
        /// <summary>
        /// Scintilla message ids for the "caret line always visible" setting, sent straight to the
        /// native control because the property below wraps them.
        /// </summary>
        public static uint SCI_GETCARETLINEVISIBLE = 2654u;
        public static uint SCI_SETCARETLINEVISIBLE = 2655u;

        /// <summary>
        /// Gets whether the caret line is always visible
        /// </summary>
        /// <returns>Whether the caret line is always visible</returns>
        public bool CaretLineAlwaysVisible
        {
            get
            {
                // The native reply is an integer flag, so any nonzero value is read as true.
                int visible = (int)NativeInterface.SendMessageDirect(SCI_GETCARETLINEVISIBLE);
                return visible != 0;
            }
            set
            {
                NativeInterface.SendMessageDirect(SCI_SETCARETLINEVISIBLE, value);
            }
        }
        #endregion Constants
        #region Methods        
        /// <summary>
        /// The default of true folds every expanded fold point, and false unfolds every collapsed
        /// one, because only lines whose FoldExpanded equals the argument are toggled.
        /// </summary>
        public void Collapse(bool expanding = true)
        {
            // Fold points come from the lexer, so the whole document is colorized first; otherwise
            // lines not yet lexed would report no fold point and be skipped.
            Lexing.Colorize();
            foreach (Line line in Lines)
            {
                if (line.IsFoldPoint && line.FoldExpanded == expanding)
                {
                    line.ToggleFoldExpanded();
                }
            }
        }

        public void ToggleMarker()
        {
            if (Lines.Current == null)
                return;
            // Marker 0 is added only when the line has no markers at all; any marker present
            // causes marker 0 to be deleted.
            if (Markers.GetMarkerMask(Lines.Current) == 0)
                Lines.Current.AddMarker(0);
            else
                Lines.Current.DeleteMarker(0);
        }
        /// <summary>
        /// Searches upward with mask 1u, which matches marker 0 only. With fromEnd set, the search
        /// starts at the last line so it can wrap around. Returns false when no marker is found.
        /// </summary>
        public bool PreviousMarker(bool fromEnd = false)
        {
            if(Lines.Count == 0)
                return false;
            Line start = fromEnd ? Lines[Lines.Count - 1] : Lines.Current;
            var line = start.FindPreviousMarker(1u);
            if (line != null)
            {
                // The target may sit inside a collapsed fold, so its fold ancestors are expanded
                // before moving the caret there.
                UnfoldAtLine(line.Number);
                line.Goto();
                return true;
            }
            return false;
        }
        public bool NextMarker(bool fromBeginning = false)
        {
            if (Lines.Count == 0)
                return false;
            Line start = fromBeginning ? Lines[0] : Lines.Current;
            if (start == null)
                return false;
            var line = start.FindNextMarker(1u);
            if (line != null)
            {
                UnfoldAtLine(line.Number);
                line.Goto();
                return true;
            }
            return false;
        }
        #endregion Methods

        #region Fields
        private ToolStripItem undo;
        private ToolStripItem redo;
        private ToolStripItem cut;
        private ToolStripItem copy;
        private ToolStripItem paste;
        private ToolStripItem delete;
        private ToolStripItem findRefs;
        private ToolStripItem findDefs;
        private ToolStripItem openInclude;
        private ToolStripItem separatorForCodeSearh;

        /// <summary>
        /// Starts at -1, which no line count can equal, so the first AdjustLineNumbersWidth call
        /// always measures.
        /// </summary>
        private int last_measure_lines = -1;
        /// <summary>
        /// Extra pixels added to the measured width of the line-number text.
        /// </summary>
        private int lineNumbers_padding = 3;
        private EditorPage parentWindow;
        /// <summary>
        /// Raised by the Next/Previous bookmark menu items. The editor does not move the caret
        /// itself, so subscribers choose how to navigate, for example by calling NextMarker or
        /// PreviousMarker.
        /// </summary>
        public event EventHandler NextBookmarkClick;
        public event EventHandler PreviousBookmarkClick;

        #endregion Fields

        #region Constructors
        /// <summary>
        /// parentToolWindow supplies the DockPanel in which search result windows are shown.
        /// </summary>
        public Editor(EditorPage parentToolWindow)
        {
            this.parentWindow = parentToolWindow;


            ContextMenuStrip = new ContextMenuStrip();
            undo = ContextMenuStrip.Items.Add("Undo");
            undo.Click += new EventHandler(undo_Click);
            redo = ContextMenuStrip.Items.Add("Redo");
            redo.Click += new EventHandler(redo_Click);
            ContextMenuStrip.Items.Add("-");
            cut = ContextMenuStrip.Items.Add("Cut");
            cut.Click += new EventHandler(cut_Click);
            copy = ContextMenuStrip.Items.Add("Copy");
            copy.Click += new EventHandler(copy_Click);
            paste = ContextMenuStrip.Items.Add("Paste");
            paste.Click += new EventHandler(paste_Click);
            delete = ContextMenuStrip.Items.Add("Delete");
            delete.Click += new EventHandler(delete_Click);
            ContextMenuStrip.Items.Add("-");
            var selectAll = ContextMenuStrip.Items.Add("Select all");
            selectAll.Click += new EventHandler(selectAll_Click);
            ContextMenuStrip.Items.Add("-");
            var foldAll = ContextMenuStrip.Items.Add("Fold all");
            foldAll.Click += new EventHandler(foldAll_Click);
            var unfoldAll = ContextMenuStrip.Items.Add("Unfold all");
            unfoldAll.Click += new EventHandler(unfoldAll_Click);
            ContextMenuStrip.Items.Add("-");
            findRefs = ContextMenuStrip.Items.Add("Find references of symbol");
            findDefs = ContextMenuStrip.Items.Add("Find Class/Macro definitions for symbol");
            openInclude = ContextMenuStrip.Items.Add("Open included file");
            openInclude.Image = Resources.Icon_Copy;
            openInclude.Click += openInclude_Click;
            findRefs.Image = Resources.SearchIcon;
            findRefs.Click += findRefs_Click;
            // Both search items share one handler, and findRefs_Click tells them apart by
            // comparing the sender.
            findDefs.Click += findRefs_Click;
            separatorForCodeSearh = ContextMenuStrip.Items.Add("-");

            var counterToggle = ContextMenuStrip.Items.Add("Toggle bookmark");
            counterToggle.Click += toggle_Click;
            var counterGoto1 = ContextMenuStrip.Items.Add("Next bookmark");
            counterGoto1.Click += next_Click;
            var counterGoto2 = ContextMenuStrip.Items.Add("Previous bookmark");
            counterGoto2.Click += prev_Click;
            // Opened runs every time the menu is shown, so the visibility of the code-search items
            // is recomputed for the current caret position.
            ContextMenuStrip.Opened += ContextMenuStrip_Opened;
        }
        #endregion Constructors

        #region Events
        private void prev_Click(object sender, EventArgs e)
        {
            if (PreviousBookmarkClick != null)
                PreviousBookmarkClick.Invoke(sender, e);
        }

        private void next_Click(object sender, EventArgs e)
        {
            if (NextBookmarkClick != null)
                NextBookmarkClick.Invoke(sender, e);
        }

        private void toggle_Click(object sender, EventArgs e)
        {
            ToggleMarker();
        }
        private void unfoldAll_Click(object sender, EventArgs e)
        {
            Collapse(false);
        }
        private void foldAll_Click(object sender, EventArgs e)
        {
            Collapse();
        }
        private void selectAll_Click(object sender, EventArgs e)
        {
            Selection.SelectAll();
        }
        private void delete_Click(object sender, EventArgs e)
        {
            Selection.Clear();
        }
        private void paste_Click(object sender, EventArgs e)
        {
            if (Clipboard.CanPaste)
                Clipboard.Paste();
        }
        private void copy_Click(object sender, EventArgs e)
        {
            if (Clipboard.CanCopy)
                Clipboard.Copy();
        }
        private void cut_Click(object sender, EventArgs e)
        {
            if (Clipboard.CanCut)
                Clipboard.Cut();
        }
        private void redo_Click(object sender, EventArgs e)
        {
            if (UndoRedo.CanRedo)
                UndoRedo.Redo();
        }
        private void undo_Click(object sender, EventArgs e)
        {
            if (UndoRedo.CanUndo)
                UndoRedo.Undo();
        }

        private string GetCppSymbolAtCurrentPosition()
        {
            string newWord = GetWordFromPosition(CurrentPos);
            // Rejects blank words, words starting with a digit (numeric literals) and words
            // starting with '#'. An empty return means "no symbol" to every caller.
            if (!string.IsNullOrWhiteSpace(newWord) && newWord.Length > 0 && !char.IsDigit(newWord[0]) && newWord[0] != '#')
                return newWord;
            return string.Empty;
        }

        private void CancelReferenceSearch()
        {
            // Passed to the progress display as its cancel action. It cancels whichever search
            // last stored its token source in the field.
            cancelReferenceSearch.Cancel();
        }

        private async void findRefs_Click(object sender, EventArgs e)
        {
            try
            {
                string symbol = GetCppSymbolAtCurrentPosition();
                if (!string.IsNullOrEmpty(symbol))
                {
                    // Both search items are disabled until the finally block, so only one search
                    // is started from this menu at a time.
                    findRefs.Enabled = false;
                    findDefs.Enabled = false;
                    StandaloneTool.ParentMDIForm.DisplayContiniousProgressAction(true, "Searching for symbol occurrences...", CancelReferenceSearch);
                    ResultsListboxWindow winRes = new ResultsListboxWindow("Results: '" + symbol + "'");
                    var windHnd = winRes.Handle; //Required to preserve the form's message loop 
                    // The results window stays hidden until the first result changes its list, so
                    // a search with no hits opens no window.
                    winRes.Results.ListChanged += (sender1, e1) =>
                        {
                            if (winRes.IsHidden)
                                winRes.Show(parentWindow.DockPanel);
                        };
                    var curTokenSource = new CancellationTokenSource();
                    // Stored in the field so that the progress bar's cancel action and Dispose can
                    // reach the running search.
                    cancelReferenceSearch = curTokenSource;

                    winRes.FormClosing += (sender2, e2) =>
                    {
                        //If the container form is closed while the progress bar is running, cancel the operation
                        // to prevent the program from hanging in some cases
                        curTokenSource.Cancel();
                    };

                    bool isSearchingRelevantFile = false;
                    // The search runs on a thread pool task so the UI stays responsive. The flag
                    // is written inside the task and read only after the await.
                    var task = new System.Threading.Tasks.Task(() =>
                    {
                        if (sender == findRefs)
                            isSearchingRelevantFile = DependencyManager.Instance.FindAllReferences(FileName, symbol,
                                                                        winRes.Results, cancelReferenceSearch.Token);
                        else if (sender == findDefs)
                            isSearchingRelevantFile = DependencyManager.Instance.FindDefinitions(FileName, symbol,
                                                                        winRes.Results, cancelReferenceSearch.Token);
                    });
                    task.Start();
                    await task;
                    // False means the dependency manager did not treat this file as part of the
                    // search, so the user is told instead of seeing an empty result.
                    if(!isSearchingRelevantFile)
                        Utility.InformationMessage(ResourcesIndependent.IncorrectFileForDependencySearch, StandaloneTool.ParentMDIForm.GetWindowHandle());
                }
            }
            catch (Exception ex)
            {
                Utility.ProcessInternalError(ex);
            }
            finally
            {
                // Runs on success, error or cancellation, so the menu items and the progress bar
                // are always restored.
                findRefs.Enabled = true;
                findDefs.Enabled = true;
                StandaloneTool.ParentMDIForm.DisplayContiniousProgressAction(false, "");
            }
        }

        private async void openInclude_Click(object sender, EventArgs e)
        {
            try
            {
                openInclude.Enabled = false;
                // Example: the line #include "net/sock.h" is trimmed, stripped of the directive
                // and then of its quotes, giving net/sock.h. The menu item is shown only when the
                // trimmed line starts with "#include".
                string lineContents = GetCurrentLine().Trim().Substring("#include".Length)
                    .Trim().Trim(new[] { '\"' });
                // Angle-bracket form: <vector> becomes vector.
                string partialFileName = lineContents.TrimStart(new[] { '<' }).TrimEnd(new[] { '>' });
                StandaloneTool.ParentMDIForm.DisplayContiniousProgressAction(true, "Searching for includes...");
                string includedFilePath = null;
                // Resolving the include path runs off the UI thread. An empty or null result ends
                // the command with no message.
                await System.Threading.Tasks.Task.Run(() => includedFilePath = DependencyManager.Instance.RestoreIncludeName(FileName, partialFileName));
                if (!String.IsNullOrEmpty(includedFilePath))
                {
                    if (System.IO.File.Exists(includedFilePath))
                    {
                        // The file is opened with the caret at the start.
                        StandaloneTool.instance.OpenFileInIDEAndNavigateTo(includedFilePath, 0, 0);
                    }
                    else
                        Utility.InformationMessage(string.Format(Resources.FIleDoesNotExist, includedFilePath));
                }
            }
            catch (Exception ex)
            {
                Utility.ProcessInternalError(ex);
            }
            finally
            {
                openInclude.Enabled = true;
                StandaloneTool.ParentMDIForm.DisplayContiniousProgressAction(false, "");
            }
        }
        private void ContextMenuStrip_Opened(object sender, EventArgs e)
        {
            try
            {
                // A null dependency set means code search is not available, so every code-search
                // item is hidden.
                bool isIncorrectDependencySearchMode = DependencyManager.Instance.Dependencies == null;
                var curLine = GetCurrentLine().Trim();
                bool isIncludeLine = curLine.StartsWith("#include");
                openInclude.Visible = isIncorrectDependencySearchMode ? false : isIncludeLine;
                string symbol = GetCppSymbolAtCurrentPosition();
                // On an #include line only "Open included file" may appear. Elsewhere the search
                // items need a symbol under the caret that is not a C++ keyword.
                findDefs.Visible = findRefs.Visible = !isIncorrectDependencySearchMode && !isIncludeLine
                    && !(string.IsNullOrEmpty(symbol) || CppKeyWords.Keywords.Contains(symbol));

                // Hides the separator when none of the items it separates is shown.
                separatorForCodeSearh.Visible = openInclude.Visible || findRefs.Visible || findDefs.Visible;
            }
            catch (Exception ex)
            {
                Utility.ProcessInternalError(ex);
            }
        }
        protected override void OnZoomChanged(EventArgs e)
        {
            base.OnZoomChanged(e);
            // Zoom changes the text width without changing the line count, so the cached count is
            // bypassed with refresh.
            AdjustLineNumbersWidth(true);
        }

        protected override void OnDocumentChange(NativeScintillaEventArgs e)
        {
            base.OnDocumentChange(e);
            // Undo and redo availability changes with each edit, so the items are refreshed here;
            // the margin is resized too in case the line count crossed a digit boundary.
            undo.Enabled = UndoRedo.CanUndo;
            redo.Enabled = UndoRedo.CanRedo;
            AdjustLineNumbersWidth();
        }

        protected override void OnSelectionChanged(EventArgs e)
        {
            base.OnSelectionChanged(e);
            cut.Enabled = Clipboard.CanCut;
            copy.Enabled = Clipboard.CanCopy;
            paste.Enabled = Clipboard.CanPaste;
            // Delete is enabled only when there is a non-empty selection.
            delete.Enabled = Selection.Length != 0;
        }

        #endregion Events

        /// <summary>
        /// Sizes margin 0 to the widest line number. Example: going from 999 to 1000 lines
        /// remeasures the text "1000" and adds 3 pixels. An unchanged count is skipped unless
        /// refresh is set.
        /// </summary>
        public void AdjustLineNumbersWidth(bool refresh = false)
        {
            // A zero width means line numbers are hidden, and resizing here would show them again.
            if (Margins[0].Width == 0)
                return;
            int line_count = Lines.Count;
            if (line_count != last_measure_lines || refresh)
            {
                last_measure_lines = line_count;
                Margins[0].Width = Styles.LineNumber.GetTextWidth(line_count.ToString()) + lineNumbers_padding;
            }
        }
        public void UnfoldAtLine(int line)
        {

            // Out-of-range line numbers are ignored.
            if (line < 0 || line >= Lines.Count)
                return;
            for (Line cur = Lines[line].FoldParent; cur != null; cur = cur.FoldParent) // Process parent lines down
                if (!cur.FoldExpanded)
                    cur.ToggleFoldExpanded();
        }

        private readonly object _locker = new object();
        bool disposed = false;
        /// <summary>
        /// The lock and the disposed flag make repeated Dispose calls do nothing. Managed resources
        /// are released only when disposing is true, and the base control is disposed in either
        /// case.
        /// </summary>
        protected override void Dispose(bool disposing)
        {
            lock (_locker)
            {
                if (this.disposed) return;
                if (disposing)
                {
                    undo.Dispose();
                    redo.Dispose();
                    cut.Dispose();
                    copy.Dispose();
                    paste.Dispose();
                    delete.Dispose();
                    findRefs.Dispose();
                    findDefs.Dispose();
                    openInclude.Dispose();
                    separatorForCodeSearh.Dispose();
                    // Null when no search has ever been started.
                    if (cancelReferenceSearch != null)
                        cancelReferenceSearch.Dispose();
                }
                base.Dispose(disposing);
                disposed = true;
            }
        }

        public string FileName
        {
            get;
            set;
        }

        private CancellationTokenSource cancelReferenceSearch;

    }
}
