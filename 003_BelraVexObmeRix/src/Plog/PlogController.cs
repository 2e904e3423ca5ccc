/*
 * Keeps analyzer messages in the tables held by a PlogModel and works between them and the grid
 * view bound to the filtered table. Incoming messages go to the full table, or to the suppressed
 * table when retired messages are kept separate. UpdateBindedTable copies rows that pass the full
 * table's default-view filter into the filtered table behind the view. Reading a log, moving
 * retired rows and setting the full-table filter all throw while a view is bound, so callers must
 * call ResetTableBinding before them and GenerateBindedTable afterwards. Logs are written and read
 * as XML with schema through a temporary DataSet holding the metadata and message tables.
 */
using System;
using System.Collections.Generic;
using System.Data;
using System.Linq;
using System.Windows.Forms;

using BelraVex.ObmeRix.CommonTypes;

namespace BelraVex.ObmeRix.Plog
{
	public sealed class PlogController : IDisposable
	{
		private readonly PlogModel _model;

		public PlogController()
		{
			_model = new PlogModel();
		}

		/// <summary>
		/// When true, retired messages live in the suppressed table instead of the full table; only
		/// MoveAllRetiredRows changes this, and it does so after moving the rows.
		/// </summary>
		private bool _retiredMessagesAreSeparated = true;
		public bool RetiredMessagesAreSeparated { get { return _retiredMessagesAreSeparated; } }

		public bool IsMetadataPresent
		{
			get { return (_model.MetaTable.Rows.Count > 0); }
		}

		public int RetiredMessagesCount
		{
			get
			{
				// The count follows where retired rows live: the suppressed table's row count when
				// separated, otherwise the full-table rows whose Retired column is 'true'.
				return _retiredMessagesAreSeparated ?
					_model.SuppressedTable.Rows.Count :
					(int)_model.FullTable.Compute("Count(Analyzer)", "(Retired = 'true')");
			}
		}

		public int NumberOfRows
		{
			get { return _model.FullTable.Rows.Count; }
		}

		public int FilteredRowsCount
		{
			get
			{
				// Retired rows are always excluded; false alarms are excluded as well only when
				// FalseAlarmsEnabled is off.
				string retiredComparison = "(Retired <> 'true')";
				string falseAlarmsComparison = "(FalseAlarm <> 'true')";
				String falseAlarmFilter = SettingsManager.Instance.Settings.FalseAlarmsEnabled ?
							retiredComparison : retiredComparison + " AND " + falseAlarmsComparison;
				return (int)_model.FilteredTable.Compute("Count(Level)", falseAlarmFilter);
			}
		}

		/// <summary>
		/// Serializes AppendMessages against the scan and import in UpdateBindedTable, so the full
		/// table does not grow while its default view is being walked.
		/// </summary>
		private object _tableAppendLocker = new object();

		/// <summary>
		/// Guards only the disposal flag.
		/// </summary>
		private readonly object _locker = new object();

		public bool RenewMessageIsPresent
		{
			get 
			{ 
				return (int)_model.FilteredTable.Compute("Count(ErrorCode)","(ErrorCode = '" 
					+ Resources.RenewMarker + "')") > 0 ; 
			}
		}

		public string SortString
		{
			get 
			{ 
				if (_model.View == null)
					return null;
				return _model.View.Sort; 
			}
		}

		public string IDEVersion
		{
			get
			{
				// Column 1 of the single metadata row; gives an empty string when there is no row
				// or the cell is DBNull.
				if (IsMetadataPresent && _model.MetaTable.Rows[0][1] != DBNull.Value)
					return (string)_model.MetaTable.Rows[0][1];
				else
					return String.Empty;
			}
		}

		public List<ErrorInfo> GetMessages(bool excludeFalseAlarms = true)
		{
			return DataTableUtils.TransformTableToList(_model.FullTable, excludeFalseAlarms);
		}

		public IList<ErrorInfo> GetSuppressedMessages()
		{
			return DataTableUtils.TransformTableToList(_model.SuppressedTable, true);
		}

