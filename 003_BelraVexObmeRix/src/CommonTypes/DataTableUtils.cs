/*
 * The .plog message table: its columns, its primary key and the conversion between its rows and
 * ErrorInfo. The column order is fixed: the error list reads columns 0-8 by position
 * (GridColumnIndexes), writes CodeCurrent as column 11 and Retired as column 16, and its row
 * filters use the names (Level, Analyzer, Project, Retired, FalseAlarm, ErrorCode, ...). A message
 * is identified by line, message and file (in that key order, as Common.RemoveRowFromTableByErrorInfo
 * expects); the same message reported for another project adds that project to the row's Project
 * field, where the names are joined by '%'. File names are stored as ApplicationSettings makes
 * them relative (|?| for SourceTreeRoot). The metadata table holds one row: solution path, IDE
 * version, plog version and modification date.
 */
using System;
using System.Collections.Generic;
using System.Data;
using System.IO;
using System.Linq;

namespace BelraVex.ObmeRix.CommonTypes
{
    public static class DataTableUtils
    {
        public const uint CurrentPlogVersion = 3;

        private const char ProjectNamesSeparator = '%';

        /// <summary>
        /// Gives the two empty tables their columns and names and stops the view from offering a
        /// new row.
        /// </summary>
        public static void CreateEVBENORDataTable(DataTable messagesTable, DataTable metaTable, DataView messagesView)
        {
            messagesTable.TableName = DataTableNames.MessageTableName;
            DataColumnCollection columns = messagesTable.Columns;
            columns.Add("FavIcon", typeof(bool));                                    // 0
            columns.Add("Level", typeof(uint));                                      // 1
            DataColumn order = columns.Add("DefaultOrder", typeof(int));             // 2
            order.AutoIncrement = true;
            order.AutoIncrementSeed = 1;
            columns.Add("ErrorCode", typeof(string));                                // 3
            columns.Add("Message", typeof(string));                                  // 4
            columns.Add("Project", typeof(string)).DefaultValue = string.Empty;      // 5
            columns.Add("ShortFile", typeof(string));                                // 6
            columns.Add("Line", typeof(int));                                        // 7
            columns.Add("FalseAlarm", typeof(bool)).DefaultValue = false;            // 8
            columns.Add("File", typeof(string));                                     // 9
            columns.Add("CodePrev", typeof(uint)).DefaultValue = 0u;                 // 10
            columns.Add("CodeCurrent", typeof(uint)).DefaultValue = 0u;              // 11
            columns.Add("CodeNext", typeof(uint)).DefaultValue = 0u;                 // 12
            columns.Add("TrialMessage", typeof(bool)).DefaultValue = false;          // 13
            columns.Add("Analyzer", typeof(int)).DefaultValue = (int)AnalyzerType.Unknown; // 14
            columns.Add("LineExtension", typeof(string)).DefaultValue = string.Empty; // 15
            columns.Add("Retired", typeof(bool)).DefaultValue = false;               // 16
            SetPrimaryKey(messagesTable);

            metaTable.TableName = DataTableNames.MetaTableName;
            metaTable.Columns.Add("SolutionPath", typeof(string));
            metaTable.Columns.Add("SolutionVersion", typeof(string));
            metaTable.Columns.Add("PlogVersion", typeof(uint));
            metaTable.Columns.Add("ModificationDate", typeof(DateTime));

            messagesView.AllowNew = false;
        }

        /// <summary>
        /// Sets line, message and file as the key of a message table (e.g. one made by
        /// DataView.ToTable, which does not copy the key).
        /// </summary>
        public static void SetPrimaryKey(DataTable messagesTable)
        {
            messagesTable.PrimaryKey = new[] { messagesTable.Columns["Line"], messagesTable.Columns["Message"], messagesTable.Columns["File"] };
        }

        /// <summary>The key values of a message row, in the order of SetPrimaryKey.</summary>
        public static object[] GetPrimaryKey(this DataRow row)
        {
            return new[] { row["Line"], row["Message"], row["File"] };
        }

        /// <summary>
        /// Adds the message as a new row and returns true; a message the table already holds only
        /// gets the projects it lacks added, and false is returned.
        /// </summary>
        public static bool AppendErrorInfoToDataTable(DataTable table, ErrorInfo errorInfo, ApplicationSettings settings)
        {
            string fileName = settings.TransformPathToRelative(errorInfo.FileName);

            DataRow existing = table.Rows.Find(new object[] { errorInfo.LineNumber, errorInfo.Message, fileName });
            if (existing != null)
            {
                List<string> projects = SplitProjectNames(existing["Project"] as string);
                int count = projects.Count;
                foreach (string project in errorInfo.ProjectNames)
                {
                    if (!string.IsNullOrEmpty(project) && !projects.Contains(project))
                        projects.Add(project);
                }
                if (projects.Count != count)
                    existing["Project"] = string.Join(ProjectNamesSeparator.ToString(), projects.ToArray());
                return false;
            }

            DataRow row = table.NewRow();
            row["Level"] = errorInfo.Level;
            row["ErrorCode"] = errorInfo.ErrorCode;
            row["Message"] = errorInfo.Message;
            row["Project"] = string.Join(ProjectNamesSeparator.ToString(), errorInfo.ProjectNames.Where(p => !string.IsNullOrEmpty(p)).ToArray());
            row["ShortFile"] = GetShortFileName(fileName);
            row["Line"] = errorInfo.LineNumber;
            row["FalseAlarm"] = errorInfo.FalseAlarmMark;
            row["File"] = fileName;
            row["CodePrev"] = errorInfo.CodePrev;
            row["CodeCurrent"] = errorInfo.CodeCurrent;
            row["CodeNext"] = errorInfo.CodeNext;
            row["TrialMessage"] = errorInfo.TrialMode;
            row["Analyzer"] = (int)errorInfo.AnalyzerType;
            row["LineExtension"] = errorInfo.LineNumberExtension ?? string.Empty;
            row["Retired"] = errorInfo.IsRetired;
            table.Rows.Add(row);
            return true;
        }

