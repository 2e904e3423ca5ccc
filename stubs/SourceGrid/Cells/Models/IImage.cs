// Stand-in for SourceGrid.Cells.Models.IImage (SourceGrid library): supplies the image a cell shows.
using System.Drawing;

namespace SourceGrid.Cells.Models
{
    public interface IImage : IModel
    {
        Image GetImage(CellContext cellContext);
    }
}
