// Stands in for Visual Studio: an enumeration of project hierarchies (IEnumHierarchies), as
// IVsSolution.GetProjectEnum gives it.
using System;
using System.Collections.Generic;
using Microsoft.VisualStudio;
using Microsoft.VisualStudio.Shell.Interop;

namespace DevEnv
{
    public class HierarchyEnumerator : IEnumHierarchies
    {
        private readonly List<IVsHierarchy> hierarchies;
        private int next;

        public HierarchyEnumerator(List<IVsHierarchy> hierarchies)
        {
            this.hierarchies = hierarchies;
        }

        public int Next(uint celt, IVsHierarchy[] rgelt, out uint pceltFetched)
        {
            pceltFetched = 0;
            while (pceltFetched < celt && next < hierarchies.Count)
                rgelt[pceltFetched++] = hierarchies[next++];
            return pceltFetched == celt ? VSConstants.S_OK : VSConstants.S_FALSE;
        }

        public int Skip(uint celt)
        {
            next = Math.Min(hierarchies.Count, next + (int)celt);
            return VSConstants.S_OK;
        }

        public int Reset()
        {
            next = 0;
            return VSConstants.S_OK;
        }

        public int Clone(out IEnumHierarchies ppenum) { throw new NotImplementedException(); }
    }
}
