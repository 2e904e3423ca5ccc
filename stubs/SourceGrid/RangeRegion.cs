// Stand-in for SourceGrid.RangeRegion (SourceGrid library): the selected rows of a grid.
namespace SourceGrid
{
    public class RangeRegion
    {
        private readonly int[] _rows;

        public RangeRegion(int[] rows)
        {
            _rows = rows;
        }

        /// <summary>The selected grid rows in ascending order.</summary>
        public int[] GetRowsIndex() => _rows;
    }
}
