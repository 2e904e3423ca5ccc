// Stands in for Visual Studio: DTE.Windows, the tool windows the package created.
using System.Collections;
using System.Collections.Generic;

namespace DevEnv
{
    /// <summary>The tool window frames of the main window, as automation windows (Caption, Close).</summary>
    public class Windows
    {
        public int Count
        {
            get { return Program.Window.Frames.Count; }
        }

        public IEnumerator GetEnumerator()
        {
            var windows = new List<EnvDTE.Window>();
            foreach (ToolWindowFrame frame in Program.Window.Frames)
                windows.Add(StandIn.For<EnvDTE.Window>(frame));
            return windows.GetEnumerator();
        }
    }
}
