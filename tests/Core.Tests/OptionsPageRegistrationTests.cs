using System;
using System.Runtime.Remoting.Messaging;
using System.Runtime.Serialization;
using System.Runtime.Remoting.Proxies;
using BelraVex.ObmeRix;
using BelraVex.ObmeRix.CommonTypes;
using Microsoft.VisualStudio.Shell;
using Xunit;

namespace Core.Tests
{
    public class OptionsPageRegistrationTests
    {
        private sealed class Page : OptionsPageRegistration
        {
            public void Apply() { OnApply(new PageApplyEventArgs()); }
        }

        // The IDE side of the engine (IObmeRixPlugin): every call does nothing.
        private sealed class IdlePlugin : RealProxy
        {
            public IdlePlugin() : base(typeof(IObmeRixPlugin)) { }
            public override IMessage Invoke(IMessage msg)
            {
                return new ReturnMessage(null, null, 0, null, (IMethodCallMessage)msg);
            }
        }

        [Fact]
        public void AnEnteredSerialNumberIsSavedButNeverTakenAsValid()
        {
            ApplicationSettings settings = SettingsManager.Instance.Settings;
            string oldName = settings.UserName, oldSerial = settings.SerialNumber;
            IObmeRixPlugin oldPlugin = ProcessingEngine.PluginInstance;
            ProcessingEngine.PluginInstance = (IObmeRixPlugin)new IdlePlugin().GetTransparentProxy();
            ProcessingEngine.Instance.RunFromCommandLine = true; // the warning is logged, not shown
            try
            {
                // DialogPage's constructor needs a running Visual Studio; the page's own members don't.
                var page = (Page)FormatterServices.GetUninitializedObject(typeof(Page));
                page.UserName = "Made Up";
                page.SerialNumber = "1234-5678-9ABC-DEF0";
                page.Apply();

                Assert.Equal(LicenseInfo.RegistrationStates.Invalid, SettingsManager.Instance.LicenseInfo.RegistrationState);
                Assert.Equal("Made Up", settings.UserName);
            }
            finally
            {
                settings.UserName = oldName;
                settings.SerialNumber = oldSerial;
                SettingsManager.Instance.Save(string.Empty);
                SettingsManager.Instance.LicenseInfo.Reload();
                ProcessingEngine.Instance.RunFromCommandLine = false;
                ProcessingEngine.PluginInstance = oldPlugin;
            }
        }
    }
}
