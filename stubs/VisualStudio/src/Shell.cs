// Stands in for Visual Studio: the shell service (SVsShell, IVsShell) with its zombie property and property events.
using System.Collections.Generic;
using Microsoft.VisualStudio.Shell.Interop;

namespace DevEnv
{
    /// <summary>
    /// The shell is a "zombie" until its main window is up; then it tells the advised sinks that VSSPROPID_Zombie
    /// turned false.
    /// </summary>
    public class Shell
    {
        private readonly Dictionary<uint, IVsShellPropertyEvents> sinks = new Dictionary<uint, IVsShellPropertyEvents>();
        private uint lastCookie;
        private bool zombie = true;

        public int GetProperty(int propid, out object pvar)
        {
            pvar = null;
            if (propid != (int)__VSSPROPID.VSSPROPID_Zombie)
                return Program.E_NOTIMPL;
            pvar = zombie;
            return 0;
        }

        public int AdviseShellPropertyChanges(IVsShellPropertyEvents pSink, out uint pdwCookie)
        {
            pdwCookie = ++lastCookie;
            sinks.Add(pdwCookie, pSink);
            return 0;
        }

        public int UnadviseShellPropertyChanges(uint dwCookie)
        {
            sinks.Remove(dwCookie);
            return 0;
        }

        public void ShellIsUp()
        {
            zombie = false;
            foreach (IVsShellPropertyEvents sink in new List<IVsShellPropertyEvents>(sinks.Values))
                sink.OnShellPropertyChange((int)__VSSPROPID.VSSPROPID_Zombie, false);
        }
    }
}