		/// <summary>
		/// Each message goes to the suppressed table when separation is on and it is retired,
		/// otherwise to the full table. The result is true only if some non-retired message was
		/// actually appended. An ArgumentException for one message stores it in incorrectItem and
		/// the loop goes on, so with several bad messages only the last is reported.
		/// </summary>
		public bool AppendMessages(IEnumerable<ErrorInfo> messages, out ErrorInfo incorrectItem)
		{
			bool MessagesReceived = false;
			incorrectItem = null;
			lock (_tableAppendLocker)
			{
				foreach (ErrorInfo errorMessage in messages)
				{
					try
					{
						if (DataTableUtils.AppendErrorInfoToDataTable((_retiredMessagesAreSeparated && errorMessage.IsRetired)
							? _model.SuppressedTable
							: _model.FullTable, errorMessage, SettingsManager.Instance.Settings) && !errorMessage.IsRetired)
						{
							MessagesReceived = true;
						}
					}
					catch (ArgumentException)
					{
						incorrectItem = errorMessage;
					}
				}
			}
			return MessagesReceived;
		}

		public void ClearDataTables()
		{
			_model.ClearData();
		}
		
		public void ClearMetadataTable()
		{
			_model.MetaTable.Clear();
		}

		/// <summary>
		/// Needs separation to be on, and throws through FindRowInFullTable when the bound row has
		/// no full-table counterpart; rows that are not retired are left where they are.
		/// </summary>
		public void MoveRetiredRowToSuppressedTable(DataRow bindedRow)
		{
			if (!RetiredMessagesAreSeparated)
				throw new ObmeRixException(Resources.SuppressedRowsAreNotSeparated);
			DataRow fullTableRow = FindRowInFullTable(bindedRow);

			ErrorInfo errorToMove = DataTableUtils.ConvertDataRowtoErrorInfo(fullTableRow);
			if (errorToMove.IsRetired)
			{
				// Key order is line number, message, file name; the row is removed from the full
				// table before being appended to the suppressed one.
				object[] primKey = new object[] { errorToMove.LineNumber, errorToMove.Message, errorToMove.FileName };
				if (_model.FullTable.Rows.Contains(primKey))
				{
					_model.FullTable.Rows.Remove(fullTableRow);
					DataTableUtils.AppendErrorInfoToDataTable(_model.SuppressedTable, errorToMove, SettingsManager.Instance.Settings);
				}
			}
		}

		/// <summary>
		/// Throws while a view is bound. Single quotes are doubled for the filter expression, and
		/// LIKE '*name*' matches any project containing the name, so "Core" also matches
		/// "CoreTests".
		/// </summary>
		public void RemoveRetiredMessagesForProject(String projectName)
		{
			if (_model.View != null)
				throw new ObmeRixException(Resources.DataBindingStateIncorrect);

			String escapedProjectName = (projectName ?? String.Empty).Replace("'", "''");

			DataRow[] connectedRows = _model.FullTable.Select("(Retired = 'true') AND (Project LIKE '*" + escapedProjectName + "*')");
			// Column 16 holds the retired flag; clearing it makes these full-table rows ordinary
			// messages again.
			foreach (DataRow item in connectedRows)
				item.SetField(16, false);

			DataRow[] suppressedRows = _model.SuppressedTable.Select("(Project LIKE '*" + escapedProjectName + "*')");
			foreach (DataRow item in suppressedRows)
			{
				// When separated, matching suppressed rows go back to the full table as
				// non-retired; in either mode they are removed from the suppressed table.
				if (_retiredMessagesAreSeparated)
				{
					ErrorInfo errorInfo = DataTableUtils.ConvertDataRowtoErrorInfo(item);
					errorInfo.IsRetired = false;
					DataTableUtils.AppendErrorInfoToDataTable(_model.FullTable, errorInfo, SettingsManager.Instance.Settings);
				}
				_model.SuppressedTable.Rows.Remove(item);
			}
		}

		/// <summary>
		/// Throws while a view is bound. With false, every suppressed row is copied into the full
		/// table; with true, retired full-table rows move into the suppressed table.
		/// </summary>
		public void MoveAllRetiredRows(bool useSuppressedTable)
		{
			if (_model.View != null)
				throw new ObmeRixException(Resources.DataBindingStateIncorrect);

			if (!useSuppressedTable)
			{
				foreach (DataRow item in _model.SuppressedTable.Rows)
				{
					ErrorInfo errorInfo = DataTableUtils.ConvertDataRowtoErrorInfo(item);
					DataTableUtils.AppendErrorInfoToDataTable(_model.FullTable, errorInfo, SettingsManager.Instance.Settings);
				}
			}
			else
			{
				// Select returns an array snapshot, so removing rows inside the loop does not
				// disturb the enumeration.
				DataRow[] connectedRows = _model.FullTable.Select("(Retired = 'true')");
				foreach (DataRow item in connectedRows)
				{
					ErrorInfo errorInfo = DataTableUtils.ConvertDataRowtoErrorInfo(item);
					DataTableUtils.AppendErrorInfoToDataTable(_model.SuppressedTable, errorInfo, SettingsManager.Instance.Settings);
					_model.FullTable.Rows.Remove(item);
				}
			}

			_retiredMessagesAreSeparated = useSuppressedTable;
		}

