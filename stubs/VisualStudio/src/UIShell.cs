// Stands in for Visual Studio: the UI shell service (SVsUIShell, IVsUIShell and IVsUIShell2).
using System;
using System.Collections.Generic;
using System.Drawing;
using System.Windows.Forms;
using Microsoft.VisualStudio.Shell.Interop;
using IOleServiceProvider = Microsoft.VisualStudio.OLE.Interop.IServiceProvider;

namespace DevEnv
{
    /// <summary>Creates and finds the tool windows (frames hosted by the main window) and answers the theme colours.</summary>
    public class UIShell
    {
        private readonly Dictionary<Guid, IVsWindowFrame> toolWindows = new Dictionary<Guid, IVsWindowFrame>();

        public int CreateToolWindow(uint grfCTW, uint dwToolWindowId, object punkTool, ref Guid rclsidTool, ref Guid rguidPersistenceSlot,
            ref Guid rguidAutoActivate, IOleServiceProvider psp, string pszCaption, int[] pfDefaultPosition, out IVsWindowFrame ppWindowFrame)
        {
            IVsWindowPane pane = (IVsWindowPane)punkTool;
            pane.SetSite(psp ?? Program.Services);
            ToolWindowFrame frame = new ToolWindowFrame(pane, rguidPersistenceSlot, pszCaption);
            Program.Window.Frames.Add(frame);
            ppWindowFrame = StandIn.For<IWindowFrame>(frame);
            toolWindows[rguidPersistenceSlot] = ppWindowFrame;
            return 0;
        }

        /// <summary>
        /// The frame of a tool window already created (null if there is none), or of a shell window made on demand
        /// (FTW_fForceCreate): the Output window, or the Find and Replace window, which the host only shows empty.
        /// </summary>
        public int FindToolWindow(uint grfFTW, ref Guid rguidPersistenceSlot, out IVsWindowFrame ppWindowFrame)
        {
            if (toolWindows.TryGetValue(rguidPersistenceSlot, out ppWindowFrame) || (grfFTW & (uint)__VSFINDTOOLWIN.FTW_fForceCreate) == 0)
                return 0;
            if (rguidPersistenceSlot == OutputWindow.ToolWindowGuid)
                ppWindowFrame = Program.OutputWindow.Frame;
            else if (rguidPersistenceSlot == new Guid(EnvDTE.Constants.vsWindowKindFindReplace))
                ppWindowFrame = StandIn.For<IWindowFrame>(new ToolWindowFrame(null, rguidPersistenceSlot, "Find and Replace", new Panel()));
            else
                return Program.E_FAIL;
            toolWindows[rguidPersistenceSlot] = ppWindowFrame;
            return 0;
        }

        /// <summary>Modal dialogs of the package are shown while the main window stays as it is.</summary>
        public int EnableModeless(int fEnable)
        {
            return 0;
        }

        /// <summary>
        /// The theme's colours, taken from the system colours by the kind the colour's name tells (link, text, border,
        /// highlight, background).
        /// </summary>
        public int GetVSSysColorEx(int dwSysColIndex, out uint pdwRGBval)
        {
            string name = (Enum.GetName(typeof(__VSSYSCOLOREX3), dwSysColIndex) ?? Enum.GetName(typeof(__VSSYSCOLOREX), dwSysColIndex) ?? string.Empty).ToUpperInvariant();
            Color color = SystemColors.Control;
            if (name.Contains("LINK"))
                color = SystemColors.HotTrack;
            else if (name.Contains("TEXT") || name.Contains("GLYPH"))
                color = SystemColors.ControlText;
            else if (name.Contains("BORDER") || name.Contains("SEPARATOR"))
                color = SystemColors.ControlDark;
            else if (name.Contains("MOUSEOVER") || name.Contains("SELECTED") || name.Contains("HIGHLIGHT"))
                color = SystemColors.Highlight;
            else if (name.Contains("WINDOW") || name.Contains("BOX"))
                color = SystemColors.Window;
            pdwRGBval = (uint)ColorTranslator.ToWin32(color);
            return 0;
        }
    }
}
