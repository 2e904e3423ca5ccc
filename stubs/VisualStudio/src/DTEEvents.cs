// Stands in for Visual Studio: DTE's DTEEvents.
using EnvDTE;

namespace DevEnv
{
    /// <summary>The environment's automation events: the host raises OnBeginShutdown as its main window closes.</summary>
    public class DTEEvents
    {
        public event _dispDTEEvents_OnBeginShutdownEventHandler OnBeginShutdown;

        public void RaiseBeginShutdown()
        {
            if (OnBeginShutdown != null)
                OnBeginShutdown();
        }
    }
}
