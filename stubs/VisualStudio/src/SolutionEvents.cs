// Stands in for Visual Studio: DTE's SolutionEvents.
using EnvDTE;

namespace DevEnv
{
    /// <summary>The solution's automation events, raised by the host as the solution opens and closes.</summary>
    public class SolutionEvents
    {
        public event _dispSolutionEvents_OpenedEventHandler Opened;
        public event _dispSolutionEvents_BeforeClosingEventHandler BeforeClosing;
        public event _dispSolutionEvents_AfterClosingEventHandler AfterClosing;
        public event _dispSolutionEvents_ProjectRemovedEventHandler ProjectRemoved;

        public void RaiseOpened()
        {
            if (Opened != null)
                Opened();
        }

        public void RaiseBeforeClosing()
        {
            if (BeforeClosing != null)
                BeforeClosing();
        }

        public void RaiseAfterClosing()
        {
            if (AfterClosing != null)
                AfterClosing();
        }

        public void RaiseProjectRemoved(Project project)
        {
            if (ProjectRemoved != null)
                ProjectRemoved(project);
        }
    }
}
