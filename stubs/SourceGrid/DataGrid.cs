// Stand-in for SourceGrid.DataGrid (SourceGrid library): a grid bound to a DataView (BoundDataView) that paints its
// header row and the rows on screen with each column's views and models, selects whole rows with the mouse and
// keyboard, scrolls, lets the user drag column widths, sorts the view on a header click when EnableSort is on,
// runs the cells' mouse controllers and lays linked controls over their cells. A custom-painted WinForms Panel.
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Data;
using System.Drawing;
using System.Linq;
using System.Text;
using System.Windows.Forms;
using DevAge.ComponentModel;
using SourceGrid.Cells;
using SourceGrid.Cells.Views;

namespace SourceGrid
{
    public class DataGrid : Panel
    {
        private const int ResizeGrip = 3;

        private readonly VScrollBar _vBar = new VScrollBar();
        private readonly HScrollBar _hBar = new HScrollBar();
        private readonly ToolTip _toolTip = new ToolTip();
        private readonly Timer _toolTipDelay = new Timer { Interval = 500 };
        private string _cellToolTip;
        private bool _vScrolls;
        private bool _hBarShown;
        private bool _inLayout;
        private bool _layoutAgain;
        private bool _settingBars;
        private BoundDataView _dataSource;
        private int _fixedRows = 1;
        private string _toolTipText = string.Empty;
        private Position? _mouseCell;
        private int _anchorRow = -1;
        private int _resizeColumn = -1;
        private int _resizeStartX;
        private int _resizeStartWidth;
        private Cursor _cursorBeforeGrip;
        private string _sortField;
        private bool _sortAscending;

        public DataGrid()
        {
            SetStyle(ControlStyles.Selectable | ControlStyles.UserPaint | ControlStyles.AllPaintingInWmPaint
                     | ControlStyles.OptimizedDoubleBuffer | ControlStyles.ResizeRedraw, true);
            Columns = new DataGridColumns(this);
            Rows = new DataGridRows(this);
            Selection = new RowSelection(this);
            LinkedControls = new LinkedControlsList(this);
            _hBar.Visible = false;
            _toolTipDelay.Tick += ToolTipDelay_Tick;
            _vBar.ValueChanged += (s, e) => OnScrolled(true);
            _hBar.ValueChanged += (s, e) => OnScrolled(false);
            Controls.Add(_vBar);
            Controls.Add(_hBar);
        }

        public event EventHandler<ScrollPositionChangedEventArgs> VScrollPositionChanged;
        public event EventHandler<ScrollPositionChangedEventArgs> HScrollPositionChanged;
        public event EventHandler<SortRangeRowsEventArgs> SortingRangeRows;
        public event EventHandler<SortRangeRowsEventArgs> SortedRangeRows;

        [Browsable(false), DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden)]
        public DataGridColumns Columns { get; }

