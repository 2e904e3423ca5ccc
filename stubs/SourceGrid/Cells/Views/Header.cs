// Stand-in for SourceGrid.Cells.Views.Header (SourceGrid library): a raised header cell in control colours.
using System.Drawing;
using System.Windows.Forms;

namespace SourceGrid.Cells.Views
{
    public class Header : Cell
    {
        protected override Color DefaultBackColor(Control grid) => SystemColors.Control;

        protected override Color DefaultForeColor(Control grid) => SystemColors.ControlText;

        protected override void DrawBackground(Graphics g, Rectangle bounds, Color back)
        {
            base.DrawBackground(g, bounds, back);
            ControlPaint.DrawBorder3D(g, bounds, Border3DStyle.RaisedInner);
        }
    }
}
