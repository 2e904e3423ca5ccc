// Stand-in for SourceGrid.Cells.Models.IToolTipText (SourceGrid library): supplies a cell's tooltip.
namespace SourceGrid.Cells.Models
{
    public interface IToolTipText : IModel
    {
        string GetToolTipText(CellContext cellContext);
    }
}
