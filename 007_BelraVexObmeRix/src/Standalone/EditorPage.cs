/*
 * Hosts an editor control in a document tab that loads a file into it, saves it back and tracks
 * unsaved changes. Setting Filename drives loading. It first offers to save pending edits and
 * picks C-like highlighting from the extension. It then follows any chain of linked-file markers
 * to the real file and converts the bytes to UTF-8, using a byte-order mark or a UTF-8 check.
 * Finally it clears undo history and the modified state. Modified is mirrored with the editor and
 * raises ModifiedChanged, whose handler adds or removes a trailing asterisk on the tab title;
 * saves always write UTF-8, and closing a modified tab asks to save first.
 */
using System;
using System.IO;
using System.Text;
using System.Windows.Forms;
using System.Drawing;
using System.ComponentModel;
using System.Linq;
using ScintillaNET;

namespace BelraVex.ObmeRix.Standalone
{
    public class EditorPage : DocumentBase
    {
        /// <summary>
        /// Path of the file currently shown; it stays null until Filename is first set and is
        /// updated only after a load has finished.
        /// </summary>
        string filename;
        public delegate void FilenameChangedHandler(object sender, ValueChangedEventArgs<string> e);
        public event FilenameChangedHandler FilenameChanged;
        public event EventHandler ModifiedChanged;
        Editor editor;

        bool modified = false;
        public bool Modified
        {
            get { return modified; }
            set
            {
                // Compared before assigning so ModifiedChanged fires only on a real transition,
                // because OnModifiedChanged adds or removes one character per event and a repeated
                // event would damage the title.
                var changed = modified != value;
                modified = value;
                // If the editor raises its own change event in response, the constructor's lambda
                // sets this same value again, which the changed check turns into a no-op.
                editor.Modified = value;
                if (changed == true)
                {
                    if (ModifiedChanged != null) ModifiedChanged(this, EventArgs.Empty);
                }
            }
        }