		public int CalculateMessageCount(String expression, String filter)
		{
			// The cast needs an expression that yields an Int32, such as Count(column).
			return (int)_model.FilteredTable.Compute(expression, filter);
		}

		/// <summary>
		/// Pairs each suitable non-retired row with each of its project names: a row naming two
		/// projects appears twice, and a row with none gets Resources.NoProjectNameID. The list is
		/// then sorted again by key, because one row can yield several names.
		/// </summary>
		public IList<KeyValuePair<string, DataRow>> GetSortedNonRetiredRows()
		{
			List<KeyValuePair<string, DataRow>> projectNames = new List<KeyValuePair<string, DataRow>>();
			GC.Collect();
			DataRow[] notRetiredRows = _model.FullTable.Select("(Retired <> 'true')", "Project ASC");
			foreach (DataRow artimedRow in notRetiredRows)
			{
				ErrorInfo errorInfo = DataTableUtils.ConvertDataRowtoErrorInfo(artimedRow);
				if (errorInfo.IsSuitableErrorInfo())
				{
					if (errorInfo.ProjectNames.Count == 1)
						projectNames.Add(new KeyValuePair<string, DataRow>(errorInfo.ProjectNames[0], artimedRow));
					else if (errorInfo.ProjectNames.Count > 1)
					{
						foreach (string name in errorInfo.ProjectNames)
							projectNames.Add(new KeyValuePair<string, DataRow>(name, artimedRow));
					}
					else if (errorInfo.ProjectNames.Count == 0)
						projectNames.Add(new KeyValuePair<string, DataRow>(Resources.NoProjectNameID, artimedRow));
				}
			}
			projectNames.Sort
			(
				delegate(KeyValuePair<string, DataRow> x, KeyValuePair<string, DataRow> y)
				{
					return x.Key.CompareTo(y.Key);
				}
			);

			GC.Collect();
			return projectNames;
		}

		/// <summary>
		/// Returns false and sets nothing when no view is bound.
		/// </summary>
		public bool SetBindedTableFilter(String filterExpression)
		{
			if (_model.View == null)
				return false;
			_model.View.RowFilter = filterExpression;
			return true;
		}

		public void SetFullTableFilter(String filterExpression)
		{
			if (_model.View != null)
				throw new ObmeRixException(Resources.DataBindingStateIncorrect);
			_model.FullTable.DefaultView.RowFilter = filterExpression;
		}

		/// <summary>
		/// Under the lock, collects rows of the full table's default view whose primary key is
		/// missing from the filtered table, then imports them on the owner's thread through Invoke
		/// when needed. The import checks containment again because rows may have been added in
		/// between. Rows already in the filtered table are not removed here.
		/// </summary>
		public void UpdateBindedTable(Control owner)
		{
			List<DataRow> rows = new List<DataRow>();
			Action action = new Action(delegate
				{
					lock (_tableAppendLocker)
					{
						foreach (DataRow item in rows)
						{
							if (!_model.FilteredTable.Rows.Contains(DataTableUtils.GetPrimaryKey(item)))
								_model.FilteredTable.ImportRow(item);
						}
					}
				});
			lock (_tableAppendLocker)
			{
				foreach (DataRowView item in _model.FullTable.DefaultView)
				{
					if (!_model.FilteredTable.Rows.Contains(DataTableUtils.GetPrimaryKey(item.Row)))
						rows.Add(item.Row);
				}
			}
			if (owner.InvokeRequired)
			{
				owner.Invoke(action);
			}
			else
			{
				action();
			}
			GC.Collect();
		}

		public DataView GenerateBindedTable(String sortString)
		{
			return _model.GenerateBindedTable(sortString);
		}

		public void ResetTableBinding()
		{
			_model.ResetView();
		}

