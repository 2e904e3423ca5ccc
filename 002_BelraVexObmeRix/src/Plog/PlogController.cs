using System.Data;
using System.Collections.Generic;
using System.Text;
using System;
using System.Threading;
using System.Xml;
using BelraVex.ObmeRix.CommonTypes;

namespace BelraVex.ObmeRix.Plog
{
    /// <summary>
    /// Holds the analyzer warnings in four tables owned by one PlogModel: full, suppressed,
    /// filtered (the copy bound to the grid) and a one-row metadata table. Most table-changing
    /// calls throw while a view is bound, so unbind with ResetTableBinding before they run.
    /// </summary>
    public sealed class PlogController : IDisposable
    {
        /// <summary>
        /// Position of the Retired column in the warning tables; writes through this index must
        /// agree with the "Retired" name used in filter strings.
        /// </summary>
        private const int RetiredColumnIndex = 16;
        /// <summary>
        /// Written into PlogVersion on save; a loaded log with a higher or zero version is rejected
        /// and a lower one is upgraded.
        /// </summary>
        private const uint CurrentPlogVersion = 3;

        private readonly PlogModel _model; //doesn't need initial data

        private bool disposed;
        private readonly object _locker = new object();

        private bool _retiredMessagesAreSeparated = true;
        /// <summary>
        /// Serializes AppendMessages against UpdateBindedTable so that rows are not imported into
        /// the filtered table while they are being added to the full table.
        /// </summary>
        private object _tableAppendLocker = new object();

        public PlogController()
        {
            _model = new PlogModel();
        }

        #region Properties

        /// <summary>
        /// True if retired messages are moved to separate table
        /// </summary>
        public bool RetiredMessagesAreSeparated
        {
            get
            {
                return this._retiredMessagesAreSeparated;
            }
        }

        /// <summary>
        /// True if the metatable contains a row.
        /// </summary>
        public bool IsMetadataPresent
        {
            get
            {
                return this._model.MetaTable.Rows.Count > 0;
            }
        }

        /// <summary>
        /// Number of retired messages.
        /// </summary>
        public int RetiredMessagesCount
        {
            get
            {
                if (!this._retiredMessagesAreSeparated)
                {
                    // When retired rows stay in the full table they have to be counted there by
                    // the Retired flag; otherwise every row of the suppressed table counts.
                    return (int)this._model.FullTable.Compute("Count(Analyzer)", "(Retired = 'true')");
                }
                else
                    return this._model.SuppressedTable.Rows.Count;
            }
        }

        /// <summary>
        /// Number of rows in the full table.
        /// </summary>
        public int NumberOfRows
        {
            get
            {
                return this._model.FullTable.Rows.Count;
            }
        }

        /// <summary>
        /// Number of filtered rows.
        /// </summary>
        public int FilteredRowsCount
        {
            get
            {
                // Counts the filtered table, not the full one, so the number only reflects rows
                // imported by the last generate or update.
                string expression = "(Retired <> 'true')";

                if (!SettingsManager.Instance.Settings.FalseAlarmsEnabled)
                {
                    expression += " AND (FalseAlarm <> 'true')";
                }

                return (int)this._model.FilteredTable.Compute("Count(Level)", expression);
            }
        }

        /// <summary>
        /// True if "RENEW" message is in the DataTable, case sensitive.
        /// </summary>
        public bool RenewMessageIsPresent
        {
            get
            {
                // The marker goes into the filter unescaped, so a quote inside it would break the
                // expression.
                string filter = "(ErrorCode = '" + Resources.RenewMarker + "')";
                return (int)this._model.FilteredTable.Compute("Count(ErrorCode)", filter) > 0;
            }
        }

        /// <summary>
        /// Sort string of the view, or null if there is no view.
        /// </summary>
        public String SortString
        {
            get
            {
                if (this._model.View != null)
                    return this._model.View.Sort;
                else
                    return null;
            }
        }

        /// <summary>
        /// Version of VisualStudio that was used to generate current log.
        /// </summary>
        public string IDEVersion
        {
            get
            {
                // Column 1 of the metadata row; a DBNull there gives an empty string instead of a
                // cast exception.
                if (this.IsMetadataPresent && this._model.MetaTable.Rows[0][1] != DBNull.Value)
                    return (string)this._model.MetaTable.Rows[0][1];
                else
                    return String.Empty;
            }
        }

