/*
 * Hosts a WPF control in an options page and sends its edits to the shared SettingsManager
 * settings, not to the page's own storage, since the save and load overrides do nothing. The
 * control is given this page, whose ChangeInErrors and CodeIsEnabled both work on the
 * DisableDetectableErrors string. Applying the page saves the shared settings and refreshes the
 * error list pane if one exists.
 */
using System;
using System.Linq;
using System.ServiceModel;
using Microsoft.VisualStudio.Shell;
using Microsoft.VisualStudio.Shell.Interop;
using System.Windows;
using BelraVex.ObmeRix.UI.OptionsPages;

namespace BelraVex.ObmeRix
{
    public abstract class OptionsPageDetectableErrors : WPFHostOptionsPage
    {
        private UIElement _wpfControl;

        protected override UIElement WPFControl
        {
            get
            {
                // The control is built on first access and then reused for as long as this page
                // object lives.
                if (_wpfControl == null)
                {
                    _wpfControl = new DetectableErrorsControl(this);
                }
                return _wpfControl;
            }
        }

        public override void SaveSettingsToStorage()
        {
        }

        public override void LoadSettingsFromStorage()
        {
        }

        public override void SaveSettingsToXml(IVsSettingsWriter writer)
        {
        }

        public override void LoadSettingsFromXml(IVsSettingsReader reader)
        {
        }

        public void ChangeInErrors(string code, bool enable)
        {
            Common.ModifyDetactableErrors(ref SettingsManager.Instance.Settings.DisableDetectableErrors, code, enable);
        }

        protected bool CodeIsEnabled(string code)
        {
            // A code counts as disabled when its uppercased form followed by a space appears in
            // the list, so "ab12" is looked up as "AB12 ".
            return !(SettingsManager.Instance.Settings.DisableDetectableErrors.Contains(code.ToUpper() + " "));
        }

        protected override void OnClosed(EventArgs e)
        {
            base.OnClosed(e);
        }

        protected override void OnDeactivate(System.ComponentModel.CancelEventArgs e)
        {
        }

        protected override void OnApply(PageApplyEventArgs e)
        {
            // While processing is running, Apply neither saves nor refreshes, so any changes made
            // stay only in memory.
            if (ProcessingStarted.IsRunning) return;

            SettingsManager.Instance.Save(string.Empty);

            if (ObmeRix.EVBENORErrorList_pane != null)
            {
                ObmeRix.EVBENORErrorList_pane.control.RefreshErrorList();
                ObmeRix.EVBENORErrorList_pane.control.DumpTestData();
            }
        }
    }
}
