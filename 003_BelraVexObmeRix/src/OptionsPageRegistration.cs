/*
 * The Registration options page (Tools > Options > EVBENOR-Studio > Registration, also opened by
 * the Registration command): edits the user name and serial number that ApplicationSettings holds.
 * Apply saves them (Settings.xml, and EVBENOR-Studio.lic through GenerateLicFile) and reloads
 * LicenseInfo, whose state the error list follows. LicenseInfo cannot verify a serial number, so an
 * entered one is reported Invalid and never taken as Valid.
 */
using System.ComponentModel;
using System.Runtime.InteropServices;
using Microsoft.VisualStudio.Shell;
using Microsoft.VisualStudio.Shell.Interop;
using BelraVex.ObmeRix.CommonTypes;
using BelraVex.ObmeRix.UI.OptionsPages;

namespace BelraVex.ObmeRix
{
    [Guid(GuidList.guidPageRegistrationString)]
    public class OptionsPageRegistration : PropertyGridOptionsPage
    {
        protected override string GetPageName()
        {
            return "Registration";
        }

        [Category("Registration Info"), Description("The registration name, as given with the serial number.")]
        public string UserName
        {
            get { return SettingsManager.Instance.Settings.UserName; }
            set { SettingsManager.Instance.Settings.UserName = value; }
        }

        [Category("Registration Info"), Description("The serial number that goes with the registration name.")]
        public string SerialNumber
        {
            get { return SettingsManager.Instance.Settings.SerialNumber; }
            set { SettingsManager.Instance.Settings.SerialNumber = value; }
        }

        // The values live in SettingsManager only; the page itself persists nothing.
        public override void SaveSettingsToStorage() { }
        public override void LoadSettingsFromStorage() { }
        public override void SaveSettingsToXml(IVsSettingsWriter writer) { }
        public override void LoadSettingsFromXml(IVsSettingsReader reader) { }

        protected override void OnDeactivate(CancelEventArgs e)
        {
        }

        protected override void OnApply(PageApplyEventArgs e)
        {
            SettingsManager.Instance.Save(string.Empty);
            SettingsManager.Instance.LicenseInfo.Reload();
            ProcessingEngine.PluginInstance.RefreshIDEAboutBoxRegistrationInfo();

            if (SettingsManager.Instance.LicenseInfo.RegistrationState == LicenseInfo.RegistrationStates.Invalid)
                Utility.WarningMessage(Resources.IncorrectLicense);
        }
    }
}
