// Stand-in for SourceGrid.Cells.Controllers.ControllerBase (SourceGrid library): behaviour a column cell adds when
// the mouse enters or leaves it.
using System;

namespace SourceGrid.Cells.Controllers
{
    public class ControllerBase
    {
        public virtual void OnMouseEnter(CellContext sender, EventArgs e)
        {
        }

        public virtual void OnMouseLeave(CellContext sender, EventArgs e)
        {
        }
    }
}
