/*
 * Wraps the start page control in a document tab that can sit only in the document area. The tab
 * uses the main form's font and brings that form forward when its dock state changes. It disposes
 * the control once, guarded by a lock and a flag.
 */
using System;
using BelraVex.ObmeRix.UI;
using BelraVex.ObmeRix.Standalone.Properties;
using System.Windows.Forms;
using WeifenLuo.WinFormsUI.Docking;

namespace BelraVex.ObmeRix.Standalone
{
    class StartPageWindow : DocumentBase
    {
        private readonly StartPage sp;
        private readonly Object _locker = new Object();

        public StartPageWindow()
            : base()
        {
            
            Text = "Start Page";
            this.Icon = Resources.Package;

            this.ShowHint = DockState.Document;
            // Limited to the document area, so the start page cannot be floated or docked to an
            // edge.
            this.DockAreas = DockAreas.Document;
            this.Icon = Resources.Package;

            sp = new StartPage();
            sp.Dock = DockStyle.Fill;
            sp.Font = StandaloneTool.ParentMDIForm.Font;
            Controls.Add(sp);
        }

        protected override void OnDockStateChanged(EventArgs e)
        {
            base.OnDockStateChanged(e);
            // For any dock state other than floating, the main form is brought to the front.
            if (this.DockState != DockState.Float)
            {
                StandaloneTool.ParentMDIForm.BringToFront();
            }
        }

        private bool disposed = false;
        protected override void Dispose(bool disposing)
        {

            // Repeated Dispose calls return early, so the start page control is disposed only
            // once.
            lock (_locker)
            {
                if (disposed)
                {
                    return;
                }

                if (disposing)
                {
                    sp.Dispose();
                }

                base.Dispose(disposing);
                disposed = true;
            }
        }
    }
}