        public string Filename
        {
            get { return filename; }
            set
            {
                // Cancelling the save prompt aborts the whole load and keeps the current file; Yes
                // saves before loading and No discards the edits.
                if (Modified == true && SaveRequest() == DialogResult.Cancel)
                    return;
                var fileInfo = new FileInfo(value);

                // Highlighting is cleared first and set to cpp only when the extension matches one
                // in clike_extensions, ignoring case, so a.H is highlighted while a.txt gets none.
                editor.ConfigurationManager.Language = string.Empty;
                foreach (var extension in clike_extensions)
                {
                    if (extension.Equals(fileInfo.Extension, StringComparison.InvariantCultureIgnoreCase))
                    {
                        Editor.ConfigurationManager.Language = "cpp";
                        break;
                    }
                }

                editor.Encoding = Encoding.UTF8;
                var bytes = File.ReadAllBytes(value);

                // Eight-byte marker which, when found at the very start of a file, means the file
                // names another file to open in its place.
                var dettached = new byte[] { 0x49, 0x6E, 0x74, 0x78, 0x4C, 0x4E, 0x4B, 0x01 };

                // Each pass checks one file for the marker; continue follows a link into the next
                // file so chains are followed, while every other path breaks out after one pass.
                // Files shorter than eight bytes never enter the loop.
                while (bytes.Length >= dettached.Length)
                {
                    var detattachedMarker = new byte[dettached.Length];
                    Array.Copy(bytes, detattachedMarker, detattachedMarker.Length);

                    if (!detattachedMarker.SequenceEqual(dettached))
                        break;

                    try
                    {
                        // The target name is everything after the eight marker bytes, read as
                        // ASCII with NUL characters removed, and it is resolved relative to the
                        // linking file's folder.
                        var symLinkBoxedName = Encoding.ASCII.GetString(bytes).Replace("\0", string.Empty).Substring(8);
                        var nextFileInfo = new FileInfo(fileInfo.DirectoryName + Path.DirectorySeparatorChar + symLinkBoxedName);

                        if (File.Exists(nextFileInfo.FullName))
                        {
                            // Following the link needs the user's consent; declining loads an
                            // empty buffer rather than the linking file's own bytes.
                            if (
                                Utility.QuestionMessage(string.Format(ResourcesIndependent.SymlinkDetected,
                                    fileInfo.FullName, nextFileInfo.FullName)) == DialogResult.Yes)
                            {
                                    bytes = File.ReadAllBytes(nextFileInfo.FullName);
                                    fileInfo = nextFileInfo;
                                    // value is replaced so the tab title, FilenameChanged and the
                                    // editor all record the target path rather than the link.
                                    value = nextFileInfo.FullName;
                                    continue;
                            }
                            else
                            {
                                bytes = new byte[0];
                            }
                        }
                        else
                        {
                            bytes = new byte[0];
                            Utility.InformationMessage(string.Format(ResourcesIndependent.UnableToOpenFile, value));
                        }
                    }
                    catch (Exception)
                    {
                        // Any failure while reading the name or resolving the link also leaves an
                        // empty buffer and shows the same message.
                        bytes = new byte[0];
                        Utility.InformationMessage(string.Format(ResourcesIndependent.UnableToOpenFile, value));
                    }

                    break;
                }


                // Only the first 1024 bytes, or the whole file if it is shorter, are passed to the
                // BOM detector.
                byte[] shortenBytes;

                if (bytes.Length >= 1024)
                {
                    shortenBytes = new byte[1024];
                }
                else
                {
                    shortenBytes = new byte[bytes.Length];
                }

                Array.Copy(bytes, shortenBytes, shortenBytes.Length);

                int bomByteCount;
                // When a BOM is reported, it is cut from the full byte array and the rest is
                // converted to UTF-8 unless it already is; a UTF-16 file with its two-byte BOM,
                // for example, loses those two bytes and is transcoded.
                var bomEncoding = KlerksSoft.TextFileEncodingDetector.DetectBOMBytes(shortenBytes, out bomByteCount);
                if (bomEncoding != null && bomByteCount > 0)
                {
                    var stripped = new byte[bytes.Length - bomByteCount];
                    Array.Copy(bytes, bomByteCount, stripped, 0, stripped.Length);
                    if (bomEncoding != Encoding.UTF8)
                    {
                        editor.RawText = Encoding.Convert(bomEncoding, Encoding.UTF8, stripped);
                    }
                    else 
                    {
                        editor.RawText = stripped;
                    }
                }
                else
                {
                    // Without a BOM the whole file is tested as UTF-8; if the test fails, the
                    // bytes are read as the system default ANSI code page and converted, so the
                    // editor always receives UTF-8 as set above.
                    var isUtf8 = Unicode.Utf8Checker.IsUtf8(bytes, bytes.Length);
                    if (!isUtf8)
                    {
                        editor.RawText = Encoding.Convert(Encoding.Default, Encoding.UTF8, bytes);
                    }
                    else
                    {
                        editor.RawText = bytes;
                    }
                }

                GC.Collect();
                // Undo history is cleared so the load itself cannot be undone, and Modified is
                // reset after the text is assigned so a freshly loaded file starts unmodified.
                editor.UndoRedo.EmptyUndoBuffer();
                Modified = false;
                // Raised with the old and new path before filename is updated, so handlers reading
                // Filename still see the previous path.
                if (FilenameChanged != null) FilenameChanged(this, new ValueChangedEventArgs<string>(filename, value));
                filename = value;
                editor.FileName = value;
                // Setting Text triggers OnTextChanged, which copies filename into the tooltip, so
                // filename must already hold the new path here.
                this.Text = fileInfo.Name;
            }
        }

        protected override void OnTextChanged(EventArgs e)
        {
            base.OnTextChanged(e);

            // The tooltip carries the full path while the tab title shows only the file name.
            ToolTipText = filename;
        }

       
        /// <summary>
        /// Brings this tab forward and asks Yes/No/Cancel over the main form; Yes saves to the
        /// current path, and the answer is returned so callers can abort on Cancel, which is also
        /// returned when the save leaves the file modified.
        /// </summary>
        DialogResult SaveRequest()
        {
            Activate();
            var result = MessageBox.Show(StandaloneTool.ParentMDIForm, "This file was modified, closing can cause a data loss. Do you want to save it?", "Save file", MessageBoxButtons.YesNoCancel);
            if (result == DialogResult.Yes)
            {
                Save();
                if (Modified == true) return DialogResult.Cancel;
            }
            return result;
        }

        string[] clike_extensions = new string[] { ".cpp", ".c", ".cxx", ".hxx", ".h", ".hpp", ".cc", ".cs" };

        public Editor Editor { get { return editor; } }

        public void Collapse(bool expanding = true)
        {
            Editor.Collapse(expanding);
        }

