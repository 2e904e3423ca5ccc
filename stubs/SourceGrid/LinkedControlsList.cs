// Stand-in for SourceGrid.LinkedControlsList (SourceGrid library): the controls a grid lays over its cells; adding one
// makes it a child of the grid, clearing removes them.
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using System.Windows.Forms;

namespace SourceGrid
{
    public class LinkedControlsList : IEnumerable<LinkedControlValue>
    {
        private readonly DataGrid _grid;
        private readonly List<LinkedControlValue> _items = new List<LinkedControlValue>();

        internal LinkedControlsList(DataGrid grid)
        {
            _grid = grid;
        }

        public void Add(LinkedControlValue value)
        {
            _items.Add(value);
            _grid.Controls.Add(value.Control);
            _grid.LayoutChanged();
        }

        public void Clear()
        {
            foreach (LinkedControlValue value in _items)
                _grid.Controls.Remove(value.Control);
            _items.Clear();
            _grid.LayoutChanged();
        }

        public LinkedControlValue GetByControl(Control control) => _items.FirstOrDefault(v => v.Control == control);

        public IEnumerator<LinkedControlValue> GetEnumerator() => _items.GetEnumerator();

        IEnumerator IEnumerable.GetEnumerator() => GetEnumerator();
    }
}