        #endregion

        #region Data table manipulation

        /// <summary>
        /// Get messages from the current PlogController.
        /// </summary>
        /// <returns></returns>
        public List<ErrorInfo> GetMessages(bool excludeFalseAlarms = true)
        {
            return DataTableUtils.TransformTableToList(this._model.FullTable, excludeFalseAlarms);
        }


        public IList<ErrorInfo> GetSuppressedMessages()
        {
            return DataTableUtils.TransformTableToList(this._model.SuppressedTable, true);
        }

        /// <summary>
        /// Appends messages to the data tables. Thread-safe.
        /// </summary>
        /// <param name="messages"></param>
        /// <returns></returns>
        public bool AppendMessages(IEnumerable<ErrorInfo> messages, out ErrorInfo incorrectItem)
        {
            // True only when at least one non-retired warning was actually added, which is how
            // callers learn that the visible list changed.
            bool valuableMessagesAppended = false;
            incorrectItem = null;

            lock (this._tableAppendLocker)
            {
                foreach (ErrorInfo error in messages)
                {
                    try
                    {
                        // Retired warnings go to the suppressed table only in separated mode;
                        // otherwise they stay in the full table and are hidden by filters.
                        DataTable appropriateTable = this._retiredMessagesAreSeparated && error.IsRetired
                            ? this._model.SuppressedTable
                            : this._model.FullTable;

                        if (DataTableUtils.AppendErrorInfoToDataTable(appropriateTable, error, SettingsManager.Instance.Settings))
                        {
                            if (!error.IsRetired)
                            {
                                valuableMessagesAppended = true;
                            }
                        }
                    }
                    catch (ArgumentException)
                    {
                        // A rejected warning does not stop the loop; only the last rejected item
                        // is reported, so with several bad items the earlier ones are lost.
                        incorrectItem = error;
                    }
                }
            }

            return valuableMessagesAppended;
        }

        /// <summary>
        /// Removes all rows from DataTables
        /// </summary>
        public void ClearDataTables()
        {
            this._model.ClearData();
        }

        /// <summary>
        /// Removes data from metadata DataTable.
        /// </summary>
        public void ClearMetadataTable()
        {
            this._model.MetaTable.Clear();
        }

        /// <summary>
        /// After this the warning no longer appear when filtered by Analysis filter.
        /// </summary>
        public void MoveRetiredRowToSuppressedTable(DataRow bindedRow)
        {

            // Moving a single row only makes sense in separated mode; in combined mode the row has
            // to stay in the full table.
            if (!this.RetiredMessagesAreSeparated)
            {
                throw new ObmeRixException(Resources.SuppressedRowsAreNotSeparated);
            }

            // Looks up the row by primary key because the bound row belongs to the filtered table,
            // not the full one; throws if the tables have drifted apart.
            DataRow rowInOrignalTable = this.FindRowInFullTable(bindedRow);

            ErrorInfo retiredMessage = DataTableUtils.ConvertDataRowtoErrorInfo(rowInOrignalTable);

            // A row that is not marked retired is left where it is.
            if (!retiredMessage.IsRetired)
            {
                return;
            }

            // Key order must match the full table's primary key: line number, message, file name.
            object[] primaryKey = { retiredMessage.LineNumber, retiredMessage.Message, retiredMessage.FileName };

            if (this._model.FullTable.Rows.Contains(primaryKey))
            {
                // Removed before the append so the warning is never in both tables at once.
                this._model.FullTable.Rows.Remove(rowInOrignalTable);
                DataTableUtils.AppendErrorInfoToDataTable(this._model.SuppressedTable, retiredMessage, SettingsManager.Instance.Settings);
            }
        }

