using System.Windows.Forms;

namespace BelraVex.ObmeRix.Standalone
{
    /// <summary>
    /// A tool window holding one control (the search window or the comment window). Closing it by
    /// the user only hides it, so the same control and its state are shown again next time.
    /// </summary>
    public class ContainerForm : Form
    {
        Control mainControl;

        public ContainerForm()
        {
            FormBorderStyle = FormBorderStyle.SizableToolWindow;
            ShowInTaskbar = false;
            StartPosition = FormStartPosition.CenterParent;
        }

        public Control MainControl
        {
            get { return mainControl; }
            set
            {
                if (mainControl != null)
                    Controls.Remove(mainControl);
                mainControl = value;
                mainControl.Dock = DockStyle.Fill;
                Controls.Add(mainControl);
            }
        }

        protected override void OnFormClosing(FormClosingEventArgs e)
        {
            base.OnFormClosing(e);
            if (e.CloseReason == CloseReason.UserClosing)
            {
                e.Cancel = true;
                Hide();
            }
        }
    }
}