        [Browsable(false), DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden)]
        public DataGridRows Rows { get; }

        [Browsable(false), DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden)]
        public RowSelection Selection { get; }

        [Browsable(false), DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden)]
        public LinkedControlsList LinkedControls { get; }

        public GridSelectionMode SelectionMode { get; set; }

        public ClipboardMode ClipboardMode { get; set; } = ClipboardMode.Copy;

        /// <summary>Kept for the designer; this grid deletes no rows itself.</summary>
        public string DeleteQuestionMessage { get; set; }

        /// <summary>Whether a click on a column header sorts the bound view by that column.</summary>
        public bool EnableSort { get; set; } = true;

        /// <summary>Header rows at the top of the grid; data row i of the view is grid row FixedRows + i.</summary>
        public int FixedRows
        {
            get { return _fixedRows; }
            set
            {
                _fixedRows = value;
                LayoutChanged();
            }
        }

        /// <summary>Tooltip of the grid where no cell controller shows one; blank shows none.</summary>
        public string ToolTipText
        {
            get { return _toolTipText; }
            set
            {
                _toolTipText = value;
                ShowCellToolTip(value);
            }
        }

        [Browsable(false), DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden)]
        public BoundDataView DataSource
        {
            get { return _dataSource; }
            set
            {
                if (_dataSource != null)
                    _dataSource.ListChanged -= DataSource_ListChanged;
                _dataSource = value;
                if (_dataSource != null)
                    _dataSource.ListChanged += DataSource_ListChanged;
                _anchorRow = -1;
                Selection.ResetSelection(false);
                Rows.ResetHeights();
                LayoutChanged();
            }
        }

        /// <summary>The bound rows of the selected grid rows, top to bottom.</summary>
        [Browsable(false)]
        public object[] SelectedDataRows =>
            Selection.GetSelectionRegion().GetRowsIndex().Select(Rows.IndexToDataSourceRow).Where(r => r != null).ToArray();

        /// <summary>The vertical bar always keeps its room (disabled while all rows fit), so columns stretched to the
        /// control stay fitted when rows come and go.</summary>
        internal int VerticalBarWidth => SystemInformation.VerticalScrollBarWidth;

        internal int HorizontalOffset => _hBarShown ? _hBar.Value : 0;

        private int DataAreaWidth => ClientSize.Width - VerticalBarWidth;

        private int DataAreaHeight => ClientSize.Height - (_hBarShown ? _hBar.Height : 0);

        private int FirstScrollableRow => FixedRows + _vBar.Value;

        /// <summary>Grid rows on screen (header rows first) with their top and height.</summary>
        internal IEnumerable<(int Row, int Top, int Height)> DisplayedRows()
        {
            int top = 0;
            int count = Rows.Count;
            for (int row = 0; row < FixedRows && row < count; row++)
            {
                int height = Rows.GetHeight(row);
                yield return (row, top, height);
                top += height;
            }
            for (int row = FirstScrollableRow; row < count && top < DataAreaHeight; row++)
            {
                int height = Rows.GetHeight(row);
                yield return (row, top, height);
                top += height;
            }
        }

        /// <summary>Grid rows on screen, header rows included; partial adds a row cut off at the bottom.</summary>
        public List<int> GetVisibleRows(bool partial)
        {
            return DisplayedRows().Where(r => partial || r.Top + r.Height <= DataAreaHeight).Select(r => r.Row).ToList();
        }

        /// <summary>Shown columns on screen; partial adds columns cut off at either side.</summary>
        public List<int> GetVisibleColumns(bool partial)
        {
            var result = new List<int>();
            for (int column = 0; column < Columns.Count; column++)
            {
                if (!Columns[column].Visible)
                    continue;
                int left = Columns.GetAbsoluteLeft(column) - HorizontalOffset;
                int right = left + Columns[column].Width;
                if (partial ? right > 0 && left < DataAreaWidth : left >= 0 && right <= DataAreaWidth)
                    result.Add(column);
            }
            return result;
        }

        /// <summary>The view, text and image a cell shows: conditions may swap a data cell's view; without a value
        /// model a data cell shows its bound field and a header its caption.</summary>
        internal void GetCellContent(int row, int column, out Cell view, out string text, out Image image)
        {
            DataGridColumn col = Columns[column];
            bool header = row < FixedRows;
            ColumnCell cell = header ? col.HeaderCell : col.DataCell;
            var context = new CellContext(this, new Position(row, column), cell);
            object item = header ? null : Rows.IndexToDataSourceRow(row);
            view = cell.View;
            if (!header)
                view = col.Conditions.FirstOrDefault(c => c.Evaluate(col, row, item))?.View ?? view;
            object value;
            if (cell.Model.ValueModel != null)
                value = cell.Model.ValueModel.GetValue(context);
            else if (header)
                value = col.Caption;
            else
                value = item is DataRowView rowView && rowView.Row.Table.Columns.Contains(col.PropertyName)
                    ? rowView[col.PropertyName]
                    : null;
            text = value == null || value == DBNull.Value ? null : Convert.ToString(value);
            image = cell.Model.ImageModel?.GetImage(context);
        }

        /// <summary>Shows a tooltip by the mouse after a short rest; blank hides it.</summary>
        internal void ShowCellToolTip(string text)
        {
            _toolTipDelay.Stop();
            _toolTip.Hide(this);
            _cellToolTip = string.IsNullOrWhiteSpace(text) ? null : text;
            if (_cellToolTip != null)
                _toolTipDelay.Start();
        }

        private void ToolTipDelay_Tick(object sender, EventArgs e)
        {
            _toolTipDelay.Stop();
            Point mouse = PointToClient(MousePosition);
            if (_cellToolTip != null && ClientRectangle.Contains(mouse))
                _toolTip.Show(_cellToolTip, this, mouse.X, mouse.Y + Cursor.Size.Height);
        }

        /// <summary>Scrolls so a data row is fully on screen.</summary>
        internal void ScrollIntoView(int row)
        {
            if (!_vScrolls || row < FixedRows)
                return;
            int first = row - FixedRows;
            if (first < _vBar.Value)
            {
                SetVerticalValue(first);
                return;
            }
            int headerHeight = Enumerable.Range(0, FixedRows).Sum(Rows.GetHeight);
            int value = _vBar.Value;
            while (value < first && RowsHeight(FixedRows + value, row) > DataAreaHeight - headerHeight)
                value++;
            SetVerticalValue(value);
        }

        private int RowsHeight(int firstRow, int lastRow)
        {
            int height = 0;
            for (int row = firstRow; row <= lastRow; row++)
                height += Rows.GetHeight(row);
            return height;
        }

        private void SetVerticalValue(int value)
        {
            int max = Math.Max(0, _vBar.Maximum - _vBar.LargeChange + 1);
            _vBar.Value = Math.Max(0, Math.Min(max, value));
        }

        private void OnScrolled(bool vertical)
        {
            LayoutChanged();
            if (_settingBars)
                return;
            if (vertical)
                VScrollPositionChanged?.Invoke(this, new ScrollPositionChangedEventArgs());
            else
                HScrollPositionChanged?.Invoke(this, new ScrollPositionChangedEventArgs());
        }

        /// <summary>Recomputes the scroll bars and linked controls after any change of size, rows or columns.</summary>
        internal void LayoutChanged()
        {
            if (_inLayout)
            {
                _layoutAgain = true;
                return;
            }
            _inLayout = true;
            try
            {
                int passes = 0;
                do
                {
                    _layoutAgain = false;
                    UpdateScrollBars();
                    LayoutLinkedControls();
                } while (_layoutAgain && ++passes < 4);
            }
            finally
            {
                _inLayout = false;
            }
            Invalidate();
        }

        private void UpdateScrollBars()
        {
            int count = Rows.Count;
            int headerHeight = Enumerable.Range(0, Math.Min(FixedRows, count)).Sum(Rows.GetHeight);
            int dataHeight = RowsHeight(FixedRows, count - 1);
            int totalWidth = Columns.Count == 0 ? 0 : Columns.GetAbsoluteLeft(Columns.Count - 1) + Columns.DisplayWidth(Columns.Count - 1);
            int barWidth = VerticalBarWidth;
            int barHeight = SystemInformation.HorizontalScrollBarHeight;
            bool h = totalWidth > ClientSize.Width - barWidth;
            bool v = dataHeight > ClientSize.Height - (h ? barHeight : 0) - headerHeight;
            int areaWidth = Math.Max(1, ClientSize.Width - barWidth);
            int areaHeight = Math.Max(1, ClientSize.Height - (h ? barHeight : 0));

            _settingBars = true;
            try
            {
                _vScrolls = v;
                _vBar.Enabled = v;
                _vBar.SetBounds(areaWidth, 0, barWidth, areaHeight);
                // The last page holds as many of the last rows as fit, so the bar can reach the end.
                int lastPage = 0;
                for (int row = count - 1, room = areaHeight - headerHeight; v && row >= FixedRows; row--)
                {
                    room -= Rows.GetHeight(row);
                    if (room < 0 && lastPage > 0)
                        break;
                    lastPage++;
                }
                _vBar.Maximum = v ? count - FixedRows - 1 : 0;
                _vBar.LargeChange = Math.Max(1, lastPage);
                _vBar.SmallChange = 1;
                SetVerticalValue(v ? _vBar.Value : 0);

                _hBarShown = h;
                _hBar.Visible = h;
                _hBar.SetBounds(0, areaHeight, areaWidth, barHeight);
                if (h)
                {
                    _hBar.Maximum = totalWidth - 1;
                    _hBar.LargeChange = areaWidth;
                    _hBar.SmallChange = 20;
                }
                _hBar.Value = h ? Math.Min(_hBar.Value, Math.Max(0, totalWidth - areaWidth)) : 0;
            }
            finally
            {
                _settingBars = false;
            }
        }

        private void LayoutLinkedControls()
        {
            foreach (LinkedControlValue linked in LinkedControls)
            {
                if (linked.Control.IsDisposed)
                    continue;
                var shown = DisplayedRows().FirstOrDefault(r => r.Row == linked.Position.Row && r.Row >= FixedRows);
                int column = linked.Position.Column;
                if (shown.Height == 0 || !Columns[column].Visible)
                {
                    linked.Control.Location = new Point(-linked.Control.Width, -linked.Control.Height);
                    continue;
                }
                int left = Columns.GetAbsoluteLeft(column) - HorizontalOffset;
                linked.Control.SetBounds(left, shown.Top, Columns[column].Width, shown.Height);
            }
        }

        private void DataSource_ListChanged(object sender, ListChangedEventArgs e)
        {
            if (e.ListChangedType != ListChangedType.ItemChanged)
                Rows.ResetHeights();
            Selection.Trim();
            LayoutChanged();
        }

        protected override void OnSizeChanged(EventArgs e)
        {
            LayoutChanged();
            base.OnSizeChanged(e);
        }

        protected override void OnFontChanged(EventArgs e)
        {
            base.OnFontChanged(e);
            LayoutChanged();
        }

        protected override void OnPaint(PaintEventArgs e)
        {
            Graphics g = e.Graphics;
            g.Clear(BackColor);
            int areaWidth = DataAreaWidth;
            g.SetClip(new Rectangle(0, 0, areaWidth, DataAreaHeight));
            using (var gridPen = new Pen(SystemColors.ControlLight))
            {
                foreach (var shown in DisplayedRows())
                {
                    bool selected = shown.Row >= FixedRows && Selection.IsSelectedRow(shown.Row);
                    for (int column = 0; column < Columns.Count; column++)
                    {
                        if (!Columns[column].Visible)
                            continue;
                        int left = Columns.GetAbsoluteLeft(column) - HorizontalOffset;
                        int width = Columns[column].Width;
                        if (left >= areaWidth || left + width <= 0 || width == 0)
                            continue;
                        var bounds = new Rectangle(left, shown.Top, width, shown.Height);
                        GetCellContent(shown.Row, column, out Cell view, out string text, out Image image);
                        view.Draw(g, bounds, text, image, selected, this);
                        if (shown.Row >= FixedRows)
                        {
                            g.DrawLine(gridPen, bounds.Right - 1, bounds.Top, bounds.Right - 1, bounds.Bottom - 1);
                            g.DrawLine(gridPen, bounds.Left, bounds.Bottom - 1, bounds.Right - 1, bounds.Bottom - 1);
                        }
                    }
                    if (shown.Row == Selection.FocusedRow && Focused)
                    {
                        int right = Columns.GetAbsoluteRight(Columns.Count - 1) - VerticalBarWidth - HorizontalOffset;
                        ControlPaint.DrawFocusRectangle(g, new Rectangle(-HorizontalOffset, shown.Top, right + HorizontalOffset, shown.Height));
                    }
                }
            }
            g.ResetClip();
            base.OnPaint(e);
        }

        protected override void OnGotFocus(EventArgs e)
        {
            base.OnGotFocus(e);
            Invalidate();
        }

        protected override void OnLostFocus(EventArgs e)
        {
            base.OnLostFocus(e);
            Invalidate();
        }

        /// <summary>Column whose right edge lies under the mouse in a header row, or -1.</summary>
        private int ResizeGripAt(int x, int y)
        {
            int? row = Rows.RowAtPoint(y);
            if (!row.HasValue || row.Value >= FixedRows)
                return -1;
            for (int column = Columns.Count - 1; column >= 0; column--)
            {
                if (!Columns[column].Visible)
                    continue;
                int right = Columns.GetAbsoluteLeft(column) + Columns[column].Width - HorizontalOffset;
                if (Math.Abs(x - right) <= ResizeGrip)
                    return column;
            }
            return -1;
        }

        protected override void OnMouseDown(MouseEventArgs e)
        {
            Focus();
            if (e.Button == MouseButtons.Left)
            {
                _resizeColumn = ResizeGripAt(e.X, e.Y);
                if (_resizeColumn >= 0)
                {
                    _resizeStartX = e.X;
                    _resizeStartWidth = Columns[_resizeColumn].Width;
                }
                else
                {
                    int? row = Rows.RowAtPoint(e.Y);
                    if (row.HasValue && row.Value >= FixedRows)
                        MoveTo(row.Value, ModifierKeys);
                }
            }
            base.OnMouseDown(e);
        }

        protected override void OnMouseMove(MouseEventArgs e)
        {
            if (_resizeColumn >= 0)
            {
                DataGridColumn column = Columns[_resizeColumn];
                int width = Math.Max(column.MinimalWidth, Math.Min(column.MaximalWidth, _resizeStartWidth + e.X - _resizeStartX));
                Columns.SetWidth(_resizeColumn, width);
            }
            else
            {
                bool onGrip = ResizeGripAt(e.X, e.Y) >= 0;
                if (onGrip && _cursorBeforeGrip == null)
                {
                    _cursorBeforeGrip = Cursor;
                    Cursor = Cursors.VSplit;
                }
                else if (!onGrip && _cursorBeforeGrip != null)
                {
                    Cursor = _cursorBeforeGrip;
                    _cursorBeforeGrip = null;
                }
                int? row = Rows.RowAtPoint(e.Y);
                int? column = Columns.ColumnAtPoint(e.X);
                Position? cell = row.HasValue && column.HasValue ? new Position(row.Value, column.Value) : (Position?)null;
                if (!cell.Equals(_mouseCell))
                {
                    MouseLeaveCell();
                    _mouseCell = cell;
                    RunControllers(cell, true);
                }
            }
            base.OnMouseMove(e);
        }

        protected override void OnMouseUp(MouseEventArgs e)
        {
            if (_resizeColumn >= 0)
            {
                _resizeColumn = -1;
            }
            else if (e.Button == MouseButtons.Left && EnableSort && _dataSource != null)
            {
                int? row = Rows.RowAtPoint(e.Y);
                int? column = Columns.ColumnAtPoint(e.X);
                if (row.HasValue && row.Value < FixedRows && column.HasValue)
                    SortBy(Columns[column.Value]);
            }
            base.OnMouseUp(e);
        }

        protected override void OnMouseLeave(EventArgs e)
        {
            // A tooltip window opening under Mono raises a leave while the mouse is still over the grid.
            if (!ClientRectangle.Contains(PointToClient(MousePosition)))
            {
                MouseLeaveCell();
                ShowCellToolTip(null);
            }
            base.OnMouseLeave(e);
        }

        protected override void OnMouseWheel(MouseEventArgs e)
        {
            if (_vScrolls)
                SetVerticalValue(_vBar.Value - e.Delta / 120 * SystemInformation.MouseWheelScrollLines);
            base.OnMouseWheel(e);
        }

        private void MouseLeaveCell()
        {
            RunControllers(_mouseCell, false);
            _mouseCell = null;
        }

        private void RunControllers(Position? position, bool enter)
        {
            if (!position.HasValue || position.Value.Column >= Columns.Count)
                return;
            DataGridColumn column = Columns[position.Value.Column];
            ColumnCell cell = position.Value.Row < FixedRows ? column.HeaderCell : column.DataCell;
            var context = new CellContext(this, position.Value, cell);
            foreach (var controller in cell.Controllers)
            {
                if (enter)
                    controller.OnMouseEnter(context, EventArgs.Empty);
                else
                    controller.OnMouseLeave(context, EventArgs.Empty);
            }
        }

        /// <summary>Selects a data row as a click or arrow key does: Shift extends from the last row clicked, Ctrl
        /// toggles one row, otherwise the row alone is selected; the row gets the focus.</summary>
        private void MoveTo(int row, Keys modifiers)
        {
            bool multi = Selection.EnableMultiSelection;
            if (multi && (modifiers & Keys.Shift) != 0 && _anchorRow >= FixedRows && _anchorRow < Rows.Count)
            {
                Selection.ResetSelection(true);
                Selection.SelectRange(new Range(new Position(_anchorRow, 0), new Position(row, 0)), true);
            }
            else if (multi && (modifiers & Keys.Control) != 0)
            {
                Selection.SelectRow(row, !Selection.IsSelectedRow(row));
                _anchorRow = row;
            }
            else
            {
                Selection.ResetSelection(false);
                Selection.SelectRow(row, true);
                _anchorRow = row;
            }
            Selection.FocusRow(row);
        }

        private void SortBy(DataGridColumn column)
        {
            SortingRangeRows?.Invoke(this, new SortRangeRowsEventArgs());
            _sortAscending = _sortField != column.PropertyName || !_sortAscending;
            _sortField = column.PropertyName;
            _dataSource.DataView.Sort = column.PropertyName + (_sortAscending ? " ASC" : " DESC");
            SortedRangeRows?.Invoke(this, new SortRangeRowsEventArgs());
        }

        protected override bool IsInputKey(Keys keyData)
        {
            switch (keyData & Keys.KeyCode)
            {
                case Keys.Up:
                case Keys.Down:
                case Keys.PageUp:
                case Keys.PageDown:
                    return true;
            }
            return base.IsInputKey(keyData);
        }

        protected override void OnKeyDown(KeyEventArgs e)
        {
            int count = Rows.Count;
            if (count > FixedRows)
            {
                int focused = Selection.FocusedRow < FixedRows ? FixedRows - 1 : Selection.FocusedRow;
                int page = Math.Max(1, GetVisibleRows(false).Count - FixedRows);
                int target;
                switch (e.KeyCode)
                {
                    case Keys.Up: target = focused - 1; break;
                    case Keys.Down: target = focused + 1; break;
                    case Keys.PageUp: target = focused - page; break;
                    case Keys.PageDown: target = focused + page; break;
                    default: target = int.MinValue; break;
                }
                if (target != int.MinValue)
                {
                    MoveTo(Math.Max(FixedRows, Math.Min(count - 1, target)), e.Modifiers & Keys.Shift);
                    e.Handled = true;
                }
            }
            if (e.Control && e.KeyCode == Keys.C && ClipboardMode == ClipboardMode.Copy)
                CopySelectedRows();
            base.OnKeyDown(e);
        }

        /// <summary>Puts the selected rows on the clipboard as the text of their shown cells, tab separated.</summary>
        private void CopySelectedRows()
        {
            var text = new StringBuilder();
            foreach (int row in Selection.GetSelectionRegion().GetRowsIndex())
            {
                var cells = new List<string>();
                for (int column = 0; column < Columns.Count; column++)
                {
                    if (!Columns[column].Visible)
                        continue;
                    GetCellContent(row, column, out Cell view, out string cellText, out Image image);
                    cells.Add(cellText ?? string.Empty);
                }
                text.AppendLine(string.Join("\t", cells));
            }
            if (text.Length > 0)
                Clipboard.SetText(text.ToString());
        }

        protected override void Dispose(bool disposing)
        {
            if (disposing)
            {
                if (_dataSource != null)
                    _dataSource.ListChanged -= DataSource_ListChanged;
                _toolTipDelay.Dispose();
                _toolTip.Dispose();
            }
            base.Dispose(disposing);
        }
    }
}
