// Stands in for Visual Studio: the interfaces its UI shell service answers to.
using Microsoft.VisualStudio.Shell.Interop;

namespace DevEnv
{
    /// <summary>The two interfaces of the UI shell service the package casts it to.</summary>
    public interface IUIShellService : IVsUIShell, IVsUIShell2 { }
}
