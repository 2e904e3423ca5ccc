/*
 * The base of suppressed (retired) messages: one table per project, kept in the project's
 * .suppress file (SuppressionUtils.GetSuppressPath) and loaded on first use. A message is keyed by
 * file, code, message and the hashes of its line and the lines around it
 * (MessageBaseExtensions.ManufactureProjectTable), so it stays suppressed when lines above it move.
 * File names are stored relative to the .suppress file and messages with their numbers and white
 * space normalized, so the base survives moving the project and small changes in wording. The
 * file is a DataSet (XML with schema) holding the message table and a one-row version table;
 * loading a file of another version throws MismatchVersionException. All methods are
 * thread-safe.
 */
using System;
using System.Collections.Generic;
using System.Data;
using System.IO;
using System.Xml;

namespace BelraVex.ObmeRix.CommonTypes
{
    public class EVBENORMessageBase
    {
        /// <summary>Columns of a project's message table; the attribute gives type and default.</summary>
        public enum ProjectDataColumnNames
        {
            [ProjectMetaData(DataColumnType = typeof(string), DefaultValue = "")]
            FileName,
            [ProjectMetaData(DataColumnType = typeof(string), DefaultValue = "")]
            ErrorCode,
            [ProjectMetaData(DataColumnType = typeof(string), DefaultValue = "")]
            Message,
            [ProjectMetaData(DataColumnType = typeof(uint), DefaultValue = 0u)]
            CodePrev,
            [ProjectMetaData(DataColumnType = typeof(uint), DefaultValue = 0u)]
            CodeCurrent,
            [ProjectMetaData(DataColumnType = typeof(uint), DefaultValue = 0u)]
            CodeNext
        }

        public const int CurrentVersion = 1;

        private const string DataSetName = "EVBENORMessageBase";
        private const string MessagesTableName = "Messages";
        private const string VersionTableName = "MessageBaseVersion";
        private const string VersionColumnName = "Version";
        private const char NumberReplacement = '#';

        private readonly Dictionary<string, EVBENORMessageTable> _projects =
            new Dictionary<string, EVBENORMessageTable>(StringComparer.OrdinalIgnoreCase);
        private readonly object _locker = new object();
        private readonly Func<string, bool> _suppressFilePathIsPresentInSolution;

        /// <summary>Raised for a .suppress file that could not be saved.</summary>
        public event EventHandler<SuppressMessageErrorEventArgs> SuppressMessageError;

        /// <summary>Raised when the base is reset, so cached .suppress paths are looked up again.</summary>
        public event EventHandler ClearSuppressCache;

        public EVBENORMessageBase()
            : this(null)
        {
        }

        /// <param name="suppressFilePathIsPresentInSolution">
        /// Tells whether a .suppress file belongs to a project of the open solution; only those are
        /// saved. Null saves every modified project.
        /// </param>
        public EVBENORMessageBase(Func<string, bool> suppressFilePathIsPresentInSolution)
        {
            _suppressFilePathIsPresentInSolution = suppressFilePathIsPresentInSolution;
        }

        /// <summary>
        /// Loads the project's .suppress file unless it is loaded already; a missing file loads
        /// nothing.
        /// </summary>
        public void LoadProjectIntoBase(string suppressPath)
        {
            lock (_locker)
            {
                if (string.IsNullOrEmpty(suppressPath) || _projects.ContainsKey(suppressPath) || !File.Exists(suppressPath))
                    return;

                _projects.Add(suppressPath, new EVBENORMessageTable(ReadProjectTable(suppressPath)));
            }
        }

        /// <summary>True if the project is in the base, loading its .suppress file if it exists.</summary>
        public bool ContainsProject(string suppressPath)
        {
            lock (_locker)
            {
                LoadProjectIntoBase(suppressPath);
                return !string.IsNullOrEmpty(suppressPath) && _projects.ContainsKey(suppressPath);
            }
        }

        /// <summary>True if the project's base holds the message (its FileName must be absolute).</summary>
        public bool ContainsMessage(string suppressPath, ErrorInfo errorInfo)
        {
            lock (_locker)
            {
                if (!ContainsProject(suppressPath))
                    return false;

                return _projects[suppressPath].InternalTable.Rows.Contains(GetKey(suppressPath, errorInfo));
            }
        }

        /// <summary>
        /// Adds the message to the project's base, creating the base for a project that has none;
        /// false if the message lacks what the key needs or is there already.
        /// </summary>
        public bool AddMessage(string suppressPath, ErrorInfo errorInfo)
        {
            if (string.IsNullOrEmpty(suppressPath) || !errorInfo.IsSuitableErrorInfo())
                return false;

            lock (_locker)
            {
                if (!ContainsProject(suppressPath))
                {
                    EVBENORMessageTable newProject = new EVBENORMessageTable(MessageBaseExtensions.ManufactureProjectTable(MessagesTableName));
                    newProject.IsModified = true;
                    _projects.Add(suppressPath, newProject);
                }

                DataTable table = _projects[suppressPath].InternalTable;
                ErrorInfo stored = ToStoredForm(suppressPath, errorInfo);
                if (table.Rows.Contains(MessageBaseExtensions.GetMessagePkValues(stored)))
                    return false;

                DataRow row = table.NewRow();
                MessageBaseExtensions.FillRecord(stored, row);
                table.Rows.Add(row);
                return true;
            }
        }

