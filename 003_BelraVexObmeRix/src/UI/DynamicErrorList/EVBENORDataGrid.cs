/*
 * Extends the SourceGrid data grid for the error list: it keeps one column stretched so the
 * columns fill the control, re-measures the heights of rows on screen, and restores the selected
 * data rows after a sort. Initialize must run first, because it stores the expected column count,
 * the column to stretch and the row sizing switch, and it hooks every handler. Paint, size, scroll
 * and column-width events all lead into StretchToControl and AutoSizeVisibleRows. The width
 * handler acts only after the first paint that sees the full column set has raised the
 * fully-painted flag. The cell model classes map each grid row back to its DataRowView to supply
 * text, tooltips and icons for each column.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using SourceGrid;
using System.Windows.Forms;
using SourceGrid.Cells.Editors;

using System.Runtime.InteropServices;
using System.Drawing;
using SourceGrid.Cells.Views;
using System.Data;
using System.Drawing.Drawing2D;
using SourceGrid.Cells.Models;
using SourceGrid.Cells;
using SourceGrid.Cells.Controllers;

namespace BelraVex.ObmeRix.UI.DynamicErrorList
{
  /// <summary>
  /// Stretching keeps the right edge of the last column two pixels inside the control. Most
  /// handlers pass exceptions to Utility.ProcessInternalError rather than letting them escape.
  /// </summary>
  [ComVisible(false)]
  public class EVBENORDataGrid : SourceGrid.DataGrid {

    /// <summary>
    /// When false, AutoSizeVisibleRows does nothing, so row heights stay as they were set.
    /// </summary>
    private bool _autoSizeRows;
    /// <summary>
    /// Stretching and width handling are skipped while the grid holds any other number of columns.
    /// </summary>
    private int _expectedColumnCount;
    /// <summary>
    /// Set once, by the first paint that sees the full column set, and never reset.
    /// </summary>
    private bool _controlFullyPainted;
    /// <summary>
    /// Column that size and scroll changes widen or narrow so the columns fill the control.
    /// </summary>
    private int _stretchableColumnIndex;
    
    /// <summary>
    /// Must run once before the grid is used; a second call would hook every handler a second time.
    /// </summary>
    public void Initialize(int expectedColumnCount, 
       int stretchableColumnIndex,
       bool autoSizeRows) {
      _expectedColumnCount = expectedColumnCount;      
      _stretchableColumnIndex = stretchableColumnIndex;
      _autoSizeRows = autoSizeRows;            
      
     SelectionMode = GridSelectionMode.Row;
      Selection.EnableMultiSelection = true;
      
      SubscribeHandlers();
    }

    /// <summary>
    /// The Paint handler later unhooks itself; the other handlers stay hooked for the life of the
    /// grid.
    /// </summary>
    private void SubscribeHandlers() {
      this.Paint += EVBENORDataGrid_Paint;

      this.Columns.ColumnWidthChanged += this.Columns_ColumnWidthChanged;
      this.VScrollPositionChanged += this.EVBENORDataGrid_VScrollPositionChanged;
      this.HScrollPositionChanged += this.EVBENORDataGrid_HScrollPositionChanged;
      this.SizeChanged += EVBENORDataGrid_SizeChanged;
      this.SortedRangeRows += EVBENORDataGrid_SortedRangeRows;
      this.SortingRangeRows += EVBENORDataGrid_SortingRangeRows;
      this.MouseDown += EVBENORErrorList_MouseDown;
    }

    /// <summary>
    /// On a right click, a selection that already contains the clicked row is kept, so a multi-row
    /// selection survives; otherwise only the clicked row is selected.
    /// </summary>
    void EVBENORErrorList_MouseDown(object sender, MouseEventArgs e) {
      try {
        if (e.Button == System.Windows.Forms.MouseButtons.Right) {
          int? whatRowSelect = this.Rows.RowAtPoint(e.Y);
          // Value throws InvalidOperationException when no row lies under the click, and the empty
          // catch below turns that case into a no-op.
          int rowIndex = whatRowSelect.Value;
          foreach (int rowIndexSelected in this.Selection.GetSelectionRegion().GetRowsIndex()) {
            if (rowIndexSelected == rowIndex) {
              return;
            }
          }
          this.Selection.ResetSelection(false);
          this.Selection.SelectRow(rowIndex, true);
        }
      } catch (System.InvalidOperationException){
      } catch (Exception ex) {
        Utility.ProcessInternalError(ex);
      }
    }

    /// <summary>
    /// Tells callers whether the first full paint has happened, which is when column width handling
    /// starts.
    /// </summary>
    public bool ControlFullyPainted {
      get { return _controlFullyPainted; }
    }



    /// <summary>
    /// Data rows that were selected when the sort began, filled by SortingRangeRows; null until the
    /// first sort starts.
    /// </summary>
    object[] SelectedRowsBeforeSort;
    /// <summary>
    /// Restores the selection by data row rather than by grid index, because sorting moves rows to
    /// new indexes.
    /// </summary>
    void EVBENORDataGrid_SortedRangeRows(object sender, SortRangeRowsEventArgs e) {
      try{
        // Sorting changes which rows are on screen, so heights are measured again before the
        // selection is restored.
        AutoSizeVisibleRows();

        if (SelectedRowsBeforeSort.Length == 0) {
          return;
        }

        Selection.ResetSelection(true);

        // The data-source position plus one gives the grid row. Example: a row now at data
        // position 4 is focused as grid row 5.
        Selection.FocusRow(Rows.DataSourceRowToIndex(SelectedRowsBeforeSort[0]) + 1);

        // Every row selected before the sort is selected again at its new index, including the row
        // that was just focused.
        foreach (System.Data.DataRowView oSelected in SelectedRowsBeforeSort) {
          Selection.SelectRow(Rows.DataSourceRowToIndex(oSelected) + 1, true);
        }
      } catch (System.Exception ex) {
        Utility.ProcessInternalError(ex);
      }
    }

    /// <summary>
    /// Runs before the rows move, so SelectedDataRows still lists the rows that were selected
    /// before the sort.
    /// </summary>
    void EVBENORDataGrid_SortingRangeRows(object sender, SortRangeRowsEventArgs e) {
      SelectedRowsBeforeSort   = SelectedDataRows;
    }

    /// <summary>
    /// A resize changes the width to fill, so the stretch column is refit and the rows are
    /// re-measured with the realignment loop.
    /// </summary>
    void EVBENORDataGrid_SizeChanged(object sender, EventArgs e) {
      StretchToControl(_stretchableColumnIndex);
      AutoSizeVisibleRows(true);
    }

    /// <summary>
    /// Horizontal scrolling only refits the stretch column.
    /// </summary>
    void EVBENORDataGrid_HScrollPositionChanged(object sender, ScrollPositionChangedEventArgs e) {
      StretchToControl(_stretchableColumnIndex);
    }

    /// <summary>
    /// Vertical scrolling brings other rows into view, so their heights are measured.
    /// </summary>
    void EVBENORDataGrid_VScrollPositionChanged(object sender, ScrollPositionChangedEventArgs e) {
      AutoSizeVisibleRows();
    }

    /// <summary>
    /// Lets a neighbour take up a column drag: widening a column refits the column to its right,
    /// while the last two columns are refit themselves.
    /// </summary>
    void Columns_ColumnWidthChanged(object sender, ColumnInfoEventArgs e) {
      try {
        // Width changes that come before the first full paint with all columns are ignored.
        if ((this.Columns.Count == this._expectedColumnCount) && (_controlFullyPainted)) {
          // Only a visible column that is wider than its minimum is refit; a column at its minimum
          // gets only the row re-measure below.
          if (this.Columns[e.Column.Index].Visible &&
            (e.Column.Width > e.Column.MinimalWidth)) { // else user pulled other direction..

            if (e.Column.Index == this.Columns.Count - 1) {
              StretchToControl(e.Column.Index);
            } else if (e.Column.Index == this.Columns.Count - 2) {
              StretchToControl(e.Column.Index);
            } else {
              StretchToControl(e.Column.Index + 1);
            }

            // If the neighbour stopped at its minimal width and the grid still overflows, the
            // changed column itself is refit. Example: control 800, right edge 900, column 400
            // gives 800 - 900 + 400 - 2 = 298.
            int gridWidth = this.Columns.GetAbsoluteRight(this.Columns.Count - 1);
            int controlWidth = this.Size.Width;

            if (gridWidth > controlWidth - 2) {
              StretchToControl(e.Column.Index);
            }
          }

          AutoSizeVisibleRows();
        }
      } catch (Exception ex) {
        Utility.ProcessInternalError(ex);
      }
    }


    /// <summary>
    /// Refits the stretch column on every paint until a paint sees the full column set. That paint
    /// raises the fully-painted flag and unhooks this handler, so later paints skip it.
    /// </summary>
    private void EVBENORDataGrid_Paint(object sender, PaintEventArgs e) {
      try {
        StretchToControl(_stretchableColumnIndex);

        if ((this.Columns.Count == this._expectedColumnCount) 
            && (!_controlFullyPainted)) {
          _controlFullyPainted = true;
          this.Paint -= EVBENORDataGrid_Paint;
        } 
      } catch (Exception ex) {
        Utility.ProcessInternalError(ex);
      }
    }

    /// <summary>
    /// Shows or hides a column, sets its width and minimum, saves the settings, then refits the
    /// Message column and re-measures the rows.
    /// </summary>
    public void SetColumnVisibility(int columnIndex, int columnWidth, bool showColumn) {
      int commonColumnMinWidth = 30;

      if (this.Columns.Count > columnIndex + 1) {
        // Pins the next column's minimum at its current width; after Level or FalseAlarm the pin
        // stays, and for other columns it is released to 30 below.
        this.Columns[columnIndex + 1].MinimalWidth = this.Columns[columnIndex + 1].Width;
      }

      this.Columns[columnIndex].Visible = showColumn;

      if (this.Columns[columnIndex].Visible) {
          this.Columns[columnIndex].MinimalWidth = columnWidth;
          this.Columns.SetWidth(columnIndex, columnWidth);
          // A column whose maximal width equals the given width stays locked at that width; any
          // other column can later be narrowed to 30. Example: width 24 with MaximalWidth 24 keeps
          // a minimum of 24.
          if (this.Columns[columnIndex].MaximalWidth != columnWidth) {
              this.Columns[columnIndex].MinimalWidth = commonColumnMinWidth;
          }
      }

      int LevelColumn = GridColumnIndexes.Level;
      int FalseAlarmColumn = GridColumnIndexes.FalseAlarm;

      // Releases the pin unless the changed column is Level or FalseAlarm, whose next column keeps
      // its current width as its minimum.
      if (this.Columns.Count > columnIndex + 1 
          && columnIndex != FalseAlarmColumn && columnIndex != LevelColumn) {
        this.Columns[columnIndex + 1].MinimalWidth = commonColumnMinWidth;
      }

      // Settings are saved on every visibility change, before the refit.
      SettingsManager.Instance.Save(string.Empty);

      // Message takes up the space that was freed or taken; StretchToControl moves on to the next
      // column if Message is hidden.
      StretchToControl(GridColumnIndexes.Message);
      AutoSizeVisibleRows();
    }

    public void AutoSizeVisibleRows() {
      AutoSizeVisibleRows(false);
    }

    /// <summary>
    /// Fits the heights of on-screen rows to their content. With needReAlignment, the pass repeats
    /// while the last visible row's measured height differs from its current height, up to 8
    /// passes.
    /// </summary>
    public void AutoSizeVisibleRows(bool needReAlignment) {
      // Invoke blocks until the UI thread has run the same call, so callers on other threads see
      // it finish synchronously.
      if (InvokeRequired) {
        Invoke(new Action<bool>(AutoSizeVisibleRows), new object[]{needReAlignment});
        return;
      }

      try {
        if (this.DataSource != null) {
          if (_autoSizeRows) {
            bool anyMeasureMistakes = false;
            int tryNumber = 0;

            do {
              // The visible rows are read again on each pass, because resizing changes which rows
              // fit on screen.
              List<int> visibleRows = this.GetVisibleRows(true);
              foreach (int i in visibleRows) {
                // Measures across columns 1 to Count-2, so the first and last columns don't set
                // the height.
                Rows.AutoSizeRow(i, true, 1, Columns.Count - 2);
              }

              // When more than one row is visible, the row just below the last visible one is
              // sized too, across all columns.
              if ((visibleRows.Count > 1) && (visibleRows[visibleRows.Count - 1] + 1 < Rows.Count)) {
                this.Rows.AutoSizeRow(visibleRows[visibleRows.Count - 1] + 1);
              }

              if (needReAlignment) {
                // Each pass starts clean, so only a mismatch found in this pass forces another
                // one; without realignment the flag stays false and there is one pass.
                anyMeasureMistakes = false;

                List<int> visibleColumns = this.GetVisibleColumns(true);
                visibleColumns.Sort();
                // With no visible columns nothing can be measured, so the method stops after the
                // first sizing pass.
                if (visibleColumns.Count == 0) {
                  return;
                }

                int firstVisibleColumn = visibleColumns[0];
                int lastVisibleColumn = visibleColumns[visibleColumns.Count - 1];

                //AutoSize Last visible row
                int? lastVisibleScrollableRow = this.Rows.LastVisibleScrollableRow;
                // Header rows, whose index is below FixedRows, are not checked; with FixedRows 1,
                // row 0 is skipped.
                if (lastVisibleScrollableRow.HasValue && lastVisibleScrollableRow.Value > this.FixedRows - 1) {
                  int oldRowHeight = Rows.GetHeight(lastVisibleScrollableRow.Value);
                  int measuredRowHeight = Rows.MeasureRowHeight(lastVisibleScrollableRow.Value, true, firstVisibleColumn, lastVisibleColumn);
                  // A different measured height triggers another pass. Example: current 20,
                  // measured 34. tryNumber counts these mismatches, so the loop ends after at most
                  // 8 passes.
                  if (oldRowHeight != measuredRowHeight) {
                    anyMeasureMistakes = true;
                    tryNumber++;
                  }
                }
              } // needReAlignment
            } while (tryNumber < 8 & anyMeasureMistakes);
          }
        }
      } catch (Exception ex) {
        Utility.ProcessInternalError(ex);
      }
    }

    /// <summary>
    /// Sets one column's width so the grid's right edge lands two pixels inside the control, never
    /// below that column's minimal width and never above 2000. Example: control 800, right edge
    /// 850, column 300 gives 800 - 850 + 300 - 2 = 248.
    /// </summary>
    public void StretchToControl(int ColumnToStretch) {
      try {
        if (Columns.Count == _expectedColumnCount) {
          int gridWidth = this.Columns.GetRight(this.Columns.Count - 1);
          int controlWidth = this.Size.Width;

          // Before the first full paint, a hidden target only asks for a repaint, and the Paint
          // handler then calls this method again.
          if (!_controlFullyPainted && !this.Columns[ColumnToStretch].Visible)
            Invalidate();
          // After the first full paint, a hidden target passes the stretch on to the next column,
          // by one step only.
          if (_controlFullyPainted && !Columns[ColumnToStretch].Visible)
          {
            ++ColumnToStretch;
          }

          // Column 0 is never stretched, and nothing changes when the right edge already sits two
          // pixels inside the control.
          if (ColumnToStretch < Columns.Count && ColumnToStretch > 0 && gridWidth != controlWidth - 2) {
            // The lower bound is the column's minimal width.
            int oldColumnWidth = this.Columns[ColumnToStretch].MinimalWidth;
            int newColumnWidth = controlWidth - gridWidth + this.Columns[ColumnToStretch].Width-2;


            // Clamping to the minimum can leave the grid wider than the control; the 2000 cap
            // limits how far the column grows.
            if (newColumnWidth < oldColumnWidth) {
              newColumnWidth = oldColumnWidth;
            } else if (newColumnWidth > 2000) {
              newColumnWidth = 2000;
            }


            this.Columns.SetWidth(ColumnToStretch, newColumnWidth);
          }
        }
      } catch (Exception ex) {
        Utility.ProcessInternalError(ex);
      }
    }
  }

  // Custom Cell classes:
  //--------------
  internal class EVBENORProjectNamesValueModel : SourceGrid.Cells.Models.IValueModel {
    /// <summary>
    /// Grid used to map a cell's row index back to its data row.
    /// </summary>
    private SourceGrid.DataGrid grid;
    private Object Value;

    public EVBENORProjectNamesValueModel(SourceGrid.DataGrid curgrid) {
      grid = curgrid;
    }
    /// <summary>
    /// Shows the Project field with each '%' replaced by a comma and a space, so "A%B" shows as "A,
    /// B". A cell with no data row or a non-string value shows nothing.
    /// </summary>
    public object GetValue(SourceGrid.CellContext cellContext) {
      try {
        int iRow = cellContext.Position.Row;

        System.Data.DataRowView row = (System.Data.DataRowView)grid.Rows.IndexToDataSourceRow(iRow);

        if (row == null) {
          return null;
        }

        string str = row["Project"] as string;
        if (str == null) {
          return null;
        }
        return str.Replace('%'.ToString(), ", ");
      } catch (Exception ex) {
        Utility.ProcessInternalError(ex);
        return null;
      }
    }

    public void SetValue(SourceGrid.CellContext cellContext, object p_Value) {
      Value = p_Value;
    }
  }

  //--------------
  internal class EVBENORLineNumberValueModel : SourceGrid.Cells.Models.IValueModel {
    private SourceGrid.DataGrid grid;
    private Object Value;

    public EVBENORLineNumberValueModel(SourceGrid.DataGrid curgrid) {
      grid = curgrid;
    }
    /// <summary>
    /// Shows the Line number, with " (...)" added when LineExtension is non-empty, so 42 becomes
    /// "42 (...)".
    /// </summary>
    public object GetValue(SourceGrid.CellContext cellContext) {
      try {
        int iRow = cellContext.Position.Row;

        System.Data.DataRowView row = (System.Data.DataRowView)grid.Rows.IndexToDataSourceRow(iRow);

        if (row == null) {
          return null;
        }

        // The unboxing cast needs the field to hold an int; any other value, DBNull included,
        // throws, and the cell shows nothing.
        int lineNumber = (int)row["Line"];

        return !string.IsNullOrEmpty(row["LineExtension"] as string)
                  ? string.Format("{0} (...)", lineNumber)
                  : lineNumber.ToString();
      } catch (Exception ex) {
        Utility.ProcessInternalError(ex);
        return null;
      }
    }

    public void SetValue(SourceGrid.CellContext cellContext, object p_Value) {
       Value = p_Value;
    }
  }

  //-----------------
  internal class EVBENORToolTipModel : SourceGrid.Cells.Models.IToolTipText {
    /// <summary>
    /// One shared instance serves every cell, since the model keeps no state.
    /// </summary>
    private static EVBENORToolTipModel _default = new EVBENORToolTipModel();
    public static EVBENORToolTipModel Default {
      get { return _default; }
    }
    /// <summary>
    /// Picks the tooltip text from the cell's column and reads the row's fields by position; fields
    /// 0, 1, 2, 3, 5 and 8 sit at the same positions as the matching grid columns. Nothing here
    /// catches exceptions, so a failed cast reaches the caller.
    /// </summary>
    public string GetToolTipText(CellContext cellContext) {
      System.Data.DataRowView row = (System.Data.DataRowView)((SourceGrid.DataGrid)cellContext.Grid).Rows.IndexToDataSourceRow(cellContext.Position.Row);
      if (row != null) {
        if (cellContext.Position.Column == GridColumnIndexes.Line) {
          // Field 15, read by position, decides whether the line cell shows the expand tooltip.
          return !string.IsNullOrEmpty(row[15] as string)
                    ? Resources.ClickToExpand
                    : null;
        } else if (cellContext.Position.Column == GridColumnIndexes.FavIcon) {
          // DBNull and false both get ToolTip_FavICon; only true gets ToolTip_FavICon_Rem.
          if (row.Row.ItemArray[0] == DBNull.Value) //Icon template
          {
            return Resources.ToolTip_FavICon;
          } else if (!(bool)row.Row.ItemArray[0]) //Empty icon
          {
            return Resources.ToolTip_FavICon;
          } else {
            return Resources.ToolTip_FavICon_Rem;
          }
        } else if (cellContext.Position.Column == GridColumnIndexes.ShortFile) {
          // Field 9 is turned into an absolute path; if the result equals field 2 as text, for
          // example both "17", the TrialPointsSpent text is shown instead.
          string fullPath = SettingsManager.Instance.Settings.TransformPathToAbsolute((string)row.Row.ItemArray[9]);
          if (fullPath == ((int)row.Row.ItemArray[2]).ToString()) {
            fullPath = Resources.TrialPointsSpent;
          }
          return fullPath;
        } else if (cellContext.Position.Column == GridColumnIndexes.ErrorCode) {
          string err = (string)row.Row.ItemArray[3];
          if (string.IsNullOrEmpty(err)) {
            return string.Empty;
          } else {
            // A case-insensitive match against RenewMarker picks the renew tooltip.
            return !err.Equals(Resources.RenewMarker, StringComparison.InvariantCultureIgnoreCase)
                      ? Resources.ToolTip_ErrorCode
                      : Resources.Tooltip_Renew;
          }
        } else if (cellContext.Position.Column == GridColumnIndexes.FalseAlarm) {
          // When the flag is false, the case falls through to the empty string at the end.
          if ((bool)row.Row.ItemArray[8]) {
            return Resources.ToolTip_FalseAlarm;
          }
        } else if (cellContext.Position.Column == GridColumnIndexes.Project) {
          string str = row.Row.ItemArray[5] as string;
          if (!string.IsNullOrEmpty(str)) {
            // A single project gets no tooltip; only a '%'-joined list is shown, as a
            // comma-separated list.
            if (str.Contains('%'.ToString())) {
              return str.Replace('%'.ToString(), ", ");
            }
          }
        } else if (cellContext.Position.Column == GridColumnIndexes.Level) {
            // Unboxing to uint needs the field to hold a uint; levels outside 0 to 3 get an empty
            // tooltip.
            switch ((uint)row.Row.ItemArray[1]) {
                case 0:
                    return "Analyzer's Fail";
                case 1:
                    return "High Severity Warning (Level 1)";
                case 2:
                    return "Medium Severity Warning (Level 2)";
                case 3:
                    return "Low Severity Warning (Level 3)";
            }
        }
      }
      return string.Empty;
    }
  }

  //---------------------
  internal class EVBENORImageModel : SourceGrid.Cells.Models.IImage, SourceGrid.Cells.Models.IValueModel {
    /// <summary>
    /// Picks which column's image or value this instance supplies, with one instance for each
    /// column name.
    /// </summary>
    private string ColumnName;

    public EVBENORImageModel(string ColumnName) {
      this.ColumnName = ColumnName;
    }
    
    /// <summary>
    /// Only the ErrorCode column yields a value, field 3 of the data row; other columns yield an
    /// empty string.
    /// </summary>
    public object GetValue(CellContext cellContext) {
      if (ColumnName == "ErrorCode") {
        return ((System.Data.DataRowView)((SourceGrid.DataGrid)cellContext.Grid).Rows.IndexToDataSourceRow(cellContext.Position.Row)).Row.ItemArray[3];
      }

      return string.Empty;
    }

    public void SetValue(CellContext cellContext, object p_Value) {}

    public System.Drawing.Image GetImage(SourceGrid.CellContext cellContext) {
      try {
        System.Data.DataRowView row = (System.Data.DataRowView)((SourceGrid.DataGrid)cellContext.Grid).Rows.IndexToDataSourceRow(cellContext.Position.Row);

        Bitmap image = null;
        // Header images are set first, but the switch below replaces them with null whenever the
        // cell maps to a data row, so they show only on cells with no data row.
        if (ColumnName == "Header_FavIcon") {
          image = Resources.favicon_header;
        }
        if (ColumnName == "Header_FalseAlarm") {
          image = Resources.Icon_FAlarm_add;
        }


        if (row != null) {
          switch (ColumnName) {
            case "FavIcon":
              // DBNull counts the same as false.
              if (row.Row.ItemArray[0] == DBNull.Value) {
                image = Resources.favicon_empty;
              } else if ((bool)row.Row.ItemArray[0]) {
                image = Resources.favicon_header;
              } else {
                image = Resources.favicon_empty;
              }
              break;
            case "Level":
              switch ((uint)row.Row.ItemArray[1]) {
                case 0:
                  image = Resources.Icon_Error_small;
                  break;
                case 1:
                  image = Resources.Icon_Warning_small_1;
                  break;
                case 2:
                  image = Resources.Icon_Warning_small_2;
                  break;
                case 3:
                  image = Resources.Icon_Warning_small_3;
                  break;
                // Unknown levels fall back to the error icon.
                default:
                  image = Resources.Icon_Error_small;
                  break;
              }
              break;
            case "FalseAlarm":
              // No image is shown when the flag is false.
              if ((bool)row.Row.ItemArray[8]) {
                image = Resources.Icon_FACheck;
              }
              break;
            default:
              image = null;
              break;
          }
          
        }
        return image;
      } catch (Exception ex) {
        Utility.ProcessInternalError(ex);
        return null;
      }
    }
  }
}
