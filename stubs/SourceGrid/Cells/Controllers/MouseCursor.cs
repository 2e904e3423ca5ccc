// Stand-in for SourceGrid.Cells.Controllers.MouseCursor (SourceGrid library): shows a cursor over the cell and puts
// the grid's own cursor back when the mouse leaves.
using System;
using System.Windows.Forms;

namespace SourceGrid.Cells.Controllers
{
    public class MouseCursor : ControllerBase
    {
        public static readonly MouseCursor Hand = new MouseCursor(Cursors.Hand, true);

        private readonly bool _applyOnMouseEnter;
        private Cursor _previous;

        public MouseCursor(Cursor cursor, bool applyOnMouseEnter)
        {
            Cursor = cursor;
            _applyOnMouseEnter = applyOnMouseEnter;
        }

        public Cursor Cursor { get; set; }

        public override void OnMouseEnter(CellContext sender, EventArgs e)
        {
            if (_applyOnMouseEnter)
                ApplyCursor(sender, e);
        }

        public override void OnMouseLeave(CellContext sender, EventArgs e)
        {
            ResetCursor(sender, e);
        }

        public void ApplyCursor(CellContext sender, EventArgs e)
        {
            if (_previous == null)
                _previous = sender.Grid.Cursor;
            sender.Grid.Cursor = Cursor;
        }

        public void ResetCursor(CellContext sender, EventArgs e)
        {
            if (_previous == null)
                return;
            sender.Grid.Cursor = _previous;
            _previous = null;
        }
    }
}