        /// <summary>
        /// Remove retired messages from the full table for the given project.
        /// This is requered when DataTable contains retired errors and the project
        /// was deleted from the project group.
        /// </summary>
        public void RemoveRetiredMessagesForProject(string projectName)
        {
            // Rows are deleted and re-added below, which would disturb a bound view.
            if (this._model.View != null)
            {
                throw new ObmeRixException(Resources.DataBindingStateIncorrect);
            }

            // Without escaping, a '*', '%', '[' or quote in the project name would change or break
            // the LIKE pattern.
            string escapedProjectName = EscapeLikeValue(projectName);

            //mark rows as not retired
            DataRow[] retiredRows = this._model.FullTable.Select("(Retired = 'true') AND (Project LIKE '*" + escapedProjectName + "*')");
            foreach (DataRow row in retiredRows)
            {
                // Matching retired rows already in the full table are only un-flagged, not moved.
                row[RetiredColumnIndex] = false;
            }

            //move rows from suppressedTable to FullTable
            DataRow[] rows = this._model.SuppressedTable.Select("(Project LIKE '*" + escapedProjectName + "*')");
            // In separated mode the project's suppressed rows are copied back as non-retired; in
            // combined mode they are only deleted.
            foreach (DataRow row in rows)
            {
                //move only if _retiredMessagesAreSeparated;
                //otherwise rows are already in full table
                if (this._retiredMessagesAreSeparated)
                {
                    ErrorInfo message = DataTableUtils.ConvertDataRowtoErrorInfo(row);
                    message.IsRetired = false;
                    DataTableUtils.AppendErrorInfoToDataTable(this._model.FullTable, message, SettingsManager.Instance.Settings);
                }

                this._model.SuppressedTable.Rows.Remove(row);
            }
        }

        /// <summary>
        /// Moves all retired rows into suppressed table if useSuppressedTable == true
        /// or into full table if useSuppressedTable == false.
        /// </summary>
        public void MoveAllRetiredRows(bool useSuppressedTable)
        {
            // Moving rows would leave a bound view over stale data.
            if (this._model.View != null)
                throw new ObmeRixException(Resources.DataBindingStateIncorrect);

            if (!useSuppressedTable) //--> move from suppressed TABLE TO full table
            {
                // Copies every suppressed row into the full table. The suppressed table itself is
                // not cleared here, so calling this twice in a row appends the same rows again.
                foreach (DataRow row in this._model.SuppressedTable.Rows)
                {
                    ErrorInfo message = DataTableUtils.ConvertDataRowtoErrorInfo(row);
                    DataTableUtils.AppendErrorInfoToDataTable(this._model.FullTable, message, SettingsManager.Instance.Settings);
                }
            }
            else //--> move from full table to SUPPRESSED table
            {
                // Select returns an array, so rows can be removed from the full table while this
                // loop runs.
                DataRow[] retiredRows = this._model.FullTable.Select("(Retired = 'true')");
                foreach (DataRow row in retiredRows)
                {
                    ErrorInfo message = DataTableUtils.ConvertDataRowtoErrorInfo(row);
                    DataTableUtils.AppendErrorInfoToDataTable(this._model.SuppressedTable, message, SettingsManager.Instance.Settings);
                    //delete row in error table
                    this._model.FullTable.Rows.Remove(row);
                }

            }

            // The mode flag changes only after the rows have moved; AppendMessages uses it to pick
            // the target table.
            this._retiredMessagesAreSeparated = useSuppressedTable;
        }


        #endregion

        #region Data manipulation

        /// <summary>
        /// Calculated a value, specified by the expression, using only rows from the filtered table
        /// that meets the specified predicate, if any.
        /// </summary>
        /// <param name="expression">
        /// Expression that specifies the value to compute. For a description of the syntax of this expression, see
        /// SQL Syntax in ADO.NET. DataColumn objects supply the values to be computed. If you pass a column name
        /// enclosed by brackets ([]), the expression uses the value of the column for the first row in the table.
        /// Constants are effectively converted to values in every row.
        ///</param>
        /// <param name="filter">
        /// The filter criteria for limiting values included in the computation. Passing a value of null indicates
        /// all values are needed for the calculation. If you do not pass this parameter, the filter defaults to null.
        /// Expression that specifies the filter to apply to the rows being aggregated.
        /// The syntax of this parameter is like the syntax for the DataColumn object's Expression property.
        /// If you omit the filter, all rows will be included.
        ///</param>
        /// <returns>
        /// A value resulting from the given expression evaluated on the filtered rows.
        /// </returns>
        public int CalculateMessageCount(string expression, string filter)
        {
            return (int)this._model.FilteredTable.Compute(expression, filter);
        }

