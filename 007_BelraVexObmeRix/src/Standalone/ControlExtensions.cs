/*
 * Checks whether the screen cursor lies over a control by converting the cursor position to client
 * coordinates and comparing it with the control's size, edges included.
 */
using System.Windows.Forms;
using System.Drawing;

namespace BelraVex.ObmeRix.Standalone
{
    public static class ControlExtensions
    {
        public static bool IsMouseOverControl(this Control control)
        {
            Point positionOverControl = control.PointToClient(Control.MousePosition);
            return positionOverControl.X >= 0 && positionOverControl.Y >= 0 && positionOverControl.X <= control.Width && positionOverControl.Y <= control.Height;
        }
    }
}
