// Stands in for Visual Studio: what is selected in the solution tree (EnvDTE.SelectedItems, DTE.SelectedItems):
// projects and files, 1-based.
using System;
using System.Collections;
using System.Collections.Generic;
using EnvDTE;

namespace DevEnv
{
    public class SelectedItemsModel : EnvDTE.SelectedItems
    {
        private readonly DTE dte;
        private readonly List<SelectedItem> items = new List<SelectedItem>();

        public SelectedItemsModel(DTE dte)
        {
            this.dte = dte;
        }

        /// <summary>The tree's selection: each a Project or a ProjectItem.</summary>
        public void Select(IEnumerable<object> selection)
        {
            items.Clear();
            foreach (object selected in selection)
                items.Add(new SelectedItemModel(this, selected as Project, selected as ProjectItem));
        }

        public int Count
        {
            get { return items.Count; }
        }

        public SelectedItem Item(object index)
        {
            int i = Convert.ToInt32(index);
            if (i < 1 || i > items.Count)
                throw new ArgumentException("No selected item at " + i);
            return items[i - 1];
        }

        public IEnumerator GetEnumerator()
        {
            return items.GetEnumerator();
        }

        public bool MultiSelect
        {
            get { return items.Count > 1; }
        }

        public DTE DTE
        {
            get { return dte; }
        }

        public DTE Parent
        {
            get { return dte; }
        }

        public SelectionContainer SelectionContainer { get { throw new NotImplementedException(); } }
    }
}
