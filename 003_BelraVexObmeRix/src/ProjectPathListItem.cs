/*
 * A project of the open solution as the suppressed-messages dialog lists it: its name, and the path
 * of its .suppress file (beside the project file, SuppressionUtils.GetSuppressPath).
 */
using System.IO;

namespace BelraVex.ObmeRix
{
    public class ProjectPathListItem
    {
        public string Name { get; private set; }
        public string FullPath { get; private set; }
        public string PMBFilePath { get; private set; }

        public ProjectPathListItem(string fullPath, string name)
        {
            FullPath = fullPath;
            Name = name;
            PMBFilePath = SuppressionUtils.GetSuppressPath(fullPath);
        }

        /// <summary>A path without a project name, e.g. the Standalone's .suppress file: named after the file.</summary>
        public ProjectPathListItem(string fullPath)
            : this(fullPath, Path.GetFileNameWithoutExtension(fullPath))
        {
        }

        public override string ToString()
        {
            return Name;
        }
    }
}