		/// <summary>
		/// FindRows searches on the view's sort key, so the view is sorted by DefaultOrder for the
		/// lookup and then given back its previous sort; a bound view is required.
		/// </summary>
		public DataRowView FindInView(int orderIndex)
		{
			String curSort = _model.View.Sort;
			_model.View.Sort = "DefaultOrder";
			DataRowView[] result = _model.View.FindRows(orderIndex.ToString());
			_model.View.Sort = curSort;
			if (result.Length == 0)
				return null;
			return result[0];
		}

		public DataRow[] SelectRows(String filter)
		{
			return _model.FullTable.Select(filter);
		}

		/// <summary>
		/// The bound copy is written first, so when the full table has no matching row the
		/// exception comes after the bound row has already changed.
		/// </summary>
		public void ModifyUnderlyingRow(DataRow bindedRow, int columnIndex, Object value)
		{
			bindedRow[columnIndex] = value;
			DataRow underlyingRow = FindRowInFullTable(bindedRow);
			underlyingRow[columnIndex] = value;
		}

		public void RemoveFromSuppressedTable(ErrorInfo suppressedMessage)
		{
			Common.RemoveRowFromTableByErrorInfo(_model.SuppressedTable, ref suppressedMessage);
		}

		public bool RowIsPresentInTable(DataRow bindedRow)
		{
			return _model.FullTable.Rows.Find(DataTableUtils.GetPrimaryKey(bindedRow)) == null ?
					false : true;
		}

		/// <summary>
		/// Returns null when no view is bound or the view is empty. The extra condition is ANDed
		/// onto the current filter, e.g. "Level = 1" becomes "Level = 1 AND (x)"; rows are copied
		/// into a list before the old filter and case sensitivity are restored.
		/// </summary>
		public List<DataRowView> GetFilteredAndSortedRows(bool matchCase, String FilterExpression)
		{
			DataView curView = _model.View;
			if (curView == null)
				return null;
			if (curView.Count == 0)
				return null;

			bool oldValue = curView.Table.CaseSensitive;
			if (matchCase)
				curView.Table.CaseSensitive = true;

			String oldFilter = curView.RowFilter;
			curView.RowFilter += " AND (" + FilterExpression + ")";
			List<DataRowView> tableAnalog = new List<DataRowView>();
			foreach (DataRowView item in curView)
			{
				tableAnalog.Add(item);
			}
			curView.RowFilter = oldFilter;
			if (matchCase)
				curView.Table.CaseSensitive = oldValue;
			return tableAnalog;
		}

		/// <summary>
		/// Updates the existing metadata row (version 3, current UTC time), or fills a new one
		/// using the plugin's IDE version. The chosen message table is put into a temporary DataSet
		/// and written with its schema.
		/// </summary>
		public void WritePlog(string fileName, WriteMode type, String projectGroupPath, String IDEString)
		{
			if (IsMetadataPresent)
			{
				ModifyMetadataTable("SolutionVersion", IDEString);
				ModifyMetadataTable("PlogVersion", 3u);
				ModifyMetadataTable("ModificationDate", DateTime.UtcNow);
			}
			else
				FillMetadataTable(projectGroupPath, ProcessingEngine.PluginInstance.GetIDEVersion());

			bool apply = false;
			String oldFilter = _model.FullTable.DefaultView.RowFilter;

			DataSet dewSet = new DataSet();
			dewSet.Tables.Add(_model.MetaTable);
			DataRow[] retiredRows = null;
			bool wasSeparated = _retiredMessagesAreSeparated;
			switch (type)
			{
				case WriteMode.Full:
					dewSet.Tables.Add(_model.FullTable);
					apply = true;
					break;
				// Writes a copy of the bound view's rows, so this mode needs a bound view.
				case WriteMode.Filtered:
					dewSet.Tables.Add(_model.View.ToTable());
					break;
				case WriteMode.FullWithRetired:
					// Retired messages are merged into the full table and their flags cleared, so
					// they are written as ordinary messages; the finally block sets the flags
					// again and separates them again when they were separated before.
					if(_retiredMessagesAreSeparated)
						MoveAllRetiredRows(false);
					retiredRows = _model.FullTable.Select("(Retired = 'true')");
					foreach (DataRow item in retiredRows)
					{
						if (item != null)
							item.SetField(16, false);
					}

					dewSet.Tables.Add(_model.FullTable);
					apply = true;
					break;
				default:
					throw new ObmeRixException(Resources.WriteModeNotSpecified);
			}
			try
			{
				dewSet.WriteXml(fileName, XmlWriteMode.WriteSchema);
			}
			finally
			{
				// The tables are detached from the temporary DataSet so the model's tables can be
				// added to another DataSet later; the full table's default-view filter is put back
				// and AllowNew turned off.
				dewSet.Tables.Clear();
				if (apply)
				{
					_model.FullTable.DefaultView.RowFilter = oldFilter;
					_model.FullTable.DefaultView.AllowNew = false;
				}
				if (type == WriteMode.FullWithRetired)
				{
					foreach (DataRow item in retiredRows)
					{
						if (item != null)
							item.SetField(16, true);
					}

					if (wasSeparated)
						MoveAllRetiredRows(true);
				}
			}
		}

