// Stands in for Visual Studio: DTE.Solution, the open solution.
using System.IO;

namespace DevEnv
{
    /// <summary>The solution file given to the host (none: no solution is open) and its projects.</summary>
    public class Solution
    {
        public string FullName { get; private set; } = string.Empty;

        public bool IsOpen
        {
            get { return FullName.Length > 0; }
        }

        public string FileName
        {
            get { return FullName; }
        }

        public EnvDTE.Projects Projects
        {
            get { return StandIn.For<EnvDTE.Projects>(new Projects()); }
        }

        public void Open(string path)
        {
            FullName = Path.GetFullPath(path);
        }

        public void Close()
        {
            FullName = string.Empty;
        }
    }
}
