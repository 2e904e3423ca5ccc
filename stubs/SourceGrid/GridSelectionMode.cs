// Stand-in for SourceGrid.GridSelectionMode (SourceGrid library): this grid selects whole rows.
namespace SourceGrid
{
    public enum GridSelectionMode
    {
        Row
    }
}
