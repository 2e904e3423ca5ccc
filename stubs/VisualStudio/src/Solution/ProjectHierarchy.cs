// Stands in for Visual Studio: a project's hierarchy (IVsHierarchy), which the package walks to collect a
// project's files: the root (VSITEMID_ROOT) is the project, its children (item ids 1..n) are the project's
// files in order, each without children. ExtObject gives the EnvDTE Project or ProjectItem; the root's
// ProjectIDGuid and TypeGuid are the .sln's.
using System;
using Microsoft.VisualStudio;
using Microsoft.VisualStudio.Shell.Interop;
using EnvDTE;
using OLE = Microsoft.VisualStudio.OLE.Interop;

namespace DevEnv
{
    public class ProjectHierarchy : IVsHierarchy
    {
        public readonly ProjectModel Project;

        public ProjectHierarchy(ProjectModel project)
        {
            Project = project;
        }

        private int ItemCount
        {
            get { return Project.ProjectItems.Count; }
        }

        public int GetProperty(uint itemid, int propid, out object pvar)
        {
            pvar = null;
            bool root = itemid == VSConstants.VSITEMID_ROOT;
            if (!root && (itemid < 1 || itemid > ItemCount))
                return VSConstants.E_INVALIDARG;
            switch (propid)
            {
                case (int)__VSHPROPID.VSHPROPID_ExtObject:
                    pvar = root ? (object)Project : Project.ProjectItems.Item((int)itemid);
                    return VSConstants.S_OK;
                case (int)__VSHPROPID.VSHPROPID_Name:
                    pvar = root ? Project.Name : Project.ProjectItems.Item((int)itemid).Name;
                    return VSConstants.S_OK;
                case (int)__VSHPROPID.VSHPROPID_FirstChild:
                case (int)__VSHPROPID.VSHPROPID_FirstVisibleChild:
                    pvar = root && ItemCount > 0 ? 1 : unchecked((int)VSConstants.VSITEMID_NIL);
                    return VSConstants.S_OK;
                case (int)__VSHPROPID.VSHPROPID_NextSibling:
                case (int)__VSHPROPID.VSHPROPID_NextVisibleSibling:
                    pvar = !root && itemid < ItemCount ? (int)itemid + 1 : unchecked((int)VSConstants.VSITEMID_NIL);
                    return VSConstants.S_OK;
                case (int)__VSHPROPID.VSHPROPID_Parent:
                    pvar = root ? unchecked((int)VSConstants.VSITEMID_NIL) : unchecked((int)VSConstants.VSITEMID_ROOT);
                    return VSConstants.S_OK;
            }
            return VSConstants.DISP_E_MEMBERNOTFOUND;
        }

        public int GetGuidProperty(uint itemid, int propid, out Guid pguid)
        {
            pguid = Guid.Empty;
            if (itemid != VSConstants.VSITEMID_ROOT)
                return VSConstants.DISP_E_MEMBERNOTFOUND;
            if (propid == (int)__VSHPROPID.VSHPROPID_ProjectIDGuid)
                pguid = new Guid(Project.Entry.Guid);
            else if (propid == (int)__VSHPROPID.VSHPROPID_TypeGuid)
                pguid = new Guid(Project.Entry.TypeGuid);
            else
                return VSConstants.DISP_E_MEMBERNOTFOUND;
            return VSConstants.S_OK;
        }

        public int GetCanonicalName(uint itemid, out string pbstrName)
        {
            pbstrName = itemid == VSConstants.VSITEMID_ROOT ? Project.FullName : Project.ProjectItems.Item((int)itemid).get_FileNames(1);
            return VSConstants.S_OK;
        }

        public int SetSite(OLE.IServiceProvider psp) { throw new NotImplementedException(); }
        public int GetSite(out OLE.IServiceProvider ppSP) { throw new NotImplementedException(); }
        public int QueryClose(out int pfCanClose) { throw new NotImplementedException(); }
        public int Close() { throw new NotImplementedException(); }
        public int SetGuidProperty(uint itemid, int propid, ref Guid rguid) { throw new NotImplementedException(); }
        public int SetProperty(uint itemid, int propid, object var) { throw new NotImplementedException(); }
        public int GetNestedHierarchy(uint itemid, ref Guid iidHierarchyNested, out IntPtr ppHierarchyNested, out uint pitemidNested) { throw new NotImplementedException(); }
        public int ParseCanonicalName(string pszName, out uint pitemid) { throw new NotImplementedException(); }
        public int Unused0() { throw new NotImplementedException(); }
        public int AdviseHierarchyEvents(IVsHierarchyEvents pEventSink, out uint pdwCookie) { throw new NotImplementedException(); }
        public int UnadviseHierarchyEvents(uint dwCookie) { throw new NotImplementedException(); }
        public int Unused1() { throw new NotImplementedException(); }
        public int Unused2() { throw new NotImplementedException(); }
        public int Unused3() { throw new NotImplementedException(); }
        public int Unused4() { throw new NotImplementedException(); }
    }
}
