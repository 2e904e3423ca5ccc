// Stands in for Visual Studio: the document opening service (SVsUIShellOpenDocument, IVsUIShellOpenDocument).
using System;
using System.IO;
using Microsoft.VisualStudio.Shell.Interop;
using IOleServiceProvider = Microsoft.VisualStudio.OLE.Interop.IServiceProvider;

namespace DevEnv
{
    /// <summary>Opens a file as a text document of the main window and hands back its frame.</summary>
    public class OpenDocument
    {
        public int OpenDocumentViaProject(string pszMkDocument, ref Guid rguidLogicalView, out IOleServiceProvider ppSP,
            out IVsUIHierarchy ppHier, out uint pitemid, out IVsWindowFrame ppWindowFrame)
        {
            ppSP = Program.Services;
            ppHier = null;
            pitemid = 0;
            ppWindowFrame = null;
            if (!File.Exists(pszMkDocument))
                return Program.E_FAIL;
            ppWindowFrame = StandIn.For<IVsWindowFrame>(Program.Dte.DocumentObjects.Open(pszMkDocument));
            return 0;
        }
    }
}
