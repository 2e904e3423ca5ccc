// Stands in for Visual Studio: the task scheduler service (SVsTaskSchedulerService) that hands out the IDE's
// JoinableTaskContext.
using System.Threading.Tasks;
using Microsoft.VisualStudio.Shell.Interop;
using Microsoft.VisualStudio.Threading;

namespace DevEnv
{
    /// <summary>One JoinableTaskContext for the main window's thread, made when the service is made on that thread.</summary>
    public class TaskSchedulerService
    {
        private readonly JoinableTaskContext context = new JoinableTaskContext();

        public object GetAsyncTaskContext()
        {
            return context;
        }

        public object GetTaskScheduler(uint context)
        {
            return TaskScheduler.Default;
        }
    }
}