		/// <summary>
		/// Throws while a view is bound. Reads the metadata and full tables in place through a
		/// temporary DataSet, then detaches them and restores the default-view filter and AllowNew
		/// as WritePlog does.
		/// </summary>
		public bool ReadPlog(string filename, out String errorMessage, out String projectGroupPath)
		{
			if (_model.View != null)
				throw new ObmeRixException(Resources.DataBindingStateIncorrect);

			projectGroupPath = String.Empty;
			String oldFilter = _model.FullTable.DefaultView.RowFilter;
			XmlReadMode readMode = XmlReadMode.Auto;
			DataSet tempDataSet = new DataSet()
				{
					Tables = { _model.MetaTable, _model.FullTable }
				};
			try
			{
				readMode = tempDataSet.ReadXml(filename);
			}
			finally
			{
				tempDataSet.Tables.Clear();
				_model.FullTable.DefaultView.RowFilter = oldFilter;
				_model.FullTable.DefaultView.AllowNew = false;
			}

			// A read that ends in IgnoreSchema mode is reported as a wrong format.
			if (readMode == XmlReadMode.IgnoreSchema)
			{
				errorMessage = "Incorrect log format";
				return false;
			}
			// Applies the current separation mode to the freshly read rows, moving retired ones to
			// the suppressed table when separated.
			MoveAllRetiredRows(_retiredMessagesAreSeparated);
			int plogVersion = 0;
			if (IsMetadataPresent)
				int.TryParse(_model.MetaTable.Rows[0]["PlogVersion"].ToString(), out plogVersion);
			// A version of 0 (no metadata row or an unparsable value) or above 3 is rejected as
			// obsolete; 1 and 2 are upgraded; 3 is used as is.
			if (plogVersion == 0 || plogVersion > 3)
			{
				errorMessage = Resources.ObsoleteLog;
				return false;
			}
			if (plogVersion > 0 && plogVersion < 3)
				DataTableUtils.UpgradePlog(_model.FullTable, _model.MetaTable, filename);

			errorMessage = null;
			if (IsMetadataPresent)
				projectGroupPath = (string)_model.MetaTable.Rows[0]["SolutionPath"];
			return true;
		}

		public void FillMetadataTable(string SolPath, string Ver)
		{
			_model.FillMetadataTable(SolPath, Ver);
		}

		/// <summary>
		/// Looks the row up by primary key and throws DataSourceOutOfSync when nothing matches.
		/// </summary>
		private DataRow FindRowInFullTable(DataRow bindedRow)
		{
			DataRow underlyingRow = _model.FullTable.Rows.Find(DataTableUtils.GetPrimaryKey(bindedRow));
			if (underlyingRow == null)
				throw new ObmeRixException(Resources.DataSourceOutOfSync);
			return underlyingRow;
		}

		/// <summary>
		/// Returns false and writes nothing when there is no metadata row.
		/// </summary>
		private bool ModifyMetadataTable(string columnName, Object value)
		{
			if (_model.MetaTable.Rows.Count > 0)
			{
				_model.MetaTable.Rows[0][columnName] = value;
				return true;
			}
			else return false;
		}

		public void Dispose()
		{
			Dispose(true);
			GC.SuppressFinalize(this);
		}

		private bool disposed = false;

		/// <summary>
		/// Disposes the model once; later calls return at once.
		/// </summary>
		private void Dispose(bool disposing)
		{
			lock (_locker)
			{
				if (disposed)
					return;
				_model.Dispose();
				disposed = true;
			}
		}
	}
}
