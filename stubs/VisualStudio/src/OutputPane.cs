// Stands in for Visual Studio: one pane of the Output window (IVsOutputWindowPane).
using System.Windows.Forms;

namespace DevEnv
{
    /// <summary>The text of one Output pane.</summary>
    public class OutputPane
    {
        private readonly TabPage page;
        private readonly TextBox text;

        public OutputPane(TabPage page, TextBox text)
        {
            this.page = page;
            this.text = text;
        }

        public int OutputString(string pszOutputString)
        {
            text.AppendText(pszOutputString.Replace("\r\n", "\n").Replace("\n", "\r\n"));
            return 0;
        }

        public int OutputStringThreadSafe(string pszOutputString)
        {
            return OutputString(pszOutputString);
        }

        public string Text
        {
            get { return text.Text; }
        }

        public int Clear()
        {
            text.Clear();
            return 0;
        }

        public int Activate()
        {
            ((TabControl)page.Parent).SelectedTab = page;
            return 0;
        }

        public int GetName(ref string pbstrPaneName)
        {
            pbstrPaneName = page.Text;
            return 0;
        }
    }
}
