using System;
using System.Drawing;
using System.Windows.Forms;

namespace BelraVex.ObmeRix.Standalone
{
    /// <summary>
    /// Starts a compiler-monitoring session: the user may name a suppress file whose messages are
    /// hidden from the results, then Start hands over to CLMonitoringUIClient, whose widget shows
    /// while the compilers run. The dialog closes once monitoring has started.
    /// </summary>
    public class ClMonitoringDialog : Form
    {
        readonly CLMonitoringUIClient client;
        readonly CheckBox useSuppressFile = new CheckBox();
        readonly TextBox suppressFile = new TextBox();
        readonly Button browse = new Button();

        public ClMonitoringDialog(CLMonitoringUIClient client)
        {
            this.client = client;
            Text = "Compiler Monitoring";
            FormBorderStyle = FormBorderStyle.FixedDialog;
            MaximizeBox = MinimizeBox = false;
            ShowInTaskbar = false;
            StartPosition = FormStartPosition.CenterParent;
            ClientSize = new Size(460, 150);

            var info = new Label
            {
                Text = "Monitoring catches every compiler run on this computer. Start it, build your projects, then press 'Stop Monitoring' to analyze the compiled files.",
                Location = new Point(12, 9),
                Size = new Size(436, 44)
            };
            useSuppressFile.Text = "Hide messages kept in this suppress file:";
            useSuppressFile.Location = new Point(12, 56);
            useSuppressFile.AutoSize = true;
            useSuppressFile.CheckedChanged += (s, e) => suppressFile.Enabled = browse.Enabled = useSuppressFile.Checked;
            suppressFile.Location = new Point(12, 80);
            suppressFile.Size = new Size(350, 20);
            suppressFile.Enabled = false;
            browse.Text = "Browse...";
            browse.Location = new Point(370, 78);
            browse.Enabled = false;
            browse.Click += browse_Click;
            var start = new Button { Text = "Start Monitoring", Location = new Point(236, 114), Size = new Size(120, 25) };
            start.Click += start_Click;
            var cancel = new Button { Text = "Cancel", Location = new Point(364, 114), Size = new Size(84, 25), DialogResult = DialogResult.Cancel };
            CancelButton = cancel;
            Controls.AddRange(new Control[] { info, useSuppressFile, suppressFile, browse, start, cancel });
        }

        void browse_Click(object sender, EventArgs e)
        {
            using (var ofd = new OpenFileDialog { Filter = "Suppress files (*.suppress)|*.suppress|All files (*.*)|*.*", CheckFileExists = false })
            {
                if (ofd.ShowDialog(this) == DialogResult.OK)
                    suppressFile.Text = ofd.FileName;
            }
        }

        void start_Click(object sender, EventArgs e)
        {
            if (client.StartMonitoring(useSuppressFile.Checked ? suppressFile.Text : string.Empty))
                Close();
        }
    }
}
