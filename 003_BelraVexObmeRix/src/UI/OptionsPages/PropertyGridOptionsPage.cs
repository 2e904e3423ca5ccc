/*
 * Base of the options pages shown as a property grid of the page's own properties (Visual Studio's
 * DialogPage grid); each page names itself.
 */
using Microsoft.VisualStudio.Shell;

namespace BelraVex.ObmeRix.UI.OptionsPages
{
    public abstract class PropertyGridOptionsPage : DialogPage
    {
        protected abstract string GetPageName();
    }
}