        /// <summary>
        /// The message of a row; the file name stays as stored (relative), the project field
        /// becomes the list of project names.
        /// </summary>
        public static ErrorInfo ConvertDataRowtoErrorInfo(DataRow row)
        {
            ErrorInfo errorInfo = new ErrorInfo();
            errorInfo.Level = Field(row, "Level", 0u);
            errorInfo.ErrorCode = Field(row, "ErrorCode", string.Empty);
            errorInfo.Message = Field(row, "Message", string.Empty);
            errorInfo.ProjectNames = SplitProjectNames(Field(row, "Project", string.Empty));
            errorInfo.FileName = Field(row, "File", string.Empty);
            errorInfo.LineNumber = Field(row, "Line", 0);
            errorInfo.FalseAlarmMark = Field(row, "FalseAlarm", false);
            errorInfo.CodePrev = Field(row, "CodePrev", 0u);
            errorInfo.CodeCurrent = Field(row, "CodeCurrent", 0u);
            errorInfo.CodeNext = Field(row, "CodeNext", 0u);
            errorInfo.TrialMode = Field(row, "TrialMessage", false);
            errorInfo.AnalyzerType = (AnalyzerType)Field(row, "Analyzer", (int)AnalyzerType.Unknown);
            errorInfo.LineNumberExtension = Field(row, "LineExtension", string.Empty);
            errorInfo.IsRetired = Field(row, "Retired", false);
            return errorInfo;
        }

        /// <summary>The messages of all rows, without the false alarms if excludeFalseAlarms.</summary>
        public static List<ErrorInfo> TransformTableToList(DataTable table, bool excludeFalseAlarms)
        {
            List<ErrorInfo> result = new List<ErrorInfo>(table.Rows.Count);
            foreach (DataRow row in table.Rows)
            {
                if (row.RowState == DataRowState.Deleted)
                    continue;

                ErrorInfo errorInfo = ConvertDataRowtoErrorInfo(row);
                if (excludeFalseAlarms && errorInfo.FalseAlarmMark)
                    continue;
                result.Add(errorInfo);
            }
            return result;
        }

        /// <summary>
        /// Brings the rows of an older plog (read into the current columns) up to the current
        /// version: columns the old file lacked get their defaults, missing short names and orders
        /// are filled in, file names relative to the plog's folder are made absolute, and the
        /// metadata row gets the current version.
        /// </summary>
        public static void UpgradePlog(DataTable messagesTable, DataTable metaTable, string plogPath)
        {
            string plogFolder = Path.GetDirectoryName(Path.GetFullPath(plogPath));
            int order = 0;
            foreach (DataRow row in messagesTable.Rows)
            {
                if (row.RowState != DataRowState.Deleted && row["DefaultOrder"] != DBNull.Value)
                    order = Math.Max(order, (int)row["DefaultOrder"]);
            }

            foreach (DataRow row in messagesTable.Rows)
            {
                if (row.RowState == DataRowState.Deleted)
                    continue;

                foreach (DataColumn column in messagesTable.Columns)
                {
                    if (row[column] == DBNull.Value && column.DefaultValue != DBNull.Value)
                        row[column] = column.DefaultValue;
                }

                if (row["DefaultOrder"] == DBNull.Value)
                    row["DefaultOrder"] = ++order;

                string fileName = row["File"] as string;
                if (!string.IsNullOrEmpty(fileName) && !fileName.StartsWith(ApplicationSettings.SourceTreeRootMarker) && !Path.IsPathRooted(fileName))
                {
                    fileName = Path.GetFullPath(Path.Combine(plogFolder, fileName));
                    row["File"] = fileName;
                }
                if (row["ShortFile"] == DBNull.Value && fileName != null)
                    row["ShortFile"] = GetShortFileName(fileName);
            }

            if (metaTable.Rows.Count > 0)
                metaTable.Rows[0]["PlogVersion"] = CurrentPlogVersion;
        }

        /// <summary>The file name after the last \ or / (paths may come from either system).</summary>
        private static string GetShortFileName(string fileName)
        {
            return fileName.Substring(fileName.LastIndexOfAny(new[] { '\\', '/' }) + 1);
        }

        private static List<string> SplitProjectNames(string projects)
        {
            if (string.IsNullOrEmpty(projects))
                return new List<string>();
            return projects.Split(new[] { ProjectNamesSeparator }, StringSplitOptions.RemoveEmptyEntries).ToList();
        }

        private static T Field<T>(DataRow row, string column, T defaultValue)
        {
            object value = row[column];
            return value == DBNull.Value ? defaultValue : (T)Convert.ChangeType(value, typeof(T));
        }
    }
}
