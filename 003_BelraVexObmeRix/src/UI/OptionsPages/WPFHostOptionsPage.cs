/*
 * Base of the options pages whose content is a WPF control: the page hosts the control its
 * subclass builds, and names itself.
 */
using System.Windows;
using Microsoft.VisualStudio.Shell;

namespace BelraVex.ObmeRix.UI.OptionsPages
{
    public abstract class WPFHostOptionsPage : UIElementDialogPage
    {
        protected abstract UIElement WPFControl { get; }

        protected override UIElement Child
        {
            get { return WPFControl; }
        }

        protected abstract string GetPageName();
    }
}
