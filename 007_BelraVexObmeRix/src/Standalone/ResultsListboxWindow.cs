/*
 * Shows search results in a dockable list and moves the editor to each one. The list box is bound
 * to the results collection, so adding to Results updates the display through each item's
 * DisplayResult text. Double-clicking, or stepping with ShowNextItem and ShowPrevItem, selects an
 * entry and has the tool open its file at the stored position. If that file then becomes the
 * active editor tab, the match text is selected in it. With HideOnClose set, closing only hides
 * the window, so the same list can be shown again.
 */
using System;
using System.Drawing;
using System.Linq;
using System.Windows.Forms;
using System.ComponentModel;
using WeifenLuo.WinFormsUI.Docking;

namespace BelraVex.ObmeRix.Standalone
{
    public class ResultsListboxWindow : DockContent
    {
        public SynchronizedBindingList<FindResult> Results
        {
            get
            {
                return results;
            }
        }
        public int SelectedIndex
        {
            get
            {
                return this.ResultsListbox.SelectedIndex;
            }
            set
            {
                // Out-of-range values are ignored rather than thrown, so stepping through an empty
                // list leaves the selection unchanged.
                if (value >= 0 && value < this.ResultsListbox.Items.Count)
                {
                    this.ResultsListbox.SelectedIndex = value;
                }
            }
        }
        public ListBox ListControl
        {
            get
            {
                return ResultsListbox;
            }
        }

        private SynchronizedBindingList<FindResult> results = new SynchronizedBindingList<FindResult>();
        private ListBox ResultsListbox = new ListBox();
        private readonly Object _locker = new Object();

        public ResultsListboxWindow(string caption)
        {
            this.DockAreas = DockAreas.Float | DockAreas.DockBottom | DockAreas.DockLeft | DockAreas.DockTop | DockAreas.DockRight;
            this.ShowHint = DockState.DockBottom;
            this.Icon = ImageHelper.MakeIcon(ResourcesIndependent.ZoomReset);
            this.ResultsListbox.DisplayMember = "DisplayResult";
            this.ResultsListbox.DataSource = results;
            this.ResultsListbox.Dock = DockStyle.Fill;
            this.ResultsListbox.DoubleClick += this.lstResults_DoubleClick;
            this.Controls.Add(this.ResultsListbox);
            this.Font = StandaloneTool.ParentMDIForm.Font;
            ContextMenuStrip cms = new ContextMenuStrip();
            cms.Items.Add("Close");
            cms.Items[0].Click += this.menuClose_Click;
            this.TabPageContextMenuStrip = cms;
            this.Text = caption;
        }

        void menuClose_Click(object sender, EventArgs e)
        {
            if (this.HideOnClose)
            {
                this.Hide();
            }
            else
            {
                this.Close();
            }
        }

        private void lstResults_DoubleClick(object sender, EventArgs e)
        {
            this.ShowSelected();
        }

        public void ShowNextItem()
        {
            // Wraps around: from no selection or the last entry it goes to the first, so with 3
            // results index 2 goes to 0; with no results, 0 is rejected and ShowSelected opens
            // nothing.
            if (this.SelectedIndex == -1 || this.SelectedIndex == this.Results.Count - 1)
            {
                this.SelectedIndex = 0;
            }
            else
            {
                this.SelectedIndex++;
            }

            // A hidden window is shown in its dock panel again, so stepping through results
            // reopens a closed list.
            if (this.IsHidden)
                this.Show(this.DockPanel);

            this.Activate();

            this.ShowSelected();
        }

        public void ShowPrevItem()
        {
            // From no selection or the first entry it wraps to the last, so with 3 results index 0
            // goes to 2.
            if (this.SelectedIndex == -1 || this.SelectedIndex == 0)
            {
                this.SelectedIndex = this.Results.Count - 1;
            }
            else
            {
                this.SelectedIndex--;
            }

            if (this.IsHidden)
                this.Show(this.DockPanel);

            this.Activate();

            this.ShowSelected();
        }

        public void ShowSelected()
        {
            if (this.ResultsListbox.SelectedIndex == -1)
            {
                return;
            }
            // The list and results share indices because the list box is bound directly to
            // results.
            var selectedResult = this.results[this.ResultsListbox.SelectedIndex];
            StandaloneTool.instance.OpenFileInIDEAndNavigateTo(selectedResult.Filename, selectedResult.StartingLine, selectedResult.StartingColumn);
            // The navigation call only opens the file; the text is selected only when the active
            // document is an editor tab showing that same file.
            if (StandaloneTool.ParentMDIForm.ActiveDocument is EditorPage)
            {
                var epage = (StandaloneTool.ParentMDIForm.ActiveDocument as EditorPage);
                if (epage.Filename == selectedResult.Filename)
                {
                    /* Currently highlights the whole search result */
                    if (selectedResult.StartingLine < epage.Editor.Lines.Count)
                    {
                        // The first match of the original search text on the result's line is
                        // selected, covering the whole match; if that line holds no match, the
                        // stored start and end columns on the line are selected instead.
                        var line = epage.Editor.Lines[selectedResult.StartingLine];
                        var range = epage.Editor.FindReplace.Find(line.Range, selectedResult.OrigSearchString);
                        if (range != null)
                        {
                            range.Select();
                            return;
                        }
                    }


                    epage.Editor.Selection.Start = epage.Editor.FindColumn(selectedResult.StartingLine, selectedResult.StartingColumn);
                    epage.Editor.Selection.End = epage.Editor.FindColumn(selectedResult.StartingLine, selectedResult.EndingColumn);
                }
            }

        }
        protected override void OnClosing(CancelEventArgs e)
        {
            base.OnClosing(e);

            // With HideOnClose the close is cancelled and the window is only hidden, so its
            // results are kept for later.
            if (this.HideOnClose)
            {
                e.Cancel = true;
                this.Hide();
            }
        }
        protected override void OnDockStateChanged(EventArgs e)
        {
            base.OnDockStateChanged(e);
            // Whenever the window is docked rather than floating, the main form is brought to the
            // front.
            if (this.DockState != DockState.Float)
            {
                StandaloneTool.ParentMDIForm.BringToFront();
            }
        }

        private bool disposed = false;
        protected override void Dispose(bool disposing)
        {

            // The lock and flag make repeated Dispose calls return early, so the list box is
            // disposed only once.
            lock (_locker)
            {
                if (disposed)
                {
                    return;
                }

                if (disposing)
                {
                    this.ResultsListbox.Dispose();
                }

                base.Dispose(disposing);
                disposed = true;
            }
        }
    }
}