        /// <summary>
        /// Returns sorted generic list of KeyValuePairs<string, DataRow>, that don't contain rows
        /// with Retired = 'true'.
        /// String key designates project name.
        /// </summary>
        public IList<KeyValuePair<string, DataRow>> GetSortedNonRetiredRows()
        {
            List<KeyValuePair<string, DataRow>> result = new List<KeyValuePair<string, DataRow>>();

            // Forced collections around building what can be a large list; they cost time on every
            // call.
            GC.Collect();

            // Rows are pre-sorted by the raw Project text, but a row with several projects is
            // split below, so the list is sorted again by key at the end.
            DataRow[] rows = this._model.FullTable.Select("(Retired <> 'true')", "Project ASC");
            foreach (DataRow row in rows)
            {
                ErrorInfo errorInfo = DataTableUtils.ConvertDataRowtoErrorInfo(row);
                if (!errorInfo.IsSuitableErrorInfo())
                {
                    continue;
                }
                // A warning that belongs to several projects appears once under each name; a
                // warning with no project is listed under NoProjectNameID.
                if (errorInfo.ProjectNames.Count == 1)
                {
                    result.Add(new KeyValuePair<string, DataRow>(errorInfo.ProjectNames[0], row));
                }
                else if (errorInfo.ProjectNames.Count > 1)
                {
                    // add separately for the every project name
                    foreach (string projectName in errorInfo.ProjectNames)
                    {
                        result.Add(new KeyValuePair<string, DataRow>(projectName, row));
                    }
                }
                else if (errorInfo.ProjectNames.Count == 0)
                {
                    result.Add(new KeyValuePair<string, DataRow>(Resources.NoProjectNameID, row));
                }
            }

            // sorting
            result.Sort((x, y) => x.Key.CompareTo(y.Key));

            GC.Collect();
            return result;
        }

        #endregion

        #region View manipulation

        /// <summary>
        /// Returns false instead of throwing when no view is bound, so callers can skip the filter
        /// quietly.
        /// </summary>
        public bool SetBindedTableFilter(string filterExpression)
        {
            if (this._model.View == null)
            {
                return false;
            }

            this._model.View.RowFilter = filterExpression;

            return true;
        }

        /// <summary>
        /// The full table's default view is what GenerateBindedTable copies, so this filter decides
        /// which rows reach the grid on the next generate.
        /// </summary>
        public void SetFullTableFilter(string filterExpression)
        {
            if (this._model.View != null)
            {
                throw new ObmeRixException(Resources.DataBindingStateIncorrect);
            }

            this._model.FullTable.DefaultView.RowFilter = filterExpression;
        }


        /// <summary>
        /// Appends new rows from full table to the filtered table with the row state
        /// attribute DataRowState.Unchanged. Before the application, you must call
        /// GenerateBindedTable(string sortString).
        /// Thread-safe.
        /// </summary>
        public void UpdateBindedTable(System.Windows.Forms.Control owner)
        {
            // Gathers missing rows under the lock on the calling thread, then imports them on the
            // UI thread, because the filtered table is bound to the grid.
            List<DataRow> rows = new List<DataRow>();

            lock (this._tableAppendLocker)
            {
                foreach (DataRowView row in this._model.FullTable.DefaultView)
                {
                    if (!this._model.FilteredTable.Rows.Contains(row.Row.GetPrimaryKey()))
                    {
                        rows.Add(row.Row);
                    }
                }
            }

            Action action = () =>
            {
                lock (this._tableAppendLocker)
                {
                    foreach (DataRow row in rows)
                    {
                        // Checked a second time because another append or update may have imported
                        // the same key between the two locks.
                        if (!this._model.FilteredTable.Rows.Contains(row.GetPrimaryKey()))
                        {
                            // ImportRow keeps the row state, so the imported rows do not show up
                            // as Added.
                            this._model.FilteredTable.ImportRow(row);
                        }
                    }
                }
            };

            if (owner.InvokeRequired)
            {
                // Invoke blocks until the UI thread has finished the import, so the method returns
                // only after the grid table is updated.
                owner.Invoke(action);
            }
            else
            {
                action();
            }

            GC.Collect();
        }

        /// <summary>
        /// Regenerates the filtered table from the full table and binds the view to it.
        /// Must be called in UI thread.
        /// </summary>
        /// <returns>Generated DataView.</returns>
        public DataView GenerateBindedTable(string sortString)
        {
            return this._model.GenerateBindedTable(sortString);
        }

