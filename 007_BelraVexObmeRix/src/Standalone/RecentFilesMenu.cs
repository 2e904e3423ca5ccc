using System.Collections.Specialized;
using System.IO;
using System.Windows.Forms;
using BelraVex.ObmeRix.Standalone.Properties;

namespace BelraVex.ObmeRix.Standalone
{
    /// <summary>
    /// The File > Recent Files submenu: the last files opened in editor tabs, newest first, kept in
    /// the user settings. Choosing one opens it again; a file that no longer exists is reported and
    /// dropped from the list.
    /// </summary>
    public class RecentFilesMenu
    {
        const int MaxFiles = 10;
        readonly ToolStripMenuItem menu;

        public RecentFilesMenu(ToolStripMenuItem menu)
        {
            this.menu = menu;
            Refresh();
        }

        StringCollection Files
        {
            get { return Settings.Default.RecentFiles ?? new StringCollection(); }
        }

        public void AddFile(string path)
        {
            var files = Files;
            files.Remove(path);
            files.Insert(0, path);
            while (files.Count > MaxFiles)
                files.RemoveAt(MaxFiles);
            Store(files);
        }

        void Store(StringCollection files)
        {
            Settings.Default.RecentFiles = files;
            Settings.Default.Save();
            Refresh();
        }

        void Refresh()
        {
            menu.DropDownItems.Clear();
            foreach (string file in Files)
            {
                string path = file;
                menu.DropDownItems.Add(path, null, (sender, e) => Open(path));
            }
            menu.Enabled = menu.DropDownItems.Count > 0;
        }

        void Open(string path)
        {
            if (!File.Exists(path))
            {
                Utility.InformationMessage(string.Format(ResourcesIndependent.RecentFileDoesNotExist, path));
                var files = Files;
                files.Remove(path);
                Store(files);
                return;
            }
            StandaloneTool.instance.OpenFileInIDEAndNavigateTo(path, 0, 0);
        }
    }
}
