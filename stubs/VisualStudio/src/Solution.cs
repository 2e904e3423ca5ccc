// Stands in for Visual Studio: the path of the open solution (DTE.Solution itself is SolutionExplorer's SolutionModel).
using System.IO;

namespace DevEnv
{
    /// <summary>The solution file given to the host (none: no solution is open).</summary>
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