        /// <summary>
        /// Must be called after changing view sort string
        /// </summary>
        public void ResetTableBinding()
        {
            this._model.ResetView();
        }

        #endregion
        /// <summary>
        /// Must be called when selecting row on the form or building tip/ziptip.
        /// Can be resource intensive.
        /// </summary>
        /// <param name="orderIndex">value of FormMain.DefaultOrderColumn content</param>
        public DataRowView FindInView(int orderIndex)
        {
            // Temporarily sorts by DefaultOrder because FindRows searches on the sort key, then
            // restores the user's sort. Throws if no view is bound.
            string buffer = this._model.View.Sort;
            this._model.View.Sort = "DefaultOrder";

            // The key is passed as its decimal string, for example order 42 becomes "42".
            DataRowView[] results = this._model.View.FindRows(orderIndex.ToString());

            this._model.View.Sort = buffer;

            return results.Length > 0 ? results[0] : null;
        }

        /// <summary>
        /// Returns the rows of the full table that match the given filter expression.
        /// </summary>
        public DataRow[] SelectRows(string filter)
        {
            return this._model.FullTable.Select(filter);
        }

        /// <summary>
        /// Modifies underlying row with the given object at the specified column index.
        /// Underlying and Table are synchronized after this.
        /// </summary>
        /// <param name="bindedRow"></param>
        /// <param name="columnIndex"></param>
        /// <param name="value"></param>
        public void ModifyUnderlyingRow(DataRow bindedRow, int columnIndex, object value)
        {
            // The bound row and the full-table row are separate copies; both have to be written or
            // the grid and the saved log disagree.
            bindedRow[columnIndex] = value;

            DataRow rowInOriginalTable = this.FindRowInFullTable(bindedRow);
            rowInOriginalTable[columnIndex] = value;
        }

        /// <summary>
        /// Removes the row of the given message from the suppressed table.
        /// </summary>
        /// <param name="suppressedMessage"></param>
        public void RemoveFromSuppressedTable(ErrorInfo suppressedMessage)
        {
            Common.RemoveRowFromTableByErrorInfo(this._model.SuppressedTable, ref suppressedMessage);
        }

        public bool RowIsPresentInTable(DataRow bindedRow)
        {
            DataRow rowInOriginalTable = this._model.FullTable.Rows.Find(bindedRow.GetPrimaryKey());
            if (rowInOriginalTable == null)
            {
                return false;
            }
            return true;
        }

        /// <summary>
        /// Finds and sorts messages according to the filter expression.
        /// Returns null if view has not been created yet or is empty.
        /// </summary>
        public List<DataRowView> GetFilteredAndSortedRows(bool matchCase, string FilterExpression)
        {
            DataView view = this._model.View;

            if (view == null)
            {
                return null;
            }
            // An empty view returns null, not an empty list, so callers must test for null in both
            // cases.
            if (view.Count == 0)
            {
                return null;
            }

            bool CaseSetting = view.Table.CaseSensitive;

            if (matchCase)
            {
                // Case sensitivity belongs to the whole table, so it is switched on only for this
                // query and restored afterwards.
                view.Table.CaseSensitive = true;
            }

            string PrevRowFilter = view.RowFilter;
            // Appends to the current filter with AND; if the current filter is empty the result
            // starts with " AND" and fails to parse.
            view.RowFilter += " AND (" + FilterExpression + ")";

            List<DataRowView> rowViews = new List<DataRowView>();

            foreach (DataRowView row in this._model.View)
            {
                rowViews.Add(row);
            }
            // The old filter is restored only after the rows have been copied; the DataRowView
            // items still point into the view.
            view.RowFilter = PrevRowFilter;

            if (matchCase)
            {
                view.Table.CaseSensitive = CaseSetting;
            }

            return rowViews;
        }


