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

        public int GetProjectEnum(uint grfEnumFlags, ref System.Guid rguidEnumOnlyThisType, out IEnumHierarchies ppenum)
        {
            ppenum = Program.Explorer.Solution.EnumHierarchies(grfEnumFlags, rguidEnumOnlyThisType);
            return 0;
        }

        public int GetProjectOfUniqueName(string pszUniqueName, out IVsHierarchy ppHierarchy)
        {
            ProjectModel project = Program.Explorer.Solution.FindProject(pszUniqueName);
            ppHierarchy = project != null ? Program.Explorer.Solution.Hierarchy(project) : null;
            return project != null ? 0 : Program.E_FAIL;
        }

        public int GetProjectOfGuid(ref System.Guid rguidProjectID, out IVsHierarchy ppHierarchy)
        {
            ProjectModel project = Program.Explorer.Solution.FindProject(rguidProjectID);
            ppHierarchy = project != null ? Program.Explorer.Solution.Hierarchy(project) : null;
            return project != null ? 0 : Program.E_FAIL;
        }

        public int GetProjectTypeGuid(uint dwReserved, string pszMkProject, out System.Guid pguidProjectType)
        {
            ProjectModel project = Program.Explorer.Solution.FindProject(pszMkProject);
            pguidProjectType = project != null ? new System.Guid(project.Kind) : System.Guid.Empty;
            return project != null ? 0 : Program.E_FAIL;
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
