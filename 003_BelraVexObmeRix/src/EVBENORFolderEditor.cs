/*
 * Lets a property grid edit a string path through a modal folder-picker dialog, returning the
 * chosen folder with a trailing directory separator. One dialog is created with the editor, reused
 * by each EditValue call, and released by Dispose.
 */
using System;
using System.ComponentModel;
using System.Runtime.InteropServices;
using System.ComponentModel.Design;
using System.Drawing.Design;
using System.Windows.Forms;
using System.Windows.Forms.ComponentModel;
using Microsoft.Win32;

namespace BelraVex.ObmeRix
{
	[ComVisible(false)]
	sealed public class EVBENORFolderEditor : System.Drawing.Design.UITypeEditor, IDisposable
	{
		System.Windows.Forms.FolderBrowserDialog FolderBrowser;
		public EVBENORFolderEditor()
		{
			FolderBrowser = new FolderBrowserDialog();
		}

		public override Object EditValue(
			ITypeDescriptorContext context, 
			IServiceProvider provider, 
			Object value)
		{
			try
			{
				// Non-string values, including null, come back unchanged and no dialog is shown.
				string path = value as string;
				if (path == null)
					return value;

				string selectedPath = string.Empty;
                    
				if (!String.IsNullOrEmpty(path))
					selectedPath = path;

				FolderBrowser.SelectedPath = selectedPath;

				if (FolderBrowser.ShowDialog() == DialogResult.OK)
					return FolderBrowser.SelectedPath + System.IO.Path.DirectorySeparatorChar;

				return value;
            }
            catch(Exception Exception)
            {
				Classes.Utility.ProcessInternalError(Exception);
                return value;
            }
		}
		
		public override UITypeEditorEditStyle GetEditStyle(ITypeDescriptorContext context)
		{
			return UITypeEditorEditStyle.Modal;
		}

		#region IDisposable Members

		public void Dispose()
		{
			if(FolderBrowser != null)
				FolderBrowser.Dispose();
		}
		#endregion
	}
}
