// Stands in for Visual Studio: the panes of the Output window (EnvDTE.OutputWindowPanes), 1-based or by name.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using Microsoft.VisualStudio.Shell.Interop;

namespace DevEnv
{
    public class OutputWindowPanesObject
    {
        private readonly List<EnvDTE.OutputWindowPane> panes = new List<EnvDTE.OutputWindowPane>();

        public OutputWindowPanesObject()
        {
            foreach (Guid guid in Program.OutputWindow.PaneGuids.ToList())
            {
                Guid paneGuid = guid;
                IVsOutputWindowPane pane;
                Program.OutputWindow.GetPane(ref paneGuid, out pane);
                panes.Add(StandIn.For<EnvDTE.OutputWindowPane>(new OutputWindowPaneObject(paneGuid, (OutputPane)StandIn.TargetOf(pane))));
            }
        }

        public int Count
        {
            get { return panes.Count; }
        }

        public EnvDTE.OutputWindowPane Item(object index)
        {
            string name = index as string;
            EnvDTE.OutputWindowPane pane = name != null ? panes.FirstOrDefault(p => p.Name == name) : Convert.ToInt32(index) >= 1 && Convert.ToInt32(index) <= panes.Count ? panes[Convert.ToInt32(index) - 1] : null;
            if (pane == null)
                throw new ArgumentException("No Output pane " + index);
            return pane;
        }

        public IEnumerator GetEnumerator()
        {
            return panes.GetEnumerator();
        }
    }
}
