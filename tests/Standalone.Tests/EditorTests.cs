using System.IO;
using System.Linq;
using System.Text;
using System.Windows.Forms;
using BelraVex.ObmeRix.Standalone;
using Xunit;

namespace Standalone.Tests
{
    /// <summary>
    /// The editor tab: bookmarks, folding, undo, zoom and saving from the main menu on the tab shown,
    /// loading encodings.
    /// </summary>
    [Collection("main window")]
    public class EditorTests
    {
        readonly MainWindow window;

        public EditorTests(MainWindow window)
        {
            this.window = window;
        }

        EditorPage Open(string name, byte[] content)
        {
            string path = Path.Combine(window.Folder, name);
            File.WriteAllBytes(path, content);
            var page = new EditorPage();
            page.Filename = path;
            window.Form.addTab(page);
            return page;
        }

        void Menu(string text)
        {
            StandaloneJobsTests.MenuItem(window.Form, text).PerformClick();
        }

        [Fact]
        public void BookmarksFoldsUndoZoomAndSave()
        {
            // As at the window's start: the Start Page shown, no zoom given yet, the window laid out (the status strip
            // collapsed with nothing to show). The first source opened then has its zoom in the strip, laid out to hold it.
            Menu("Start Page");
            window.Form.statusZoom.Text = string.Empty;
            window.Form.PerformLayout();
            var other = Open("other.cpp", Encoding.UTF8.GetBytes("int other;\n"));
            var zoom = window.Form.statusZoom;
            Assert.True(MainWindow.Pump(() => zoom.Text == "Zoom: 0" && zoom.Owner.DisplayRectangle.Contains(zoom.Bounds)));
            var page = Open("edit.cpp", Encoding.UTF8.GetBytes(string.Join("\n", MainWindow.SourceLines)));
            var editor = page.Editor;

            editor.Lines[4].Goto();
            Menu("Toggle Bookmark");
            editor.Lines[0].Goto();
            Assert.True(editor.NextMarker());
            Assert.Equal(4, editor.Caret.LineNumber);
            Assert.False(editor.NextMarker());
            Assert.True(editor.NextMarker(fromBeginning: true));

            Menu("Fold All");
            Assert.False(editor.Lines[2].FoldExpanded);
            Assert.False(editor.Lines[5].FoldExpanded);
            Menu("Unfold All");
            Assert.True(editor.Lines[5].FoldExpanded);
            Assert.True(editor.Lines[2].FoldExpanded);

            editor.Lines[3].Select();
            editor.Selection.Text = "    int a = 2;";
            Assert.True(page.Modified);
            Assert.EndsWith("*", page.Text);
            editor.UndoRedo.Undo();
            Assert.Equal(MainWindow.SourceLines[3], editor.Lines[3].Text.TrimEnd());
            editor.UndoRedo.Redo();

            Menu("Zoom In");
            Assert.Equal(1, editor.Zoom);
            // The status bar gives the zoom of the tab shown.
            other.Show();
            Assert.True(MainWindow.Pump(() => window.Form.statusZoom.Text == "Zoom: 0"));
            page.Show();
            Assert.True(MainWindow.Pump(() => window.Form.statusZoom.Text == "Zoom: +1"));
            Menu("Reset Zoom");
            Assert.Equal(0, editor.Zoom);

            Menu("Save File");
            Assert.False(page.Modified);
            Assert.Equal("    int a = 2;", File.ReadAllLines(page.Filename)[3]);
        }

        [Fact]
        public void Utf16FileWithByteOrderMarkLoadsAsText()
        {
            var bytes = Encoding.Unicode.GetPreamble().Concat(Encoding.Unicode.GetBytes("int x;\n")).ToArray();
            var page = Open("utf16.cpp", bytes);
            Assert.Equal("int x;", page.Editor.Lines[0].Text.TrimEnd());
            Assert.False(page.Modified);
        }
    }
}
