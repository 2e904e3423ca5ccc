// Stands in for Visual Studio: one pane of the Output window as the automation model gives it
// (EnvDTE.OutputWindowPane): its name, its GUID ("{...}") and its text (TextDocument).
using System;

namespace DevEnv
{
    public class OutputWindowPaneObject
    {
        private readonly Guid guid;
        private readonly OutputPane pane;

        public OutputWindowPaneObject(Guid guid, OutputPane pane)
        {
            this.guid = guid;
            this.pane = pane;
        }

        public string Guid
        {
            get { return guid.ToString("B").ToUpperInvariant(); }
        }

        public string Name
        {
            get
            {
                string name = null;
                pane.GetName(ref name);
                return name;
            }
        }

        public EnvDTE.TextDocument TextDocument
        {
            get { return StandIn.For<EnvDTE.TextDocument>(new PaneTextPoint(pane, false)); }
        }

        public void OutputString(string Text)
        {
            pane.OutputString(Text);
        }

        public void Clear()
        {
            pane.Clear();
        }

        public void Activate()
        {
            pane.Activate();
        }
    }
}
