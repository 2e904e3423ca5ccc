// Stand-in for SourceGrid.Cells.Views.ColumnHeaderSolidBack (SourceGrid library): a flat column header in its own
// back colour, edged by one line.
using System.Drawing;
using System.Windows.Forms;

namespace SourceGrid.Cells.Views
{
    public class ColumnHeaderSolidBack : Cell
    {
        protected override void DrawBackground(Graphics g, Rectangle bounds, Color back)
        {
            base.DrawBackground(g, bounds, back);
            ControlPaint.DrawBorder(g, bounds, SystemColors.ControlDark, ButtonBorderStyle.Solid);
        }
    }
}
