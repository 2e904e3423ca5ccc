// Stands in for Visual Studio: its automation object (SDTE, EnvDTE.DTE and EnvDTE80.DTE2).
namespace DevEnv
{
    /// <summary>
    /// The automation model of the host: events, solution, documents, selection, status bar, windows and commands.
    /// The plain objects behind them are kept here for the host to raise events and to open files.
    /// </summary>
    public class Dte
    {
        public readonly AutomationEvents EventObjects = new AutomationEvents();
        public readonly Documents DocumentObjects = new Documents();

        public EnvDTE.Events Events
        {
            get { return StandIn.For<EnvDTE80.Events2>(EventObjects); }
        }

        public EnvDTE.Solution Solution
        {
            get { return Program.Explorer.Solution; }
        }

        public EnvDTE.Documents Documents
        {
            get { return StandIn.For<EnvDTE.Documents>(DocumentObjects); }
        }

        public EnvDTE.Document ActiveDocument
        {
            get { return DocumentObjects.Active; }
        }

        public EnvDTE.SelectedItems SelectedItems
        {
            get { return Program.Explorer.SelectedItems; }
        }

        public object ActiveSolutionProjects
        {
            get { return Program.Explorer.ActiveSolutionProjects; }
        }

        public int QueryService(ref System.Guid guidService, ref System.Guid riid, out System.IntPtr ppvObject)
        {
            return Program.Services.QueryService(ref guidService, ref riid, out ppvObject);
        }

        public EnvDTE80.ToolWindows ToolWindows
        {
            get { return StandIn.For<EnvDTE80.ToolWindows>(new ToolWindowsObject()); }
        }

        public EnvDTE.StatusBar StatusBar
        {
            get { return StandIn.For<EnvDTE.StatusBar>(new StatusBar()); }
        }

        public EnvDTE.Window MainWindow
        {
            get { return StandIn.For<EnvDTE.Window>(Program.Window); }
        }

        public EnvDTE.Windows Windows
        {
            get { return StandIn.For<EnvDTE.Windows>(new Windows()); }
        }

        public EnvDTE.Commands Commands
        {
            get { return StandIn.For<EnvDTE.Commands>(new Commands()); }
        }

        public EnvDTE.ItemOperations ItemOperations
        {
            get { return StandIn.For<EnvDTE.ItemOperations>(new ItemOperations()); }
        }

        /// <summary>The Visual Studio version whose registry keys the host writes (14.0).</summary>
        public string Version
        {
            get { return Program.VisualStudioVersion; }
        }

        public string RegistryRoot
        {
            get { return @"Software\Microsoft\VisualStudio\" + Program.VisualStudioVersion; }
        }

        public void ExecuteCommand(string CommandName, string CommandArgs)
        {
            Program.Window.ExecuteCommand(CommandName, CommandArgs);
        }
    }
}