        /// <summary>
        /// Margins, caret and font are set once here; the language starts as cpp and is recomputed
        /// on every load.
        /// </summary>
        public EditorPage()
        {
            editor = new Editor(this);

            editor.CaretLineAlwaysVisible = true;
            editor.Caret.HighlightCurrentLine = true;

            editor.Caret.CurrentLineBackgroundAlpha = 16;
            editor.Caret.CurrentLineBackgroundColor = Color.Goldenrod;

            editor.Margins[0].Width = 40;
            editor.Margins[1].Width = 16;
            editor.Margins[2].Width = 16;

            // Typing in the editor flows back into Modified, which fires this tab's
            // ModifiedChanged and updates the title.
            editor.ModifiedChanged += (sender, e) => Modified = Editor.Modified;
            ModifiedChanged += OnModifiedChanged;

            Icon = ImageHelper.MakeIcon(ResourcesIndependent.text_x_c__src);

            editor.Dock = DockStyle.Fill;
            editor.ConfigurationManager.Language = "cpp";
            var fontFam = FontFamily.GenericMonospace;
            // Consolas is preferred; if that family is not installed the constructor throws
            // ArgumentException and the generic monospace family is kept.
            try
            {
                fontFam = new FontFamily("Consolas");
            }
            catch (ArgumentException)
            {
            }
            editor.Font = new Font(fontFam, 9f, FontStyle.Regular);

            Controls.Add(editor);
            TabPageContextMenuStrip.Items.Add("-");
            TabPageContextMenuStrip.Items.Add("Copy Full Path", null, this.menuCopyFullPath_Click);
            TabPageContextMenuStrip.Items.Add("Open Containing Folder", null, this.menuOpenContainingFolder_Click);
        }

        void menuOpenContainingFolder_Click(object sender, EventArgs e)
        {
            // For an existing file, Explorer opens its folder with the file selected; otherwise
            // just the folder part of the path is opened.
            string args = System.IO.File.Exists(Filename) ? "/select, " + Filename : System.IO.Path.GetDirectoryName(Filename);
            System.Diagnostics.Process.Start("explorer.exe", args);
        }

        void menuCopyFullPath_Click(object sender, EventArgs e)
        {
            try
            {
                // The copied path stays on the clipboard after the program exits, and the copy is
                // retried up to 10 times, 100 ms apart, while the clipboard is busy.
                if (!String.IsNullOrEmpty(Filename))
                    Clipboard.SetDataObject(Filename, true, 10, 100);
            }
            catch (System.Runtime.InteropServices.ExternalException)
            {
                // Unable to open the Clipboard.
                // We can safely ignore this error.
            }
        }

        void OnModifiedChanged(object sender, EventArgs e)
        {
            if (Modified == true)
            {
                // Each transition adds or removes exactly one trailing character, which relies on
                // the Modified setter raising the event only on real changes.
                this.Text = this.Text + "*";
            }
            else
            {
                this.Text = this.Text.Remove(this.Text.Length - 1);
            }
        }

        public void Save()
        {
            Save(filename);
        }
        public void Save(string path)
        {
            try
            {
                // Always writes UTF-8 with a byte-order mark, whatever encoding the file had on
                // load; on failure the error is shown and Modified stays set.
                File.WriteAllText(path, editor.Text, Encoding.UTF8);
                Modified = false;
            }
            catch (Exception e)
            {
                Utility.ErrorMessage("An I/O error occured: \n" + e.Message, "I/O error");
            }
        }
        public void SaveAs(string path)
        {
            try
            {
                // Modified is cleared before Filename is assigned so its setter does not prompt to
                // save; the setter then reloads the file just written and retitles the tab.
                File.WriteAllText(path, editor.Text, Encoding.UTF8);
                Modified = false;
                Filename = path;
            }
            catch (Exception e)
            {
                Utility.ErrorMessage("An I/O error occured: \n" + e.Message, "I/O error");
            }
        }
        public void SaveAs()
        {
            try
            {
                SaveFileDialog sfd = new SaveFileDialog();
                FileInfo fi = new FileInfo(Filename);
                sfd.InitialDirectory = fi.Directory.ToString();
                // The dialog opens in the current file's folder with a filter built from its
                // extension; for main.cpp it reads *.cpp files|*.cpp|All files|*.
                sfd.Filter = string.Format("*{0} files|*{0}|All files|*", fi.Extension);
                sfd.FileName = fi.Name;
                if (sfd.ShowDialog() == DialogResult.OK)
                {
                    SaveAs(sfd.FileName);
                }
            }
            catch (Exception e)
            {
                Utility.ErrorMessage("An I/O error occured: \n" + e.Message, "I/O error");
            }
        }

        protected override void OnClosing(CancelEventArgs e)
        {
            base.OnClosing(e);

            // Cancel on the save prompt keeps the tab open; Yes saves and No discards before the
            // tab closes.
            if (Modified == true && SaveRequest() == DialogResult.Cancel)
                e.Cancel = true;
        }

        public void zoomIn() {
            editor.ZoomIn();
        }

        public void zoomOut()
        {
            editor.ZoomOut();
        }

        public void zoomReset() {
            // Zero is the editor's unscaled zoom level and undoes any ZoomIn or ZoomOut steps.
            editor.Zoom = 0;
        }
    }
}
