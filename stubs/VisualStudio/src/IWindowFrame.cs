// Stands in for Visual Studio: the interfaces its tool window frames answer to.
using Microsoft.VisualStudio.Shell.Interop;

namespace DevEnv
{
    /// <summary>The two interfaces of a tool window frame the package's SDK casts it to.</summary>
    public interface IWindowFrame : IVsWindowFrame, IVsWindowFrame2 { }
}
