/*
 * Owns the full, suppressed, filtered and metadata DataTables and the view over the filtered
 * table. The suppressed and filtered tables start as schema clones of the full table set up by
 * CreateEVBENORDataTable. GenerateBindedTable replaces the filtered table with a snapshot of the
 * full table's default view, and ResetView leaves View null until it is called again.
 */
using System;
using System.Data;

using BelraVex.ObmeRix.CommonTypes;

namespace BelraVex.ObmeRix.Plog
{
	public class PlogModel : IDisposable
	{
		#region Private Members

		private readonly DataTable m_Errors_Table;
		private readonly DataTable m_Suppressed_Errors_Table;
		private readonly DataTable solutionPathTable;
		/// <summary>
		/// Not readonly because GenerateBindedTable replaces it.
		/// </summary>
		private DataTable m_Filtered_Errors_Table;

		private DataView View_Main;

		private bool disposed;

		#endregion

		public PlogModel()
		{
			m_Errors_Table = new DataTable();
			solutionPathTable = new DataTable();
			DataTableUtils.CreateEVBENORDataTable(m_Errors_Table, solutionPathTable, m_Errors_Table.DefaultView);
			m_Suppressed_Errors_Table = m_Errors_Table.Clone();
			m_Filtered_Errors_Table = m_Errors_Table.Clone();
			View_Main = m_Filtered_Errors_Table.DefaultView;
			View_Main.AllowNew = false;
		}

		#region Public Properties

		public DataTable FullTable
		{
			get { return m_Errors_Table; }
		}

		public DataTable FilteredTable
		{
			get { return m_Filtered_Errors_Table; }
		}

		public DataTable SuppressedTable
		{
			get { return m_Suppressed_Errors_Table; }
		}

		public DataTable MetaTable
		{
			get { return solutionPathTable; }
		}

		public DataView View
		{
			get { return View_Main; }
		}
		#endregion

		#region Public Methods

		public void ClearData()
		{
			// When both the full and suppressed tables are empty this returns early, leaving the
			// filtered table untouched.
			if (m_Errors_Table.Rows.Count == 0 && m_Suppressed_Errors_Table.Rows.Count == 0)
				return;
			m_Errors_Table.Rows.Clear();
			m_Filtered_Errors_Table.Rows.Clear();
			m_Suppressed_Errors_Table.Rows.Clear();
		}

		public DataView GenerateBindedTable(String sortString)
		{
			// The copy holds only rows that pass the full table's default-view filter; the primary
			// key is set on it so Rows.Contains lookups by key work.
			m_Filtered_Errors_Table.Clear();
			m_Filtered_Errors_Table = m_Errors_Table.DefaultView.ToTable();
			DataTableUtils.SetPrimaryKey(m_Filtered_Errors_Table);

			View_Main = m_Filtered_Errors_Table.DefaultView;
			View_Main.RowStateFilter = DataViewRowState.CurrentRows;
			View_Main.AllowNew = false;
			View_Main.Sort = sortString;
			return View_Main;
		}

		public void ResetView()
		{
			View_Main = null;
		}

		/// <summary>
		/// Replaces any existing metadata with a single row: relative solution path, given version,
		/// plog version 3 as an unsigned value, current UTC time.
		/// </summary>
		public void FillMetadataTable(string SolPath, string Ver)
		{
			solutionPathTable.Rows.Clear();
			DataRow newRow = solutionPathTable.NewRow();
			newRow["SolutionPath"] = SettingsManager.Instance.Settings.TransformPathToRelative(SolPath);
			newRow["SolutionVersion"] = Ver;
			newRow["PlogVersion"] = 3u;
			newRow["ModificationDate"] = DateTime.UtcNow;
			solutionPathTable.Rows.Add(newRow);
		}

		#endregion

		#region IDisposable Members

		public void Dispose()
		{
			Dispose(true);
			GC.SuppressFinalize(this);
		}

		private readonly object _locker = new object();

		protected virtual void Dispose(bool disposing)
		{
			lock (_locker)
			{
				if (disposed)
					return;

				// The view is disposed only when one is bound.
				if (View_Main != null)
					View_Main.Dispose();

				m_Errors_Table.Dispose();
				m_Filtered_Errors_Table.Dispose();
				m_Suppressed_Errors_Table.Dispose();
				solutionPathTable.Dispose();
				disposed = true;
			}
		}
		#endregion
	}
}
