// Stand-in for SourceGrid.DataGridColumns (SourceGrid library): the columns of a DataGrid, their widths and where they
// lie on screen. Hidden columns take no room.
using System;
using System.Collections;
using System.Collections.Generic;

namespace SourceGrid
{
    public class DataGridColumns : IEnumerable<DataGridColumn>
    {
        private readonly DataGrid _grid;
        private readonly List<DataGridColumn> _columns = new List<DataGridColumn>();

        internal DataGridColumns(DataGrid grid)
        {
            _grid = grid;
        }

        public event EventHandler<ColumnInfoEventArgs> ColumnWidthChanged;

        public int Count => _columns.Count;

        public DataGridColumn this[int index] => _columns[index];

        public DataGridColumn Add(string propertyName, string caption, Type dataType)
        {
            var column = new DataGridColumn(_grid, _columns.Count, propertyName, caption, dataType);
            _columns.Add(column);
            _grid.LayoutChanged();
            return column;
        }

        /// <summary>Sets the width and raises ColumnWidthChanged when it changed.</summary>
        public void SetWidth(int column, int width)
        {
            DataGridColumn col = _columns[column];
            width = Math.Max(0, width);
            if (col.Width == width)
                return;
            col.Width = width;
            _grid.LayoutChanged();
            ColumnWidthChanged?.Invoke(this, new ColumnInfoEventArgs(col));
        }

        /// <summary>Left edge of a column in grid coordinates (before horizontal scrolling).</summary>
        internal int GetAbsoluteLeft(int column)
        {
            int left = 0;
            for (int i = 0; i < column; i++)
                if (_columns[i].Visible)
                    left += _columns[i].Width;
            return left;
        }

        internal int DisplayWidth(int column) => _columns[column].Visible ? _columns[column].Width : 0;

        /// <summary>
        /// Room the grid takes from the control's width up to the right edge of the column, before horizontal
        /// scrolling; the vertical scroll bar's room counts too, so columns stretched to the control end at the bar.
        /// </summary>
        public int GetAbsoluteRight(int column) => GetAbsoluteLeft(column) + DisplayWidth(column) + _grid.VerticalBarWidth;

        /// <summary>GetAbsoluteRight as the grid is scrolled now.</summary>
        public int GetRight(int column) => GetAbsoluteRight(column) - _grid.HorizontalOffset;

        /// <summary>The visible column under a client x coordinate, or null past the last column.</summary>
        public int? ColumnAtPoint(int x)
        {
            int absoluteX = x + _grid.HorizontalOffset;
            for (int i = 0; i < _columns.Count; i++)
            {
                int left = GetAbsoluteLeft(i);
                if (_columns[i].Visible && absoluteX >= left && absoluteX < left + _columns[i].Width)
                    return i;
            }
            return null;
        }

        public IEnumerator<DataGridColumn> GetEnumerator() => _columns.GetEnumerator();

        IEnumerator IEnumerable.GetEnumerator() => GetEnumerator();
    }
}
