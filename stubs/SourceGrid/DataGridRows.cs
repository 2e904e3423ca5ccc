// Stand-in for SourceGrid.DataGridRows (SourceGrid library): the rows of a DataGrid — the fixed header rows, then
// one row for each row of the bound view — with their heights and where they lie on screen.
using System;
using System.Collections.Generic;
using System.Drawing;
using System.Linq;
using SourceGrid.Cells.Views;

namespace SourceGrid
{
    public class DataGridRows
    {
        private readonly DataGrid _grid;
        private readonly Dictionary<int, int> _heights = new Dictionary<int, int>();

        internal DataGridRows(DataGrid grid)
        {
            _grid = grid;
        }

        public int Count => _grid.FixedRows + (_grid.DataSource?.Count ?? 0);

        internal int DefaultHeight => _grid.Font.Height + 6;

        /// <summary>The bound row (a DataRowView) shown in a grid row; null for header rows and past the end.</summary>
        public object IndexToDataSourceRow(int index)
        {
            int position = index - _grid.FixedRows;
            var source = _grid.DataSource;
            return source == null || position < 0 || position >= source.Count ? null : source[position];
        }

        /// <summary>Position of a bound row in the view (grid row minus the header rows), or -1.</summary>
        public int DataSourceRowToIndex(object row) => _grid.DataSource?.IndexOf(row) ?? -1;

        public int GetHeight(int row) => _heights.TryGetValue(row, out int height) ? height : DefaultHeight;

        public void SetHeight(int row, int height)
        {
            if (GetHeight(row) == height)
                return;
            _heights[row] = height;
            _grid.LayoutChanged();
        }

        /// <summary>
        /// Height the row's cells need between two columns (hidden columns skipped); with useColumnWidth, wrapping
        /// text is measured at its column's width, else on one line.
        /// </summary>
        public int MeasureRowHeight(int row, bool useColumnWidth, int startColumn, int endColumn)
        {
            int height = 0;
            for (int column = Math.Max(0, startColumn); column <= endColumn && column < _grid.Columns.Count; column++)
            {
                if (!_grid.Columns[column].Visible)
                    continue;
                _grid.GetCellContent(row, column, out Cell view, out string text, out Image image);
                int width = useColumnWidth ? _grid.Columns[column].Width : int.MaxValue / 2;
                height = Math.Max(height, view.MeasureHeight(text, image, width, _grid));
            }
            return height == 0 ? DefaultHeight : height;
        }

        public void AutoSizeRow(int row) => AutoSizeRow(row, true, 0, _grid.Columns.Count - 1);

        /// <summary>Sets the row's height to MeasureRowHeight; rows outside the grid are left alone.</summary>
        public void AutoSizeRow(int row, bool useColumnWidth, int startColumn, int endColumn)
        {
            if (row < 0 || row >= Count)
                return;
            SetHeight(row, MeasureRowHeight(row, useColumnWidth, startColumn, endColumn));
        }

        /// <summary>The grid row under a client y coordinate (header rows included), or null below the last row.</summary>
        public int? RowAtPoint(int y)
        {
            foreach (var shown in _grid.DisplayedRows())
                if (y >= shown.Top && y < shown.Top + shown.Height)
                    return shown.Row;
            return null;
        }

        /// <summary>The last data row on screen (partly shown included), or null when none is.</summary>
        public int? LastVisibleScrollableRow
        {
            get
            {
                int? last = null;
                foreach (var shown in _grid.DisplayedRows())
                    if (shown.Row >= _grid.FixedRows)
                        last = shown.Row;
                return last;
            }
        }

        /// <summary>Forgets measured heights of data rows, whose indexes now point at other bound rows.</summary>
        internal void ResetHeights()
        {
            foreach (int row in _heights.Keys.Where(row => row >= _grid.FixedRows).ToList())
                _heights.Remove(row);
        }
    }
}
