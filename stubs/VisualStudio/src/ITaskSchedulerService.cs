// Stands in for Visual Studio: the interfaces its task scheduler service answers to.
using Microsoft.VisualStudio.Shell.Interop;

namespace DevEnv
{
    /// <summary>The two interfaces of the task scheduler service the Visual Studio SDK casts it to.</summary>
    public interface ITaskSchedulerService : IVsTaskSchedulerService, IVsTaskSchedulerService2 { }
}
