/*
 * Shows a hand cursor over error-grid cells that have something to open, and restores the cursor
 * when the mouse leaves. On entry it looks up the cell's data row. In the Line column, the hand
 * appears only when the row's LineExtension is non-empty. In the MessageCode column, it appears
 * only when ErrorCode is non-blank.
 */
using System;
using System.Windows.Forms;

using SourceGrid.Cells.Controllers;
using System.Runtime.InteropServices;

namespace BelraVex.ObmeRix.UI.DynamicErrorList
{
	[ComVisible(false)]
	public class EVBENORCursorController : MouseCursor
  {
		// Methods
    public EVBENORCursorController(Cursor cursor, bool applyOnMouseEnter) : base(cursor, applyOnMouseEnter)
    {
    }

    public override void OnMouseEnter(SourceGrid.CellContext sender, EventArgs e)
    {
      // This maps the grid's visual row to its data-source row; when no data row is found, the
      // default cursor stays.
      System.Data.DataRowView row = (System.Data.DataRowView)((SourceGrid.DataGrid)sender.Grid).Rows.IndexToDataSourceRow(sender.Position.Row);
      if (row == null)
        return;

      switch (sender.Position.Column)
      {
        case (int) EVBENORErrorProps.Line:
          int line = (int) row["Line"];
          // The `as string` cast turns DBNull or non-string values into null, so those rows keep
          // the default cursor.
          if (!string.IsNullOrEmpty(row["LineExtension"] as string))
          {
            this.Cursor = Cursors.Hand;
            this.ApplyCursor(sender, e);
          }
          break;

        case (int) EVBENORErrorProps.MessageCode:
          string messageCode = row["ErrorCode"] as string;
          if (!string.IsNullOrWhiteSpace(messageCode))
          {
            this.Cursor = Cursors.Hand;
            this.ApplyCursor(sender, e);
          }

          break;
      }
    }

    public override void OnMouseLeave(SourceGrid.CellContext sender, EventArgs e)
    {
      this.ResetCursor(sender, e);
    }
  }
}
