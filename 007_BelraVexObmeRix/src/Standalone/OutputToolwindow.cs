/*
 * Provides a dockable output window that fills itself with an error list control and prefers
 * docking at the bottom of the main MDI form. Closing it from its tab menu hides it while
 * HideOnClose is set. Showing it prepares a float pane sized from the primary screen. Disposal is
 * guarded so that the list is released once.
 */
using System;
using System.Windows.Forms;

using WeifenLuo.WinFormsUI.Docking;

using BelraVex.ObmeRix.UI.DynamicErrorList;

namespace BelraVex.ObmeRix.Standalone
{
    internal class OutputToolwindow : DockContent
    {
        private readonly DynamicErrorListControl ErrorList;
        private readonly object _locker = new object();

        private bool disposed;

        public OutputToolwindow()
        {
            this.Text = "Analyzer Output";
            Icon      = Resources.Package;

            HideOnClose = true;
            ShowHint    = DockState.DockBottom;
            DockAreas   = DockAreas.Float | DockAreas.DockLeft | DockAreas.DockRight | DockAreas.DockTop | DockAreas.DockBottom | DockAreas.Document;

            Icon = Resources.Package;

            ErrorList = new DynamicErrorListControl();
            ErrorList.Dock = DockStyle.Fill;
            // StandaloneTool.ParentMDIForm must already be set when this window is constructed,
            // because its font is read here.
            ErrorList.Font = StandaloneTool.ParentMDIForm.Font;
            Controls.Add(ErrorList);

            var menu = new ContextMenuStrip();
            menu.Items.Add("Close");
            // Items[0] is the Close item just added, which is the only entry in the menu.
            menu.Items[0].Click += menuClose_Click;

            TabPageContextMenuStrip = menu;
        }

        private void menuClose_Click(object sender, EventArgs e)
        {
            if (HideOnClose)
            {
                Hide();
            }
            else
            {
                Close();
            }
        }

        public void Show(DockPanel dockPanel)
        {
            base.Show(dockPanel);

            // The float pane is created only on the first show and reused afterwards; a 1920x1080
            // working area gives a 1440x360 floating window.
            if (FloatPane == null)
            {
                FloatPane = DockPanel.Theme.Extender.DockPaneFactory.CreateDockPane(this, DockState.Float, false);
                FloatPane.FloatWindow.Width  = (int)(Screen.PrimaryScreen.WorkingArea.Width * 0.75);
                FloatPane.FloatWindow.Height = Screen.PrimaryScreen.WorkingArea.Height / 3;
            }

        }

        protected override void OnDockStateChanged(EventArgs e)
        {
            base.OnDockStateChanged(e);            

            if (DockState != DockState.Float)
            {
                StandaloneTool.ParentMDIForm.BringToFront();
            }
        }

        protected override void Dispose(bool disposing) 
        {
            // The lock and the flag make repeated or concurrent calls return early instead of
            // disposing the list twice.
            lock (_locker)
            {
                if (disposed)
                {
                    return;
                }

                if (disposing)
                {
                    ErrorList.Dispose();
                }

                base.Dispose(disposing);

                disposed = true;
            }
        }
    }
}
