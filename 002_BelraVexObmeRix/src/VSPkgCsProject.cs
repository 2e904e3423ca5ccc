/*
 * Adapts C# projects and C# project items from the IDE to the tool's project interfaces, working
 * out directory, path and name from the project's full path. The two classes give different names:
 * the project class returns the file name of the project path, extension included, while the item
 * class returns the containing project's Name.
 */
using System.IO;
using EnvDTE;
using EnvDTE80;

namespace BelraVex.ObmeRix
{
	public class VsPkgCsProject : ICsProjectContainingItem, IProjectContainingItem, IProcessableItem
	{
		private readonly Project _project;

		public VsPkgCsProject(Project project)
		{
			this._project = project;
		}

		public string GetProjectDir()
		{
		    return Path.GetDirectoryName(_project.FullName);
		}

	    public string GetProjectPath()
	    {
	        return _project.FullName;
	    }

        public string GetProjectName()
        {
            // Path.GetFileName keeps the extension, so "C:\app\App.csproj" gives "App.csproj".
            return Path.GetFileName(_project.FullName);
        }
	}

	public class VsPkgCsProjectItem : ICsSourceFileItem, IIndividualFileItem, ICsProjectContainingItem, IProjectContainingItem, IProcessableItem
	{
	    public string ProjectPath { get { return _csProjectItem.ContainingProject.FullName; } }

		private readonly ProjectItem _csProjectItem;

		public VsPkgCsProjectItem(ProjectItem csProjectItem)
		{
			this._csProjectItem = csProjectItem;
		}

		public string GetProjectDir()
		{
		    return Path.GetDirectoryName(_csProjectItem.ContainingProject.FullName);
		}

	    public string GetProjectPath()
	    {
	        return _csProjectItem.ContainingProject.FullName;
	    }

	    /// <summary>
	    /// This uses the project's Name property, not the file name, so it can differ from
	    /// VsPkgCsProject.GetProjectName for the same project.
	    /// </summary>
	    public string GetProjectName()
		{
			return _csProjectItem.ContainingProject.Name;
		}

		public string GetSourceFileName()
		{
			return Application.GetSourceFilename(_csProjectItem);
		}
	}
}
