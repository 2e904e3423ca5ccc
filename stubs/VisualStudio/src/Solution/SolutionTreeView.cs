// Stands in for Visual Studio: a small Solution Explorer for the host's main window: the solution, its
// projects and their files. The selected node is DTE.SelectedItems (a project or a file; the solution node
// selects nothing, as Visual Studio gives no project then); a double-click on a file opens it as a
// document; a right-click shows the context menu the host gives for the node's kind (project or file).
using System;
using System.Windows.Forms;
using EnvDTE;

namespace DevEnv
{
    public class SolutionTreeView : TreeView
    {
        private readonly SelectedItemsModel selectedItems;

        /// <summary>A file node was double-clicked: open it.</summary>
        public event Action<ProjectItem> FileOpenRequested;
        /// <summary>The context menu for a node: "project" or "item" and the node's Project/ProjectItem.</summary>
        public Func<string, ContextMenuStrip> ContextMenuFor;

        public SolutionTreeView(SolutionModel solution, SelectedItemsModel selectedItems)
        {
            this.selectedItems = selectedItems;
            HideSelection = false;
            if (!solution.IsOpen)
                return;
            TreeNode root = Nodes.Add("Solution '" + System.IO.Path.GetFileNameWithoutExtension(solution.FullName) + "'");
            foreach (Project project in solution.Projects)
            {
                TreeNode projectNode = root.Nodes.Add(project.Name);
                projectNode.Tag = project;
                foreach (ProjectItem item in project.ProjectItems)
                    projectNode.Nodes.Add(item.Name).Tag = item;
            }
            ExpandAll();
        }

        protected override void OnAfterSelect(TreeViewEventArgs e)
        {
            base.OnAfterSelect(e);
            selectedItems.Select(e.Node.Tag == null ? new object[0] : new[] { e.Node.Tag });
        }

        protected override void OnNodeMouseClick(TreeNodeMouseClickEventArgs e)
        {
            base.OnNodeMouseClick(e);
            if (e.Button != MouseButtons.Right || e.Node.Tag == null || ContextMenuFor == null)
                return;
            SelectedNode = e.Node;
            ContextMenuStrip menu = ContextMenuFor(e.Node.Tag is Project ? "project" : "item");
            if (menu != null)
                menu.Show(this, e.Location);
        }

        protected override void OnNodeMouseDoubleClick(TreeNodeMouseClickEventArgs e)
        {
            base.OnNodeMouseDoubleClick(e);
            ProjectItem item = e.Node.Tag as ProjectItem;
            if (item != null && FileOpenRequested != null)
                FileOpenRequested(item);
        }
    }
}
