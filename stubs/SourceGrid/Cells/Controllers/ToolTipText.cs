// Stand-in for SourceGrid.Cells.Controllers.ToolTipText (SourceGrid library): shows the tooltip of the cell's
// IToolTipText model while the mouse is over the cell, and the grid's own ToolTipText elsewhere.
using System;

namespace SourceGrid.Cells.Controllers
{
    public class ToolTipText : ControllerBase
    {
        public static readonly ToolTipText Default = new ToolTipText();

        public override void OnMouseEnter(CellContext sender, EventArgs e)
        {
            string text = sender.Cell.Model.ToolTipModel?.GetToolTipText(sender);
            if (!string.IsNullOrEmpty(text))
                sender.Grid.ShowCellToolTip(text);
        }

        public override void OnMouseLeave(CellContext sender, EventArgs e)
        {
            sender.Grid.ShowCellToolTip(sender.Grid.ToolTipText);
        }
    }
}
