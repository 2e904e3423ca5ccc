/*
 * Cell value source for the line column. It maps the grid row to its data row and shows the Line
 * number, adding a trailing (...) when LineExtension holds text, so 42 becomes 42 (...). A missing
 * data row gives null. A Line value that is not a boxed int throws, which is reported to the
 * internal error handler and also gives null.
 */
using System;
using SourceGrid.Cells.Models;
using SourceGrid;
using System.Data;

namespace BelraVex.ObmeRix.UI.DynamicErrorList
{
    class EVBENORLineNumberValueModel : IValueModel
    {
        DataGrid grid;
        Object Value;

        public EVBENORLineNumberValueModel(DataGrid curgrid)
        {
            grid = curgrid;
        }

        #region IValueModel Members

        public object GetValue(CellContext cellContext)
        {
            try
            {
                DataRowView currRow = (DataRowView)grid.Rows.IndexToDataSourceRow(cellContext.Position.Row);

                if (currRow == null) return null;

                int lineNumber = (int)currRow["Line"];
                string str = currRow["LineExtension"] as string;
                string result = !String.IsNullOrEmpty(str) ? String.Format("{0} (...)", lineNumber) : lineNumber.ToString();

                return result;
            }
            catch (Exception exc)
            {
                Utility.ProcessInternalError(exc);
                return null; // err
            }
        }

        public void SetValue(CellContext cellContext, Object value)
        {
            this.Value = value;
        }

        #endregion
    }
}
