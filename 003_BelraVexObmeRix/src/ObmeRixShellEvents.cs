/*
 * The package's IVsShellPropertyEvents part: Initialize advises the shell's property changes, and
 * once the shell leaves its zombie state (the IDE is up and DTE is usable) the package subscribes
 * the handlers it holds to the IDE events: IVsSolution's solution and load events, DTE's
 * SolutionEvents, BuildEvents and DTEEvents, and the Build.Cancel and Tools.Options command events.
 */
using Microsoft.VisualStudio;
using Microsoft.VisualStudio.Shell.Interop;

namespace BelraVex.ObmeRix
{
    public sealed partial class ObmeRix
    {
        private uint solutionEventsCookie;

        public int OnShellPropertyChange(int propid, object var)
        {
            if (propid == (int)__VSSPROPID.VSSPROPID_Zombie && !(bool)var)
            {
                // Only the first change out of the zombie state is wanted.
                IVsShell shellService = GetService(typeof(SVsShell)) as IVsShell;
                if (shellService != null && cookie != 0)
                    ErrorHandler.ThrowOnFailure(shellService.UnadviseShellPropertyChanges(cookie));
                cookie = 0;
                AdviseIDEEvents();
            }
            return VSConstants.S_OK;
        }

        private void AdviseIDEEvents()
        {
            // The solution sink also receives IVsSolutionLoadEvents, which the package implements.
            ErrorHandler.ThrowOnFailure(_IVsSolution.AdviseSolutionEvents(this, out solutionEventsCookie));

            // The DTE event objects are kept in fields: the handlers stay attached only while the
            // objects live.
            m_SolutionEvents = DTE.Events.SolutionEvents;
            m_SolutionEvents.BeforeClosing += SolutionEvents_BeforeClosing;
            m_SolutionEvents.ProjectRemoved += m_SolutionEvents_ProjectRemoved;

            m_BuildEvents = DTE.Events.BuildEvents;
            m_BuildEvents.OnBuildBegin += BuildEvents_OnBuildBegin;
            m_BuildEvents.OnBuildDone += BuildEvents_OnBuildDone;

            m_DTEEvents = DTE.Events.DTEEvents;
            m_DTEEvents.OnBeginShutdown += DTEEvents_OnBeginShutdown;

            string std97 = VSConstants.GUID_VSStandardCommandSet97.ToString("B");
            m_BuildCancelCommandEvents = DTE.Events.get_CommandEvents(std97, (int)VSConstants.VSStd97CmdID.CancelBuild);
            m_BuildCancelCommandEvents.BeforeExecute += BuildCancelBeforeExecute;
            m_ToolsOptionsCommandEvents = DTE.Events.get_CommandEvents(std97, (int)VSConstants.VSStd97CmdID.ToolsOptions);
            m_ToolsOptionsCommandEvents.AfterExecute += ToolsOptionsAfterCommandExecute;

            PackageInitializationComplete = true;
        }
    }
}
