/*
 * Shows a hand cursor over error-code cells with a non-blank code and over line cells whose row
 * has a LineExtension, and restores the cursor when the mouse leaves. Cells that map to no data
 * row are left alone.
 */
using System;
using System.Windows.Forms;
using System.Runtime.InteropServices;
using SourceGrid.Cells.Controllers;
using SourceGrid;
using SourceGrid.Cells;

namespace BelraVex.ObmeRix.UI.DynamicErrorList {
  [ComVisible(false)]
  public class EVBENORCursorController: MouseCursor  {
    public EVBENORCursorController(Cursor cursor, bool applyOnMouseEnter): base(cursor, applyOnMouseEnter) { }

    /// <summary>
    /// Other columns keep whatever cursor is already shown, since ApplyCursor is not called for
    /// them.
    /// </summary>
    public override void OnMouseEnter(CellContext sender, EventArgs e) {
      int rowIndex = sender.Position.Row;
      System.Data.DataRowView row = (System.Data.DataRowView)((SourceGrid.DataGrid)sender.Grid).Rows.IndexToDataSourceRow(rowIndex);
      if (row == null) {
        return ;
      }

      int columnIndex = sender.Position.Column;

      if(columnIndex == GridColumnIndexes.ErrorCode) {
        if(!string.IsNullOrWhiteSpace(row["ErrorCode"] as string)) {
          Cursor = Cursors.Hand;
          ApplyCursor(sender, e);
        }
      } else if (columnIndex == GridColumnIndexes.Line) {
        if(!string.IsNullOrEmpty(row["LineExtension"] as string)) {
          Cursor = Cursors.Hand;
          ApplyCursor(sender, e);
        }
      }
    }

    public override void OnMouseLeave(CellContext sender, EventArgs e) {
      ResetCursor(sender, e);
    }
  }
}
