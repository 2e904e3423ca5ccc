// Stands in for Visual Studio: a tool window's frame (IVsWindowFrame), hosted by the main window.
using System;
using System.Collections.Generic;
using System.Windows.Forms;
using Microsoft.VisualStudio.Shell;
using Microsoft.VisualStudio.Shell.Interop;

namespace DevEnv
{
    /// <summary>
    /// The frame of one tool window: its pane's control becomes a tab of the main window, or a window of its own
    /// when the package registers the tool window as floating (ProvideToolWindow, Style = Float).
    /// </summary>
    public class ToolWindowFrame
    {
        private readonly Dictionary<int, object> properties = new Dictionary<int, object>();
        private readonly Dictionary<uint, IVsWindowFrameNotify> sinks = new Dictionary<uint, IVsWindowFrameNotify>();
        private uint lastCookie;
        public readonly IVsWindowPane Pane;
        public readonly Guid Slot;
        public readonly bool Floating;
        public Control Host;
        private readonly Control content;

        /// <summary>A frame for the package's pane, or (content given) for a window of the shell's own.</summary>
        public ToolWindowFrame(IVsWindowPane pane, Guid slot, string caption, Control content = null)
        {
            Pane = pane;
            this.content = content;
            Slot = slot;
            properties[(int)__VSFPROPID.VSFPROPID_Caption] = caption;
            if (pane != null)
                foreach (ProvideToolWindowAttribute registration in Program.Package.GetType().GetCustomAttributes(typeof(ProvideToolWindowAttribute), true))
                    if (registration.ToolType.GUID == slot)
                        Floating = registration.Style == VsDockStyle.Float;
        }

        public string Caption
        {
            get { return properties[(int)__VSFPROPID.VSFPROPID_Caption] as string; }
        }

        /// <summary>The control the pane shows (its Window), or the shell window's own control.</summary>
        public Control Content
        {
            get
            {
                WindowPane windowPane = Pane as WindowPane;
                return windowPane != null ? windowPane.Window as Control : content;
            }
        }

        public int Show()
        {
            Program.Window.ShowFrame(this, true);
            return 0;
        }

        public int Hide()
        {
            Program.Window.HideFrame(this);
            return 0;
        }

        /// <summary>As an automation window (DTE.Windows): closing a tool window hides it.</summary>
        public void Close(EnvDTE.vsSaveChanges SaveChanges)
        {
            Hide();
        }

        public int IsVisible()
        {
            return Host != null && Host.Visible ? 0 : 1;
        }

        public int IsOnScreen(out int pfOnScreen)
        {
            pfOnScreen = IsVisible() == 0 ? 1 : 0;
            return 0;
        }

        public int SetProperty(int propid, object var)
        {
            properties[propid] = var;
            if (propid == (int)__VSFPROPID.VSFPROPID_Caption && Host != null)
                Program.Window.ShowCaption(this);
            return 0;
        }

        public int GetProperty(int propid, out object pvar)
        {
            return properties.TryGetValue(propid, out pvar) ? 0 : Program.E_NOTIMPL;
        }

        public int Advise(IVsWindowFrameNotify pNotify, out uint pdwCookie)
        {
            pdwCookie = ++lastCookie;
            sinks.Add(pdwCookie, pNotify);
            return 0;
        }

        public int Unadvise(uint dwCookie)
        {
            sinks.Remove(dwCookie);
            return 0;
        }

        /// <summary>Tells the view helper (IVsWindowFrameNotify3) and the advised sinks of the frame's showing or hiding.</summary>
        public void Notify(__FRAMESHOW show)
        {
            object helper;
            GetProperty((int)__VSFPROPID.VSFPROPID_ViewHelper, out helper);
            IVsWindowFrameNotify3 notify = helper as IVsWindowFrameNotify3;
            if (notify != null)
            {
                notify.OnShow((int)show);
                notify.OnSize(Host.Left, Host.Top, Host.Width, Host.Height);
            }
            foreach (IVsWindowFrameNotify sink in new List<IVsWindowFrameNotify>(sinks.Values))
                sink.OnShow((int)show);
        }
    }
}
