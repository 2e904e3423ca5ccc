// Stands in for Visual Studio: DTE's BuildEvents.
using EnvDTE;

namespace DevEnv
{
    /// <summary>The build's automation events, raised around a build of the solution or of projects.</summary>
    public class BuildEvents
    {
        public event _dispBuildEvents_OnBuildBeginEventHandler OnBuildBegin;
        public event _dispBuildEvents_OnBuildDoneEventHandler OnBuildDone;

        public void RaiseBuildBegin(vsBuildScope scope, vsBuildAction action)
        {
            if (OnBuildBegin != null)
                OnBuildBegin(scope, action);
        }

        public void RaiseBuildDone(vsBuildScope scope, vsBuildAction action)
        {
            if (OnBuildDone != null)
                OnBuildDone(scope, action);
        }
    }
}
