// Stands in for Visual Studio: DTE.SelectedItems, the items selected in Solution Explorer or the active document.
using System.Collections;
using System.Collections.Generic;

namespace DevEnv
{
    /// <summary>The selected items (1-based, as DTE counts).</summary>
    public class SelectedItems
    {
        private readonly List<EnvDTE.SelectedItem> items = new List<EnvDTE.SelectedItem>();

        public int Count
        {
            get { return items.Count; }
        }

        public EnvDTE.SelectedItem Item(object index)
        {
            return items[(int)index - 1];
        }

        public IEnumerator GetEnumerator()
        {
            return items.GetEnumerator();
        }
    }
}
