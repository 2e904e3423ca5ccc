/*
 * Lets a property grid edit a string property as a folder path: a modal folder browser opens at
 * the current value, and the chosen folder comes back with a trailing separator. GetEditStyle
 * reports Modal, so the grid offers the button that leads to EditValue. One FolderBrowserDialog is
 * built in the constructor, reused by every EditValue call and released by Dispose.
 */
using System;
using System.ComponentModel;
using System.Drawing.Design;
using System.IO;
using System.Runtime.InteropServices;
using System.Windows.Forms;

namespace BelraVex.ObmeRix
{
    [ComVisible(false)]
    public sealed class EVBENORFolderEditor : UITypeEditor, IDisposable
    {
        /// <summary>
        /// Created once and kept for the editor's lifetime, so each edit overwrites the
        /// SelectedPath left by the previous one.
        /// </summary>
        private FolderBrowserDialog FolderBrowser;

        public EVBENORFolderEditor()
        {
            FolderBrowser = new FolderBrowserDialog();
        }

        public override object EditValue(ITypeDescriptorContext context, IServiceProvider provider, object value)
        {
            try 
            {
                var strValue = value as string;
                // A non-string value, including null, is handed back unchanged and no dialog is
                // shown.
                if(strValue == null)
                {
                    return value;
                }

                string dialogDirectory = String.Empty;
                if(!String.IsNullOrEmpty(strValue))
                {
                    dialogDirectory = strValue;
                }

                FolderBrowser.SelectedPath = dialogDirectory;
                var dialogResult = FolderBrowser.ShowDialog();
                if (dialogResult == DialogResult.OK)
                {
                    string folderAddres = FolderBrowser.SelectedPath;
                    // A separator is appended, so choosing "C:\a" returns "C:\a\"; a path that
                    // already ends with one, such as the drive root "C:\", is returned as is.
                    return folderAddres.EndsWith(Path.DirectorySeparatorChar.ToString()) ? folderAddres : folderAddres + Path.DirectorySeparatorChar;
                }
                // Cancel or any other result keeps the old value.
                return value;
            }
            catch(Exception internalErrorException)
            {
                // Any exception goes to Utility.ProcessInternalError, and the edit falls back to
                // the original value instead of letting the exception reach the grid.
                Utility.ProcessInternalError(internalErrorException);
                return value;
            }
        }

        public override UITypeEditorEditStyle GetEditStyle(ITypeDescriptorContext context)
        {
            return System.Drawing.Design.UITypeEditorEditStyle.Modal;
        }

        public void Dispose()
        {
            if(FolderBrowser != null)
            {
                FolderBrowser.Dispose();
            }
        }
    }
}
