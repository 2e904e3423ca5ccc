/*
 * Supplies icons for the favourite, level and false-alarm cells and for their headers, chosen by
 * the column name passed to the constructor. GetImage maps the grid row to its data row and picks
 * a resource bitmap from the row's item values. Header names get their header icon only when no
 * data row exists at that position. GetValue returns the error code for the ErrorCode name and an
 * empty string for every other name, and setting a value has no effect.
 */
using System;
using SourceGrid;
using System.Drawing;
using System.Data;

namespace BelraVex.ObmeRix.UI.DynamicErrorList
{
    class EVBENORImageModel : SourceGrid.Cells.Models.IImage
    {
        string ColumnName;

        public EVBENORImageModel(string ColumnName) : base()
        {
            this.ColumnName = ColumnName;
        }

        #region IImage Members

        public object GetValue(CellContext cellContext)
        {
            if (ColumnName == "ErrorCode")
            {
                DataGrid grid = (DataGrid)cellContext.Grid;
                DataRowView currRow = (DataRowView)(grid.Rows.IndexToDataSourceRow(cellContext.Position.Row));
                // Item 3 is the error code column position.
                return currRow.Row.ItemArray[3];
            }

            return String.Empty;
        }

        public void SetValue(CellContext cellContext, object value)
        {
            return;
        }

        public Image GetImage(CellContext cellContext)
        {
            try
            {
                DataGrid grid = (DataGrid)cellContext.Grid;
                DataRowView currRow = (DataRowView)(grid.Rows.IndexToDataSourceRow(cellContext.Position.Row));
                Bitmap bitmap = null;

                if (ColumnName == "Header_FavIcon") bitmap = Resources.favicon_header;
                if (ColumnName == "Header_FalseAlarm") bitmap = Resources.Icon_FAlarm_add;

                if (currRow != null)
                {
                    switch (ColumnName)
                    {
                    // A missing favourite flag or false shows the empty icon; true shows the
                    // header favourite bitmap.
                    case "FavIcon":
                        if (currRow.Row.ItemArray[0] == DBNull.Value)
                            return Resources.favicon_empty;

                        bool fav = (bool)currRow.Row.ItemArray[0];
                        if (fav)
                        {
                            bitmap = Resources.favicon_header;
                            break;
                        }

                        return Resources.favicon_empty;

                    case "Level":
                        // Levels 1 to 3 have their own warning icons, and 0 or any other value
                        // shows the error icon; the item must be a boxed uint.
                        uint level = (uint)currRow.Row.ItemArray[1];
                        switch (level)
                        {
                        case 1: return Resources.Icon_Warning_small_1;
                        case 2: return Resources.Icon_Warning_small_2;
                        case 3: return Resources.Icon_Warning_small_3;
                        default: return Resources.Icon_Error_small;
                        }

                    case "FalseAlarm":
                        // The check icon appears only for a true flag; false leaves the bitmap
                        // null.
                        bool falseAlarm = (bool)currRow.Row.ItemArray[8];
                        if (!falseAlarm)
                            break;

                        bitmap = Resources.Icon_FACheck;
                        break;

                    // Any other name, header names included, gets no image while a data row
                    // exists.
                    default:
                        return null;
                    }
                }

                return bitmap;
            }
            catch (Exception exc)
            {
                Utility.ProcessInternalError(exc);
                return null;
            }
        }

        #endregion
    }
}
