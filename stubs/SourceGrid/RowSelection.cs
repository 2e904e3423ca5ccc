// Stand-in for SourceGrid's row selection (SourceGrid library, DataGrid.Selection): the selected grid rows and the
// focused row. Header rows are never selected.
using System.Collections.Generic;
using System.Linq;

namespace SourceGrid
{
    public class RowSelection
    {
        private readonly DataGrid _grid;
        private readonly SortedSet<int> _rows = new SortedSet<int>();

        internal RowSelection(DataGrid grid)
        {
            _grid = grid;
        }

        public bool EnableMultiSelection { get; set; }

        /// <summary>Grid row holding the focus, or -1.</summary>
        internal int FocusedRow { get; private set; } = -1;

        public void SelectRow(int row, bool select)
        {
            if (row < _grid.FixedRows || row >= _grid.Rows.Count)
                return;
            if (select)
            {
                if (!EnableMultiSelection)
                    _rows.Clear();
                _rows.Add(row);
            }
            else
            {
                _rows.Remove(row);
            }
            _grid.Invalidate();
        }

        public void SelectRange(Range range, bool select)
        {
            int first = System.Math.Min(range.Start.Row, range.End.Row);
            int last = System.Math.Max(range.Start.Row, range.End.Row);
            for (int row = first; row <= last; row++)
                SelectRow(row, select);
        }

        /// <summary>Moves the focus to a row and scrolls it into view.</summary>
        public void FocusRow(int row)
        {
            if (row < _grid.FixedRows || row >= _grid.Rows.Count)
                return;
            FocusedRow = row;
            _grid.ScrollIntoView(row);
            _grid.Invalidate();
        }

        public void ResetSelection(bool maintainFocus)
        {
            _rows.Clear();
            if (!maintainFocus)
                FocusedRow = -1;
            _grid.Invalidate();
        }

        public bool IsSelectedRow(int row) => _rows.Contains(row);

        public RangeRegion GetSelectionRegion() => new RangeRegion(_rows.ToArray());

        /// <summary>Drops rows the bound data no longer has.</summary>
        internal void Trim()
        {
            _rows.RemoveWhere(row => row >= _grid.Rows.Count);
            if (FocusedRow >= _grid.Rows.Count)
                FocusedRow = -1;
        }
    }
}
