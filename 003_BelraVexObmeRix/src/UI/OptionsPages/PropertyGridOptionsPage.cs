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

        // The properties read and write SettingsManager's settings: Visual Studio's storage is kept out,
        // and OK saves those settings.
        public override void SaveSettingsToStorage() { }
        public override void LoadSettingsFromStorage() { }

        protected override void OnApply(PageApplyEventArgs e)
        {
            SettingsManager.Instance.Save(string.Empty);
        }
    }
}
