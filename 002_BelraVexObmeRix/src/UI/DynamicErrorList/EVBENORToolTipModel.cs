/*
 * Supplies tooltip text for each grid cell from the row's underlying data, choosing the rule by
 * the cell's column position. The model keeps no per-grid state and reads the grid from each cell
 * context, so one shared instance is exposed through Default. Columns without their own rule, rows
 * with no data row, and project cells without a % separator fall through to an empty string. A
 * line cell without extra text returns null instead.
 */
using System;
using SourceGrid.Cells.Models;
using SourceGrid;

namespace BelraVex.ObmeRix.UI.DynamicErrorList
{
    class EVBENORToolTipModel : IToolTipText
    {
        static EVBENORToolTipModel _default = new EVBENORToolTipModel();
        public static EVBENORToolTipModel Default
        {
            get { return _default; }
        }

        #region IToolTipText Members

        public string GetToolTipText(CellContext cellContext)
        {
            DataGrid grid = (DataGrid)cellContext.Grid;

            System.Data.DataRowView currRow = (System.Data.DataRowView)(grid.Rows.IndexToDataSourceRow(cellContext.Position.Row));
            if (currRow != null)
            {
                // Item 15 of the row view is read as text: a non-empty value gives the expand
                // hint, and otherwise null means no tooltip.
                if (cellContext.Position.Column == GridColumnIndexes.Line) // Line
                {
                    string str = currRow[15] as string;
                    if (!String.IsNullOrEmpty(str))
                        return Resources.ClickToExpand;

                    return null;
                }

                // An unset favourite flag (DBNull) or false gives the add hint; true gives the
                // remove hint.
                if (cellContext.Position.Column == GridColumnIndexes.FavIcon) // FavIcon
                {
                    if (currRow.Row.ItemArray[GridColumnIndexes.FavIcon] == DBNull.Value)
                        return Resources.ToolTip_FavICon;

                    bool fav = (bool)currRow.Row.ItemArray[GridColumnIndexes.FavIcon];
                    if (!fav)
                        return Resources.ToolTip_FavICon;
                    else
                        return Resources.ToolTip_FavICon_Rem;
                }

                // Project lists joined by % are shown as comma-separated names, so A%B becomes A,
                // B. A single name falls through to the later checks and ends with an empty
                // string.
                if (cellContext.Position.Column == GridColumnIndexes.Project) // Project
                {
                    string projectNames = currRow.Row.ItemArray[GridColumnIndexes.Project] as string;
                    if (!string.IsNullOrEmpty(projectNames))
                    {
                        if (projectNames.Contains('%'.ToString()))
                        {
                            return projectNames.Replace('%'.ToString(), ", ");
                        }
                    }
                }

                // The level is unboxed as uint, so the stored value must be exactly a uint; levels
                // outside 0 to 3 give an empty tooltip.
                if (cellContext.Position.Column == GridColumnIndexes.Level) // Level
                {
                    uint level = (uint)(currRow.Row.ItemArray[GridColumnIndexes.Level]);

                    switch (level)
                    {
                    case 0: return "Analyzer's Fail";
                    case 1: return "High Severity Warning (Level 1)";
                    case 2: return "Medium Severity Warning (Level 2)";
                    case 3: return "Low Severity Warning (Level 3)";
                    default: return string.Empty;
                    }
                }

                // An error code equal to the renew marker, ignoring case, gets the renew tooltip;
                // any other non-empty code gets the general error-code tooltip.
                if (cellContext.Position.Column == GridColumnIndexes.ErrorCode) // ErrorCode
                {
                    string Message = (string)currRow.Row.ItemArray[GridColumnIndexes.ErrorCode];
                    if (string.IsNullOrEmpty(Message))
                        return string.Empty;

                    if (!Message.Equals(Resources.RenewMarker, StringComparison.InvariantCultureIgnoreCase))
                        return Resources.ToolTip_ErrorCode;

                    return Resources.Tooltip_Renew;
                }

                if (cellContext.Position.Column == GridColumnIndexes.FalseAlarm) // FalseAlarm
                {
                    // Only a true flag has a tooltip; false falls through to the final empty
                    // string.
                    bool falseAlarm = (bool)currRow.Row.ItemArray[GridColumnIndexes.FalseAlarm];
                    if (falseAlarm)
                        return Resources.ToolTip_FalseAlarm;
                }

                if (cellContext.Position.Column == GridColumnIndexes.ShortFile) // ShortFileName
                {
                    // Item 9 is converted to an absolute path for the tooltip. If the result
                    // equals the row's Order number as text, a fixed resource message replaces it.
                    string fullpath = SettingsManager.Instance.Settings.TransformPathToAbsolute((string)currRow.Row.ItemArray[9]);
                    if (fullpath == ((int)currRow.Row.ItemArray[GridColumnIndexes.Order]).ToString())
                        fullpath = Resources.TrialPointsSpent;

                    return fullpath;
                }
            }

            return String.Empty;
        }

        #endregion
    }
}
