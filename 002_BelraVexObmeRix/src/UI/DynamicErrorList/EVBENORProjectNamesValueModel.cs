/*
 * Cell value source for the project column. It maps the grid row to its data row through the grid
 * given to the constructor and shows the Project text with each % replaced by a comma and space,
 * so A%B becomes A, B. A missing data row or a non-string value gives null, and an exception is
 * reported and also gives null.
 */
using System;
using SourceGrid;
using System.Data;

namespace BelraVex.ObmeRix.UI.DynamicErrorList
{
    class EVBENORProjectNamesValueModel : SourceGrid.Cells.Models.IValueModel
    {
        DataGrid grid;
        Object Value;

        public EVBENORProjectNamesValueModel(DataGrid curgrid)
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

                string projectNames = currRow["Project"] as string;
                if (projectNames == null)
                    return null;

                string words = projectNames.Replace('%'.ToString(), ", ");
                return words;
            }
            catch (Exception exc)
            {
                Utility.ProcessInternalError(exc);
                return null; // err
            }
        }

        public void SetValue(CellContext cellContext, object value)
        {
            this.Value = value;
        }

        #endregion
    }
}
