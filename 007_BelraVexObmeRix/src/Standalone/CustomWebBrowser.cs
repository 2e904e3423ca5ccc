using System.Windows.Forms;

namespace BelraVex.ObmeRix.Standalone
{
    /// <summary>
    /// The browser of a BrowserPage tab: a WebBrowser that keeps script errors of documentation
    /// pages from popping up dialogs.
    /// </summary>
    public class CustomWebBrowser : WebBrowser
    {
        public CustomWebBrowser()
        {
            ScriptErrorsSuppressed = true;
        }
    }
}
