// Stand-in for SourceGrid.Position (SourceGrid library): a cell's grid row and column.
namespace SourceGrid
{
    public struct Position
    {
        public Position(int row, int column)
        {
            Row = row;
            Column = column;
        }

        public int Row { get; }

        public int Column { get; }
    }
}
