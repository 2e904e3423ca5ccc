/*
 * Follows a tool window frame (as its view helper) and writes each change of position, size,
 * docking and visibility to the package's Output pane, then raises StatusChange so the control
 * shown in the window can repaint.
 */
using System;
using Microsoft.VisualStudio;
using Microsoft.VisualStudio.Shell.Interop;

namespace BelraVex.ObmeRix
{
    public class WindowStatus : IVsWindowFrameNotify3
    {
        private readonly IVsOutputWindowPane outputPane;

        public event EventHandler<EventArgs> StatusChange;

        public int X { get; private set; }
        public int Y { get; private set; }
        public int Width { get; private set; }
        public int Height { get; private set; }
        public bool IsDockable { get; private set; }
        public bool Visible { get; private set; }

        public WindowStatus(IVsOutputWindowPane outputWindowPane)
        {
            outputPane = outputWindowPane;
        }

        private int Changed(string what)
        {
            if (outputPane != null)
                outputPane.OutputString(string.Format("{0}: X={1} Y={2} Width={3} Height={4} Dockable={5} Visible={6}\n",
                    what, X, Y, Width, Height, IsDockable, Visible));
            EventHandler<EventArgs> handler = StatusChange;
            if (handler != null)
                handler(this, EventArgs.Empty);
            return VSConstants.S_OK;
        }

        public int OnShow(int fShow)
        {
            Visible = fShow != (int)__FRAMESHOW.FRAMESHOW_WinHidden && fShow != (int)__FRAMESHOW.FRAMESHOW_WinMinimized;
            return Changed("Show");
        }

        public int OnMove(int x, int y, int w, int h)
        {
            X = x; Y = y; Width = w; Height = h;
            return Changed("Move");
        }

        public int OnSize(int x, int y, int w, int h)
        {
            X = x; Y = y; Width = w; Height = h;
            return Changed("Size");
        }

        public int OnDockableChange(int fDockable, int x, int y, int w, int h)
        {
            IsDockable = fDockable != 0;
            X = x; Y = y; Width = w; Height = h;
            return Changed("Dockable");
        }

        public int OnClose(ref uint pgrfSaveOptions)
        {
            return VSConstants.S_OK;
        }
    }
}
