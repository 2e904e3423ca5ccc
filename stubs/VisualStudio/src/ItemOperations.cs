// Stands in for Visual Studio: DTE.ItemOperations.
namespace DevEnv
{
    /// <summary>Navigate opens a web page in a tab of the document area.</summary>
    public class ItemOperations
    {
        public EnvDTE.Window Navigate(string URL, EnvDTE.vsNavigateOptions Options)
        {
            Program.Window.ShowWebPage(URL);
            return null;
        }
    }
}
