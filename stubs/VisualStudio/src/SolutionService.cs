// Stands in for Visual Studio: the solution service (SVsSolution, IVsSolution) and its solution events.
using System.Collections.Generic;
using Microsoft.VisualStudio.Shell.Interop;

namespace DevEnv
{
    /// <summary>Keeps the advised solution event sinks and tells them of the solution's opening and closing.</summary>
    public class SolutionService
    {
        private readonly Dictionary<uint, IVsSolutionEvents> sinks = new Dictionary<uint, IVsSolutionEvents>();
        private uint lastCookie;

        public int AdviseSolutionEvents(IVsSolutionEvents pSink, out uint pdwCookie)
        {
            pdwCookie = ++lastCookie;
            sinks.Add(pdwCookie, pSink);
            return 0;
        }

        public int UnadviseSolutionEvents(uint dwCookie)
        {
            sinks.Remove(dwCookie);
            return 0;
        }

        public void Opened()
        {
            foreach (IVsSolutionEvents sink in new List<IVsSolutionEvents>(sinks.Values))
            {
                IVsSolutionLoadEvents loadEvents = sink as IVsSolutionLoadEvents;
                if (loadEvents != null)
                    loadEvents.OnBeforeBackgroundSolutionLoadBegins();
                sink.OnAfterOpenSolution(null, 0);
                if (loadEvents != null)
                    loadEvents.OnAfterBackgroundSolutionLoadComplete();
            }
        }

        public void Closing()
        {
            foreach (IVsSolutionEvents sink in new List<IVsSolutionEvents>(sinks.Values))
                sink.OnBeforeCloseSolution(null);
        }

        public void Closed()
        {
            foreach (IVsSolutionEvents sink in new List<IVsSolutionEvents>(sinks.Values))
                sink.OnAfterCloseSolution(null);
        }
    }
}
