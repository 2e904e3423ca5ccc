// Stands in for Visual Studio: the VC project engine object (VCProject.VCProjectEngine). The package only
// casts it to VCProjectEngine to see that the project is a usable VC project (IsCompilerRight).

using System;
using VCProjectEngine = Microsoft.VisualStudio.VCProjectEngine.VCProjectEngine;
using VCToolFile = Microsoft.VisualStudio.VCProjectEngine.VCToolFile;
using IVCProjectBuildService = Microsoft.VisualStudio.VCProjectEngine.IVCProjectBuildService;

namespace DevEnv
{
    public class VCProjectEngineObject : VCProjectEngine
    {
        public bool BuildLogging { get { throw new NotImplementedException(); } set { throw new NotImplementedException(); } }
        public bool BuildTiming { get { throw new NotImplementedException(); } set { throw new NotImplementedException(); } }
        public bool PerformanceLogging { get { throw new NotImplementedException(); } set { throw new NotImplementedException(); } }
        public object Events { get { throw new NotImplementedException(); } }
        public object Platforms { get { throw new NotImplementedException(); } }
        public object Projects { get { throw new NotImplementedException(); } }
        public object PropertySheets { get { throw new NotImplementedException(); } }
        public bool ShowEnvironmentInBuildLog { get { throw new NotImplementedException(); } set { throw new NotImplementedException(); } }
        public string ToolFileSearchPaths { get { throw new NotImplementedException(); } set { throw new NotImplementedException(); } }
        public object ToolFiles { get { throw new NotImplementedException(); } }
        public bool ValidateSchemas { get { throw new NotImplementedException(); } set { throw new NotImplementedException(); } }
        public bool IsSystemInclude(string Include) { throw new NotImplementedException(); }
        public object CreateProject(string projectName) { throw new NotImplementedException(); }
        public object LoadProject(string projectName) { throw new NotImplementedException(); }
        public void RemoveProject(object project) { throw new NotImplementedException(); }
        public object LoadPropertySheet(string bstrName) { throw new NotImplementedException(); }
        public object CreatePropertySheet(string Name) { throw new NotImplementedException(); }
        public void RemovePropertySheet(object PropertySheet) { throw new NotImplementedException(); }
        public string Evaluate(string In) { throw new NotImplementedException(); }
        public void AddFakeProps(int idStart, int idEnd, int idOffset) { throw new NotImplementedException(); }
        public VCToolFile LoadToolFile(string File) { throw new NotImplementedException(); }
        public VCToolFile CreateToolFile(string Name) { throw new NotImplementedException(); }
        public int WaitForMultipleHandles(uint timeout, System.Array saHandles) { throw new NotImplementedException(); }
        public IVCProjectBuildService GetVCProjectBuildService(string pszProjectFullPath, string pszProjectUniqueName, ref System.Guid guidProject, object pHierarchy) { throw new NotImplementedException(); }
    }
}
