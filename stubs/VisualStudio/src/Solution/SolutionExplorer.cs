// Stands in for Visual Studio: its Solution Explorer and solution build, for the host's main window: the open
// solution's model (SolutionModel, DTE.Solution), its tree (SolutionTreeView, DTE.SelectedItems), the context
// menus of the command table's project and item groups, the Build commands (Build.BuildSolution,
// Build.SolutionConfigurations, Build.SolutionPlatforms) with their build events and Build pane output, and the
// solution service's project queries (IVsSolution).
using System;
using System.Linq;
using System.Runtime.InteropServices;
using System.Windows.Forms;
using System.Xml.Linq;
using EnvDTE;
using Microsoft.VisualStudio;
using Microsoft.VisualStudio.OLE.Interop;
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
            XNamespace ns = "http://schemas.microsoft.com/VisualStudio/2005-10-18/CommandTable";
            XElement table = XDocument.Load(System.IO.Path.Combine(AppDomain.CurrentDomain.BaseDirectory, "ObmeRix.vsct")).Root;
            string group = kind == "project" ? "grpProjectNode" : "grpItemNode";
            ContextMenuStrip menu = new ContextMenuStrip();
            foreach (XElement element in table.Descendants(ns + "Button").Where(b => b.Elements(ns + "Parent").Any(p => (string)p.Attribute("id") == group)))
            {
                XElement symbol = table.Descendants(ns + "GuidSymbol").First(g => (string)g.Attribute("name") == (string)element.Attribute("guid"));
                string id = (string)symbol.Elements(ns + "IDSymbol").First(i => (string)i.Attribute("name") == (string)element.Attribute("id")).Attribute("value");
                CommandTable.Button button = new CommandTable.Button
                {
                    Set = new Guid((string)symbol.Attribute("value")),
                    ID = Convert.ToInt32(id, id.StartsWith("0x") ? 16 : 10),
                    Text = (string)element.Element(ns + "Strings").Element(ns + "ButtonText")
                };
                Guid set = button.Set;
                OLECMD[] status = { new OLECMD { cmdID = (uint)button.ID } };
                ((IOleCommandTarget)Program.Package).QueryStatus(ref set, 1, status, IntPtr.Zero);
                if ((status[0].cmdf & (uint)OLECMDF.OLECMDF_SUPPORTED) == 0 || (status[0].cmdf & (uint)OLECMDF.OLECMDF_INVISIBLE) != 0)
                    continue;
                menu.Items.Add(new ToolStripMenuItem(button.Text, null, (s, e) => Program.Window.Exec(button, null))
                {
                    Enabled = (status[0].cmdf & (uint)OLECMDF.OLECMDF_ENABLED) != 0
                });
            }
            return menu.Items.Count > 0 ? menu : null;
        }
    }
}
