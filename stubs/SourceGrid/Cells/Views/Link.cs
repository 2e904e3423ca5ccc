// Stand-in for SourceGrid.Cells.Views.Link (SourceGrid library): a cell drawn as a hyperlink.
using System.Drawing;
using System.Windows.Forms;

namespace SourceGrid.Cells.Views
{
    public class Link : Cell
    {
        protected override Color DefaultForeColor(Control grid) => Color.Blue;
    }
}
