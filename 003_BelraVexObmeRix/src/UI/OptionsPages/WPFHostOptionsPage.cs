/*
 * Base of the options pages whose content is a WPF control: the page hosts the control its
 * subclass builds, names itself, and tells the control when the page is opened (PreviewOpenPage,
 * before it is shown) and when the options dialog closes (PreviewClosePage, before the page
 * handles the close).
 */
using System;
using System.ComponentModel;
using System.Windows;
using Microsoft.VisualStudio.Shell;

namespace BelraVex.ObmeRix.UI.OptionsPages
{
    public abstract class WPFHostOptionsPage : UIElementDialogPage
    {
        public event OnOpenPageEventHandler PreviewOpenPage;
        public event OnClosePageEventHandler PreviewClosePage;

        protected abstract UIElement WPFControl { get; }

        /// <summary>The page's control, for a host outside Visual Studio (the Standalone's options dialog).</summary>
        internal UIElement HostedControl
        {
            get { return WPFControl; }
        }

        /// <summary>Activates the page for such a host, as Visual Studio does before showing it (PreviewOpenPage fills the control).</summary>
        internal void Open()
        {
            OnActivate(new CancelEventArgs());
        }

        protected override UIElement Child
        {
            get { return WPFControl; }
        }

        protected abstract string GetPageName();

        protected override void OnActivate(CancelEventArgs e)
        {
            OnOpenPageEventHandler handler = PreviewOpenPage;
            if (handler != null)
                handler(this, EventArgs.Empty);
            base.OnActivate(e);
        }

        protected override void OnClosed(EventArgs e)
        {
            OnClosePageEventHandler handler = PreviewClosePage;
            if (handler != null)
                handler(this, EventArgs.Empty);
            base.OnClosed(e);
        }
    }
}
