// Stand-in for SourceGrid.DataGridColumn (SourceGrid library): one column of a bound DataGrid — the field it shows,
// its caption, width limits, visibility, its header and data cells, and the conditions that change the data view.
using System;
using System.Collections.Generic;
using SourceGrid.Cells;
using SourceGrid.Cells.Views;
using SourceGrid.Conditions;

namespace SourceGrid
{
    public class DataGridColumn
    {
        private readonly DataGrid _grid;
        private bool _visible = true;

        internal DataGridColumn(DataGrid grid, int index, string propertyName, string caption, Type dataType)
        {
            _grid = grid;
            Index = index;
            PropertyName = propertyName;
            Caption = caption;
            DataType = dataType;
        }

        public int Index { get; }

        /// <summary>The bound field (DataView column name) the data cells show.</summary>
        public string PropertyName { get; }

        public string Caption { get; }

        public Type DataType { get; }

        public int Width { get; internal set; } = 80;

        public int MinimalWidth { get; set; } = 10;

        public int MaximalWidth { get; set; } = int.MaxValue;

        public bool Visible
        {
            get { return _visible; }
            set
            {
                _visible = value;
                _grid.LayoutChanged();
            }
        }

        public ColumnCell HeaderCell { get; } = new ColumnCell(new ColumnHeader());

        public ColumnCell DataCell { get; } = new ColumnCell(new Cell());

        public List<ICondition> Conditions { get; } = new List<ICondition>();
    }
}
