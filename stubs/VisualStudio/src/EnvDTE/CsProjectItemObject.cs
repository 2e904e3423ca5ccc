// Stands in for Visual Studio: the C# project system's object of a file (VSLangProj.VSProjectItem,
// ProjectItem.Object of a C# project's file).
using System;
using EnvDTE;
using VSLangProj;

namespace DevEnv
{
    public class CsProjectItemObject : VSProjectItem
    {
        private readonly ProjectItem item;

        public CsProjectItemObject(ProjectItem item)
        {
            this.item = item;
        }

        public ProjectItem ProjectItem
        {
            get { return item; }
        }

        public Project ContainingProject
        {
            get { return item.ContainingProject; }
        }

        public DTE DTE { get { throw new NotImplementedException(); } }
        public void RunCustomTool() { throw new NotImplementedException(); }
    }
}
