// Stand-in for SourceGrid.CellContext (SourceGrid library): the grid, position and column cell that models and
// controllers are called for.
using SourceGrid.Cells;

namespace SourceGrid
{
    public class CellContext
    {
        public CellContext(DataGrid grid, Position position, ColumnCell cell)
        {
            Grid = grid;
            Position = position;
            Cell = cell;
        }

        public DataGrid Grid { get; }

        public Position Position { get; }

        public ColumnCell Cell { get; }
    }
}
