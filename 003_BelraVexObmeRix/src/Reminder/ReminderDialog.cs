/*
 * A reminder picture shown with a "Don't show again" box. The choice is kept per reminder name under the
 * product's key in HKCU, so DontShowAgain tells, right after construction, whether the reminder was
 * turned off earlier; ticking the box and closing the dialog turns it off.
 */
using System;
using System.Drawing;
using System.Windows.Forms;
using Microsoft.Win32;

namespace BelraVex.ObmeRix.Reminder
{
    public class ReminderDialog : Form
    {
        private const string RegistryKey = "\\Software\\0fae5799-cec7-406e-bf47-b505e6fd695d";
        private readonly string _name;
        private readonly CheckBox _dontShowAgainBox;

        public bool DontShowAgain { get; private set; }

        public ReminderDialog(Image reminder, string name)
        {
            _name = name;
            object stored = Registry.GetValue(Registry.CurrentUser.Name + RegistryKey, _name, 0);
            DontShowAgain = stored is int && (int)stored != 0;

            Text = EVBENORMessageBoxCaption;
            FormBorderStyle = FormBorderStyle.FixedDialog;
            MaximizeBox = MinimizeBox = false;
            StartPosition = FormStartPosition.CenterParent;
            AutoSize = true;
            AutoSizeMode = AutoSizeMode.GrowAndShrink;

            var layout = new FlowLayoutPanel { FlowDirection = FlowDirection.TopDown, AutoSize = true, Padding = new Padding(10) };
            layout.Controls.Add(new PictureBox { Image = reminder, SizeMode = PictureBoxSizeMode.AutoSize });
            _dontShowAgainBox = new CheckBox { Text = "Don't show again", AutoSize = true };
            layout.Controls.Add(_dontShowAgainBox);
            var ok = new Button { Text = "OK", DialogResult = DialogResult.OK, Anchor = AnchorStyles.Right };
            layout.Controls.Add(ok);
            Controls.Add(layout);
            AcceptButton = ok;
        }

        private static string EVBENORMessageBoxCaption
        {
            get { return BelraVex.ObmeRix.CommonTypes.EnvironmentUtils.GetAppName(); }
        }

        protected override void OnFormClosed(FormClosedEventArgs e)
        {
            base.OnFormClosed(e);
            if (_dontShowAgainBox.Checked)
            {
                DontShowAgain = true;
                Registry.SetValue(Registry.CurrentUser.Name + RegistryKey, _name, 1, RegistryValueKind.DWord);
            }
        }
    }
}
