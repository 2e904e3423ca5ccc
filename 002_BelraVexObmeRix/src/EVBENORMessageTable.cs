/*
 * Wraps a DataTable it takes ownership of and tracks whether rows have changed since the flag was
 * last cleared. One handler is attached to the row-change, delete, new-row and clear events. The
 * first such event sets IsModified and detaches the handler, so later edits cost nothing. Setting
 * IsModified to false attaches it again to catch the next change.
 */
using System;
using System.Data;

namespace BelraVex.ObmeRix
{
  public sealed class EVBENORMessageTable : IDisposable
  {
    private DataTable _dataTable;
    private bool _isModified;
    private bool disposed;

    public bool IsModified
    {
      get { return _isModified; }
      set
      {
        if (value == false)
          SubscribeToModificationEvents();

        _isModified = value;
      }
    }

    public EVBENORMessageTable(DataTable table)
    {
      _dataTable = table;
      SubscribeToModificationEvents();
    }

    private void TableModified(object sender, EventArgs e)
    {
      IsModified = true;
      _dataTable.RowChanged -= TableModified;
      _dataTable.RowDeleted -= TableModified;
      _dataTable.TableNewRow -= TableModified;
      _dataTable.TableCleared -= TableModified;
    }

    private void SubscribeToModificationEvents()
    {
      _dataTable.RowChanged += TableModified;
      _dataTable.RowDeleted += TableModified;
      _dataTable.TableNewRow += TableModified;
      _dataTable.TableCleared += TableModified;
    }

    public DataTable InternalTable
    {
      get { return _dataTable; }
    }

    /// <summary>
    /// Also disposes the wrapped table, so InternalTable is unusable afterwards; the disposed flag
    /// makes repeated calls do nothing.
    /// </summary>
    public void Dispose(bool disposing)
    {
      if (!disposed)
      {
        if (disposing)
        {
          if (_dataTable != null)
            _dataTable.Dispose();
        }
        disposed = true;
      }
    }

    public void Dispose()
    {
      Dispose(true);
      GC.SuppressFinalize(this);
    }
  }
}
