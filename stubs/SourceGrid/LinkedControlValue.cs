// Stand-in for SourceGrid.LinkedControlValue (SourceGrid library): a control the grid keeps laid over one cell.
using System.Windows.Forms;

namespace SourceGrid
{
    public class LinkedControlValue
    {
        public LinkedControlValue(Control control, Position position)
        {
            Control = control;
            Position = position;
        }

        public Control Control { get; }

        public Position Position { get; }
    }
}
