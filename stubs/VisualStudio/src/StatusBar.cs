// Stands in for Visual Studio: DTE.StatusBar.
namespace DevEnv
{
    /// <summary>The text and progress of the main window's status bar.</summary>
    public class StatusBar
    {
        public string Text
        {
            get { return Program.Window.StatusText.Text; }
            set { Program.Window.StatusText.Text = value; }
        }

        public void Progress(bool InProgress, string Label, int AmountCompleted, int Total)
        {
            Program.Window.StatusProgress.Visible = InProgress;
            Program.Window.StatusProgress.Maximum = System.Math.Max(Total, 1);
            Program.Window.StatusProgress.Value = System.Math.Min(System.Math.Max(AmountCompleted, 0), Program.Window.StatusProgress.Maximum);
            Text = Label;
        }

        public void Clear()
        {
            Text = string.Empty;
            Program.Window.StatusProgress.Visible = false;
        }
    }
}
