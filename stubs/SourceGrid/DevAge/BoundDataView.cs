// Stand-in for DevAge.ComponentModel.BoundDataView (SourceGrid's DevAge library): the DataView a DataGrid is bound to.
using System.Collections;
using System.ComponentModel;
using System.Data;

namespace DevAge.ComponentModel
{
    public class BoundDataView
    {
        public BoundDataView(DataView dataView)
        {
            DataView = dataView;
        }

        public DataView DataView { get; }

        public int Count => DataView.Count;

        public object this[int index] => DataView[index];

        /// <summary>Position of a DataRowView in the view, or -1 when the view does not hold it.</summary>
        public int IndexOf(object item) => item == null ? -1 : ((IList)DataView).IndexOf(item);

        public event ListChangedEventHandler ListChanged
        {
            add { DataView.ListChanged += value; }
            remove { DataView.ListChanged -= value; }
        }
    }
}
