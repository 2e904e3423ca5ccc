// Stand-in for SourceGrid.Cells.Views.ColumnHeader (SourceGrid library): the system-styled (raised) column header.
namespace SourceGrid.Cells.Views
{
    public class ColumnHeader : Header
    {
    }
}
