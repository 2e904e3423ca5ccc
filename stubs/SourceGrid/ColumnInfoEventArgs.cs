// Stand-in for SourceGrid.ColumnInfoEventArgs (SourceGrid library): names the column whose width changed.
using System;

namespace SourceGrid
{
    public class ColumnInfoEventArgs : EventArgs
    {
        public ColumnInfoEventArgs(DataGridColumn column)
        {
            Column = column;
        }

        public DataGridColumn Column { get; }
    }
}
