/*
 * Base class for dockable document windows. They may only float or sit in the document area, and
 * their tab context menu offers Close, Close All But This and Close All. Every close path respects
 * HideOnClose, and a real close tells the tool to drop its tab.
 */
using System;

using System.Windows.Forms;
using Microsoft.Win32;
using WeifenLuo.WinFormsUI.Docking;


namespace BelraVex.ObmeRix.Standalone
{
    public abstract class DocumentBase : DockContent
    {
        protected DocumentBase()
        {
            this.DockAreas = (DockAreas.Float | DockAreas.Document);
            ContextMenuStrip cms = new ContextMenuStrip();
            cms.Items.Add("Close");
            cms.Items.Add("Close All But This");
            cms.Items.Add("Close All");
            cms.Items[0].Click += new EventHandler(menuClose_Click);
            cms.Items[1].Click += new EventHandler(menuCloseButAll_Click);
            cms.Items[2].Click += new EventHandler(menuCloseAll_Click);
            TabPageContextMenuStrip = cms;
        }

        /// <summary>
        /// On first activation a floating pane is created, sized from the primary screen's working
        /// area: a 1920×1040 area gives 1248×416. Being declared new, this runs only when called
        /// through a DocumentBase reference.
        /// </summary>
        public new void Activate()
        {
            base.Activate();
            if (FloatPane == null)
            {
                FloatPane = DockPanel.Theme.Extender.DockPaneFactory.CreateDockPane(this, DockState.Float, false);
                FloatPane.FloatWindow.Width = (int)(Screen.PrimaryScreen.WorkingArea.Width * 0.65);
                FloatPane.FloatWindow.Height = (int)(Screen.PrimaryScreen.WorkingArea.Height * 0.4);
            }
        }

        protected override void OnDockStateChanged(EventArgs e)
        {
            base.OnDockStateChanged(e);
            // When the window is docked rather than floating, the main MDI form is brought to the
            // front.
            if(DockState != DockState.Float)
                StandaloneTool.ParentMDIForm.BringToFront();
        }

        void menuCloseAll_Click(object sender, EventArgs e)
        {
            CloseAll(exceptThis: false);
        }

        private void CloseAll(bool exceptThis = false)
        {
            if (DockPanel == null) return;
            // Copies this window's pane contents first, because closing documents changes the
            // collection while it is being enumerated. Only documents in this window's pane
            // are affected.
            if (Pane == null) return;
            var docs = new System.Collections.Generic.List<IDockContent>(Pane.Contents);
            foreach (DockContent document in docs)
                if (document != this || !exceptThis)
                {
                    if (document.HideOnClose)
                        document.Hide();
                    else
                        document.Close();
                }
        }

        void menuClose_Click(object sender, EventArgs e)
        {
            HideOrCLose();
        }

        /// <summary>
        /// Hides base Close so that calls through DocumentBase hide the window rather than close it
        /// when HideOnClose is set.
        /// </summary>
        public new void Close()
        {
            HideOrCLose();
        }

        private void HideOrCLose()
        {
            if (HideOnClose)
                Hide();
            else
                base.Close();
        }

        void menuCloseButAll_Click(object sender, EventArgs e)
        {
            CloseAll(true);
        }

        protected override void OnClosed(EventArgs e)
        {
            base.OnClosed(e);
            // Lets the tool remove its record of this tab after the window has closed.
            StandaloneTool.instance.closeTab(this);
        }


    }
}
