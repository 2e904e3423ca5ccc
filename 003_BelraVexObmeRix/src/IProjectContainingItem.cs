/*
 * Processable item tied to a project, reporting the project's name, directory and path.
 */
using EnvDTE;
using EnvDTE80;

namespace BelraVex.ObmeRix
{
    public interface IProjectContainingItem : IProcessableItem
    {
        string GetProjectName();
        string GetProjectDir();
        string GetProjectPath();
    }
}
