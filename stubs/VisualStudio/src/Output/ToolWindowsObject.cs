// Stands in for Visual Studio: DTE.ToolWindows and its Output window as the automation model gives them
// (EnvDTE80.ToolWindows, EnvDTE.OutputWindow), over the host's Output window.
namespace DevEnv
{
    public class ToolWindowsObject
    {
        public EnvDTE.OutputWindow OutputWindow
        {
            get { return StandIn.For<EnvDTE.OutputWindow>(this); }
        }

        public EnvDTE.OutputWindowPanes OutputWindowPanes
        {
            get { return StandIn.For<EnvDTE.OutputWindowPanes>(new OutputWindowPanesObject()); }
        }
    }
}