        /// <summary>
        /// Writes Plog with the specified type together with the metadata table.
        /// Also modifies SolutionVersion, PlogVersion and ModificationDate columns.
        /// </summary>
        /// <param name="projectGroupPath"></param>
        /// <param name="IDEString">IDE version.</param>
        public void WritePlog(string fileName, WriteMode type, string projectGroupPath, string IDEString)
        {

            // An existing metadata row is updated in place; with none, a new row is built from the
            // path and the plugin's IDE version.
            if (this.IsMetadataPresent)
            {
                this.ModifyMetadataTable("SolutionVersion", IDEString);
                this.ModifyMetadataTable("PlogVersion", CurrentPlogVersion);
                this.ModifyMetadataTable("ModificationDate", DateTime.UtcNow);
            }
            else
            {
                this.FillMetadataTable(projectGroupPath, ProcessingEngine.PluginInstance.GetIDEVersion());
            }

            bool needToRestoreViewFilter = false;
            string prevRowFilter = this._model.FullTable.DefaultView.RowFilter;

            // Tables are attached to a temporary DataSet only for writing and are detached
            // afterwards, so they stay owned by the model.
            DataSet set = new DataSet();

            // Readers expect the metadata table first; ReadPlog adds its tables in the same order.
            set.Tables.Add(this._model.MetaTable); //1st is always metadata table

            DataRow[] retiredRows = null;
            bool wasSeparated = this._retiredMessagesAreSeparated;
            switch (type)
            {
                case WriteMode.Full:
                    set.Tables.Add(this._model.FullTable);
                    needToRestoreViewFilter = true;
                    break;
                case WriteMode.Filtered:
                    // Throws if no view is bound. ToTable makes a copy, so the bound table is
                    // never attached to the set.
                    set.Tables.Add(this._model.View.ToTable());
                    break;
                case WriteMode.FullWithRetired:
                    {
                        // Retired rows are copied into the full table so they are saved as well.
                        if (this._retiredMessagesAreSeparated)
                        {
                            //move all retired rows into full table
                            this.MoveAllRetiredRows(false);
                        }

                        //set all rows' IsRetired property to false
                        //to be able to read the file using xml reader
                        retiredRows = this._model.FullTable.Select("(Retired = 'true')");
                        // Flags are cleared only for the write and are set back to true after it.
                        foreach (DataRow row in retiredRows)
                        {
                            if (row != null)
                                row[RetiredColumnIndex] = false;
                        }

                        set.Tables.Add(this._model.FullTable);
                        needToRestoreViewFilter = true;
                        break;
                    }
                default:
                    throw new ObmeRixException(Resources.WriteModeNotSpecified);
            }

            try
            {
                set.WriteXml(fileName, XmlWriteMode.WriteSchema);
            }
            finally
            {
                set.Tables.Clear();

                // restore filter settings
                if (needToRestoreViewFilter)
                {
                    // Attaching the full table to the DataSet can reset its default view, so the
                    // filter and AllowNew are restored.
                    this._model.FullTable.DefaultView.RowFilter = prevRowFilter;
                    this._model.FullTable.DefaultView.AllowNew = false;       // prevent the empty row on the DataGridView
                }

                if (type == WriteMode.FullWithRetired)
                {
                    //reset Retired controls back to true
                    foreach (DataRow row in retiredRows)
                    {
                        if (row != null)
                            row[RetiredColumnIndex] = true;
                    }

                    //move retired rows back into suppressed table (if they were separated before)
                    if (wasSeparated)
                    {
                        this.MoveAllRetiredRows(true);
                    }
                }
            }
        }

