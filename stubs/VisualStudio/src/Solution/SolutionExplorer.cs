// Stands in for Visual Studio: its Solution Explorer and solution build, for the host's main window: the open
// solution's model (SolutionModel, DTE.Solution), its tree (SolutionTreeView, DTE.SelectedItems), the context
// menus of the command table's project and item groups, the Build commands (Build.BuildSolution,
// Build.SolutionConfigurations, Build.SolutionPlatforms) with their build events and Build pane output, and the
// solution service's project queries (IVsSolution).
using System;
using System.Linq;
using System.Runtime.InteropServices;
using System.Windows.Forms;
using EnvDTE;
using Microsoft.VisualStudio;
using Microsoft.VisualStudio.Shell.Interop;

namespace DevEnv
{
    public class SolutionExplorer : Panel
    {
        private SolutionModel solution;
        private SelectedItemsModel selectedItems;

        public SolutionExplorer()
        {
            Dock = DockStyle.Left;
            Width = 240;
            Close();
        }

        /// <summary>DTE.Solution: the open solution (or a closed one).</summary>
        public SolutionModel Solution
        {
            get { return solution; }
        }

        /// <summary>DTE.SelectedItems: the tree's selection.</summary>
        public SelectedItemsModel SelectedItems
        {
            get { return selectedItems; }
        }

        /// <summary>DTE.ActiveSolutionProjects: the project of the selected node (a project or a project's file).</summary>
        public object ActiveSolutionProjects
        {
            get
            {
                return selectedItems.Cast<SelectedItem>()
                    .Select(s => s.Project ?? (s.ProjectItem != null ? s.ProjectItem.ContainingProject : null))
                    .Where(p => p != null).Distinct().Cast<object>().ToArray();
            }
        }

        public void Open(string path)
        {
            VCInstallation.Register();
            Show(new SolutionModel(Program.Services.Get(typeof(EnvDTE._DTE)) as DTE, path));
        }

        public void Close()
        {
            Show(new SolutionModel(Program.Services == null ? null : Program.Services.Get(typeof(EnvDTE._DTE)) as DTE, null));
        }

        private void Show(SolutionModel model)
        {
            solution = model;
            selectedItems = new SelectedItemsModel(model.DTE);
            SolutionBuildModel build = (SolutionBuildModel)model.SolutionBuild;
            build.BuildBegin += (scope, action) => Program.Dte.EventObjects.Build.RaiseBuildBegin(scope, action);
            build.BuildDone += (scope, action) => Program.Dte.EventObjects.Build.RaiseBuildDone(scope, action);
            build.BuildOutput += line => BuildPane().OutputString(line + Environment.NewLine);
            SolutionTreeView tree = new SolutionTreeView(model, selectedItems) { Dock = DockStyle.Fill };
            tree.FileOpenRequested += item => Program.Dte.DocumentObjects.Open(item.get_FileNames(1));
            tree.ContextMenuFor = ContextMenuFor;
            Controls.Clear();
            Controls.Add(tree);
        }

        /// <summary>The shell's Build commands; false for any other command.</summary>
        public bool ExecuteCommand(string name, string argument)
        {
            SolutionBuildModel build = (SolutionBuildModel)solution.SolutionBuild;
            switch (name)
            {
                case "Build.BuildSolution":
                    BuildPane().Clear();
                    build.Build(true);
                    return true;
                case "Build.SolutionConfigurations":
                    return build.SelectConfiguration(argument.Trim()) || Refuse(name, argument);
                case "Build.SolutionPlatforms":
                    return build.SelectPlatform(argument.Trim()) || Refuse(name, argument);
            }
            return false;
        }

        private static bool Refuse(string name, string argument)
        {
            throw new COMException("Command \"" + name + "\" does not accept \"" + argument + "\".", Program.E_INVALIDARG);
        }

        /// <summary>The Output window's Build pane (made when first written).</summary>
        private IVsOutputWindowPane BuildPane()
        {
            Guid pane = VSConstants.OutputWindowPaneGuid.BuildOutputPane_guid;
            IVsOutputWindowPane buildPane;
            if (Program.OutputWindow.GetPane(ref pane, out buildPane) != VSConstants.S_OK)
            {
                Program.OutputWindow.CreatePane(ref pane, "Build", 1, 0);
                Program.OutputWindow.GetPane(ref pane, out buildPane);
            }
            return buildPane;
        }

        /// <summary>
        /// The buttons the command table puts in the Solution Explorer group of the node's kind (grpProjectNode,
        /// grpItemNode), each shown as the package's BeforeQueryStatus decides and executed through its command target.
        /// </summary>
        private ContextMenuStrip ContextMenuFor(string kind)
        {
            ContextMenuStrip menu = new ContextMenuStrip();
            foreach (CommandTable.Button button in Program.Table.Group(kind == "project" ? "grpProjectNode" : "grpItemNode", null))
            {
                ToolStripMenuItem item = new ToolStripMenuItem(button.Text, null, (s, e) => Program.Window.Exec(button, null)) { Tag = button };
                Program.Window.QueryStatus(item);
                if (item.Available)
                    menu.Items.Add(item);
            }
            return menu.Items.Count > 0 ? menu : null;
        }
    }
}
