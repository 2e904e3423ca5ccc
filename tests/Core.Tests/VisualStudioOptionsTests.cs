using System.ComponentModel;
using System.IO;
using System.Linq;
using System.Windows.Forms;
using BelraVex.ObmeRix;
using Xunit;

namespace Core.Tests
{
    /// <summary>The package's options in the Visual Studio stand-in (devenv.exe): Tools > Options, then OK.</summary>
    public class VisualStudioOptionsTests
    {
        [Fact]
        public void OkAppliesEveryPageOpenedAndTheWindowStaysUsable()
        {
            IObmeRixPlugin oldPlugin = ProcessingEngine.PluginInstance;
            bool check = !SettingsManager.Instance.Settings.CheckForNewVersions;
            try
            {
                DevEnv.Program.Start();
                DevEnv.Program.Window.Show();
                DevEnv.Program.Shell.ShellIsUp();
                // The user, once the dialog is up (on its first page, Common): changes a value there and presses OK.
                var user = new Timer { Interval = 50 };
                user.Tick += (s, e) =>
                {
                    DevEnv.OptionsDialog dialog = System.Windows.Forms.Application.OpenForms.OfType<DevEnv.OptionsDialog>().FirstOrDefault();
                    if (dialog == null || !dialog.Visible)
                        return;
                    user.Stop();
                    PropertyGrid grid = dialog.Controls.Cast<Control>().SelectMany(c => c.Controls.OfType<PropertyGrid>()).Single();
                    TypeDescriptor.GetProperties(grid.SelectedObject)["CheckForNewVersions"].SetValue(grid.SelectedObject, check);
                    ((Button)dialog.AcceptButton).PerformClick();
                };
                user.Start();
                DevEnv.Program.Window.ExecuteCommand("Tools.Options", string.Empty);

                Assert.Contains("<CheckForNewVersions>" + (check ? "true" : "false") + "</CheckForNewVersions>", File.ReadAllText(SettingsManager.Instance.FileName));
                Assert.True(DevEnv.Program.Window.Visible && DevEnv.Program.Window.Enabled);
            }
            finally
            {
                SettingsManager.Instance.Settings.CheckForNewVersions = !check;
                SettingsManager.Instance.Save(string.Empty);
                DevEnv.Program.Window.Close();
                ProcessingEngine.PluginInstance = oldPlugin;
            }
        }
    }
}