        /// <summary>
        /// Reads Plog from the xml file. Doesn't delete previously loaded data.
        /// </summary>
        /// <returns>Returns false if file has incorrect schema or an unsupported version.</returns>
        public bool ReadPlog(string filename, out string errorMessage, out string projectGroupPath)
        {
            // Loaded rows go straight into the full table, which must not be bound while that
            // happens.
            if (this._model.View != null)
            {
                throw new ObmeRixException(Resources.DataBindingStateIncorrect);
            }

            projectGroupPath = string.Empty;

            // Attaching the table to a DataSet can reset its default view, so the filter is saved
            // here and restored after the read.
            string filterCache = this._model.FullTable.DefaultView.RowFilter;

            XmlReadMode readMode = XmlReadMode.Auto;
            DataSet set = new DataSet();
            set.Tables.Add(this._model.MetaTable);
            set.Tables.Add(this._model.FullTable);
            // DTDs and external resolving are turned off for the file being read.
            XmlReaderSettings readerSettings = new XmlReaderSettings
            {
                DtdProcessing = DtdProcessing.Prohibit,
                XmlResolver = null
            };
            try
            {
                using (XmlReader reader = XmlReader.Create(filename, readerSettings))
                {
                    // ReadXml adds rows to the existing tables; rows with a duplicate key replace or
                    // throw according to the table rules.
                    readMode = set.ReadXml(reader);
                }
            }
            finally
            {
                // Detaches the tables so the model owns them again and the DataSet can be dropped, also when the
                // file can't be read.
                set.Tables.Clear();
            }

            this._model.FullTable.DefaultView.RowFilter = filterCache;
            this._model.FullTable.DefaultView.AllowNew = false;

            // IgnoreSchema means the file carried no schema that matched, so its rows cannot be
            // trusted.
            if (readMode == XmlReadMode.IgnoreSchema)
            {
                errorMessage = "Incorrect log format";
                return false;
            }

            // Loaded rows all land in the full table, so in separated mode the retired ones are
            // moved to the suppressed table.
            this.MoveAllRetiredRows(this._retiredMessagesAreSeparated);

            // A missing metadata row, or a missing or non-numeric version, gives 0, which is
            // reported as obsolete.
            int plogVersionInt = 0;
            if (this.IsMetadataPresent)
                int.TryParse(this._model.MetaTable.Rows[0]["PlogVersion"].ToString(), out plogVersionInt);

            if (plogVersionInt == 0 || plogVersionInt > CurrentPlogVersion)
            {
                errorMessage = Resources.ObsoleteLog;
                return false;
            }

            // An older log, for example version 2 when the current one is 3, has its rows upgraded
            // in place.
            if (plogVersionInt > 0 && plogVersionInt < CurrentPlogVersion)
            {
                // Update warnings to new version.
                DataTableUtils.UpgradePlog(this._model.FullTable, this._model.MetaTable, filename);
            }

            errorMessage = null;

            if (this.IsMetadataPresent)
            {
                projectGroupPath = (string)this._model.MetaTable.Rows[0]["SolutionPath"];
            }

            return true;
        }

        /// <summary>
        /// Tries to locate existing row with the current PK, throws an
        /// exception if not located. Uses FullTable.Rows.Find(bindedRow.GetPrimaryKey()).
        /// </summary>
        /// <param name="bindedRow"></param>
        /// <returns>The row of the full table.</returns>
        private DataRow FindRowInFullTable(DataRow bindedRow)
        {
            DataRow result = this._model.FullTable.Rows.Find(bindedRow.GetPrimaryKey());
            if (result == null)
            {
                throw new ObmeRixException(Resources.DataSourceOutOfSync);
            }
            return result;
        }

        /// <summary>
        /// Escapes text for a DataColumn LIKE pattern: '*', '%', '[' and ']' are wrapped in
        /// brackets and a quote is doubled. For example "a*b'c" becomes "a[*]b''c". Null or empty
        /// input is returned as it is.
        /// </summary>
        private static string EscapeLikeValue(string value)
        {
            if (string.IsNullOrEmpty(value))
            {
                return value;
            }

            StringBuilder builder = new StringBuilder(value.Length);
            foreach (char c in value)
            {
                if (c == '*' || c == '%' || c == '[' || c == ']')
                    builder.Append('[').Append(c).Append(']');
                else if (c == '\'')
                    builder.Append("''");
                else
                    builder.Append(c);
            }
            return builder.ToString();
        }

        #region Metadata Table Manipulation

        /// <summary>
        /// Fills the metadata table with a single row.
        /// </summary>
        public void FillMetadataTable(string SolPath, string Ver)
        {
            this._model.FillMetadataTable(SolPath, Ver);
        }

        /// <summary>
        /// If MetaTable.Count == 0 does nothing.
        /// </summary>
        /// <returns>true if value was successfully added, false if not.</returns>
        private bool ModifyMetadataTable(string columnName, object value)
        {
            // Only row 0 is ever written; the metadata table is kept at one row.
            if (this._model.MetaTable.Rows.Count > 0)
            {
                this._model.MetaTable.Rows[0][columnName] = value;
                return true;
            }
            else return false;
        }


        #endregion


        public void Dispose()
        {
            this.Dispose(true);
            GC.SuppressFinalize(this);
        }

        /// <summary>
        /// The lock and flag make repeated or concurrent Dispose calls release the model only once.
        /// </summary>
        private void Dispose(bool disposing)
        {
            lock (this._locker)
            {
                if (this.disposed)
                {
                    return;
                }

                this._model.Dispose();

                this.disposed = true;
            }
        }
    }
}
