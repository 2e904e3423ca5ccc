// Stands in for Visual Studio: the Output window (SVsOutputWindow, IVsOutputWindow) with its panes.
using System;
using System.Collections.Generic;
using System.Windows.Forms;
using Microsoft.VisualStudio.Shell.Interop;

namespace DevEnv
{
    /// <summary>The Output tool window: one tab of text for each pane created in it.</summary>
    public class OutputWindow
    {
        /// <summary>The Output window's tool window GUID (GuidList.guidOutputWindowFrame).</summary>
        public static readonly Guid ToolWindowGuid = new Guid("34e76e81-ee4a-11d0-ae2e-00a0c90fffc3");

        private readonly TabControl panesView = new TabControl { Dock = DockStyle.Fill };
        private readonly Dictionary<Guid, IVsOutputWindowPane> panes = new Dictionary<Guid, IVsOutputWindowPane>();
        public readonly IVsWindowFrame Frame;

        public OutputWindow()
        {
            Frame = StandIn.For<IWindowFrame>(new ToolWindowFrame(null, ToolWindowGuid, "Output", panesView));
        }

        public int CreatePane(ref Guid rguidPane, string pszPaneName, int fInitVisible, int fClearWithSolution)
        {
            if (panes.ContainsKey(rguidPane))
                return 0;
            TextBox text = new TextBox { Multiline = true, ReadOnly = true, ScrollBars = ScrollBars.Both, Dock = DockStyle.Fill, WordWrap = false };
            TabPage page = new TabPage(pszPaneName);
            page.Controls.Add(text);
            panesView.TabPages.Add(page);
            panes[rguidPane] = StandIn.For<IVsOutputWindowPane>(new OutputPane(page, text));
            return 0;
        }

        public IEnumerable<Guid> PaneGuids
        {
            get { return panes.Keys; }
        }

        public int GetPane(ref Guid rguidPane, out IVsOutputWindowPane ppPane)
        {
            return panes.TryGetValue(rguidPane, out ppPane) ? 0 : Program.E_FAIL;
        }
    }
}
