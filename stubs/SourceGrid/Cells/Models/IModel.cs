// Stand-in for SourceGrid.Cells.Models.IModel (SourceGrid library): any model a column cell takes.
namespace SourceGrid.Cells.Models
{
    public interface IModel
    {
    }
}