        /// <summary>Removes the message from the project's base; false if it was not there.</summary>
        public bool RemoveMessage(string suppressPath, ErrorInfo errorInfo)
        {
            lock (_locker)
            {
                if (!ContainsProject(suppressPath))
                    return false;

                DataTable table = _projects[suppressPath].InternalTable;
                DataRow row = table.Rows.Find(GetKey(suppressPath, errorInfo));
                if (row == null)
                    return false;

                table.Rows.Remove(row);
                return true;
            }
        }

        /// <summary>
        /// Drops the project from the base and deletes its .suppress file; false if there was
        /// neither.
        /// </summary>
        public bool RemoveProject(string suppressPath)
        {
            if (string.IsNullOrEmpty(suppressPath))
                return false;

            lock (_locker)
            {
                EVBENORMessageTable project;
                bool removed = false;
                if (_projects.TryGetValue(suppressPath, out project))
                {
                    _projects.Remove(suppressPath);
                    project.Dispose();
                    removed = true;
                }
                if (File.Exists(suppressPath))
                {
                    File.Delete(suppressPath);
                    removed = true;
                }
                return removed;
            }
        }

        /// <summary>
        /// Writes every modified project (of the open solution, if the base was given that test) to
        /// its .suppress file; a file that fails is reported through SuppressMessageError.
        /// </summary>
        public void SaveAllProjects()
        {
            lock (_locker)
            {
                foreach (KeyValuePair<string, EVBENORMessageTable> project in _projects)
                {
                    if (!project.Value.IsModified)
                        continue;
                    if (_suppressFilePathIsPresentInSolution != null && !_suppressFilePathIsPresentInSolution(project.Key))
                        continue;

                    try
                    {
                        WriteProjectTable(project.Key, project.Value.InternalTable);
                        project.Value.IsModified = false;
                    }
                    catch (Exception e)
                    {
                        EventHandler<SuppressMessageErrorEventArgs> handler = SuppressMessageError;
                        if (handler != null)
                            handler(this, new SuppressMessageErrorEventArgs(e));
                    }
                }
            }
        }

        /// <summary>Forgets every loaded project (unsaved changes too) and raises ClearSuppressCache.</summary>
        public void ResetMessageBase()
        {
            lock (_locker)
            {
                foreach (EVBENORMessageTable project in _projects.Values)
                    project.Dispose();
                _projects.Clear();
            }

            EventHandler handler = ClearSuppressCache;
            if (handler != null)
                handler(this, EventArgs.Empty);
        }

        private static object[] GetKey(string suppressPath, ErrorInfo errorInfo)
        {
            return MessageBaseExtensions.GetMessagePkValues(ToStoredForm(suppressPath, errorInfo));
        }

        private static ErrorInfo ToStoredForm(string suppressPath, ErrorInfo errorInfo)
        {
            ErrorInfo stored = errorInfo.Clone();
            stored.FileName = MessageBaseExtensions.GetRelativePath(suppressPath, errorInfo.FileName);
            stored.Message = MessageBaseExtensions.NormalizeMessage(errorInfo.Message, NumberReplacement);
            return stored;
        }

        private static DataTable ReadProjectTable(string suppressPath)
        {
            DataSet set = new DataSet();
            try
            {
                XmlReaderSettings readerSettings = new XmlReaderSettings { DtdProcessing = DtdProcessing.Prohibit, XmlResolver = null };
                using (XmlReader reader = XmlReader.Create(suppressPath, readerSettings))
                    set.ReadXml(reader, XmlReadMode.ReadSchema);
            }
            catch (Exception e) when (e is XmlException || e is DataException || e is IOException)
            {
                throw new MessageBaseException(string.Format("The suppression file {0} can not be read: {1}", suppressPath, e.Message), e);
            }

            DataTable versionTable = set.Tables[VersionTableName];
            int? loadedVersion = null;
            if (versionTable != null && versionTable.Rows.Count > 0 && versionTable.Rows[0][VersionColumnName] != DBNull.Value)
                loadedVersion = Convert.ToInt32(versionTable.Rows[0][VersionColumnName]);
            if (loadedVersion != CurrentVersion)
            {
                throw new MismatchVersionException(
                    string.Format("The suppression file {0} has version {1}; version {2} is expected.", suppressPath, loadedVersion, CurrentVersion),
                    CurrentVersion, loadedVersion, suppressPath);
            }

            DataTable loaded = set.Tables[MessagesTableName];
            if (loaded == null)
                throw new MessageBaseException(string.Format("The suppression file {0} holds no messages table.", suppressPath));

            DataTable table = MessageBaseExtensions.ManufactureProjectTable(MessagesTableName);
            foreach (DataRow loadedRow in loaded.Rows)
            {
                DataRow row = table.NewRow();
                foreach (DataColumn column in table.Columns)
                {
                    if (loaded.Columns.Contains(column.ColumnName) && loadedRow[column.ColumnName] != DBNull.Value)
                        row[column] = loadedRow[column.ColumnName];
                }
                if (!table.Rows.Contains(MessageBaseExtensions.GetMessagePkValues(row)))
                    table.Rows.Add(row);
            }
            return table;
        }

        private static void WriteProjectTable(string suppressPath, DataTable table)
        {
            DataTable versionTable = new DataTable(VersionTableName);
            versionTable.Columns.Add(VersionColumnName, typeof(int));
            versionTable.Rows.Add(CurrentVersion);

            DataSet set = new DataSet(DataSetName);
            set.Tables.Add(versionTable);
            set.Tables.Add(table);
            try
            {
                set.WriteXml(suppressPath, XmlWriteMode.WriteSchema);
            }
            finally
            {
                // The table stays owned by the base.
                set.Tables.Remove(table);
            }
        }
    }
}
