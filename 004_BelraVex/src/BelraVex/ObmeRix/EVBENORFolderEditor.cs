using System;
using System.Windows.Forms;
using System.Drawing.Design;
using System.IO;
using System.ComponentModel;
using System.Runtime.InteropServices;


namespace BelraVex.ObmeRix
{
	/// <summary>
	/// A property-grid editor that opens a folder picker and returns the chosen path with a
	/// trailing separator.
	/// </summary>
	[ComVisible(false)]
	public sealed class EVBENORFolderEditor : UITypeEditor, IDisposable
	{
		/// <summary>
		/// One dialog is created per editor instance and reused for every edit; Dispose releases
		/// it.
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
				// Only string values are edited; anything else, including null, goes back
				// unchanged and no dialog is shown.
				string text = value as string;
				if (text == null)
				{
					return value;
				}
				// An empty string is passed through as empty, so the dialog opens at its default
				// location.
				string selectedPath = string.Empty;
				if (!string.IsNullOrEmpty(text))
				{
					selectedPath = text;
				}
				FolderBrowser.SelectedPath = selectedPath;
				if (FolderBrowser.ShowDialog() == DialogResult.OK)
				{
					// Appends a separator so callers can join a file name directly, for example
					// "C:\Out" becomes "C:\Out\". A path that already ends with one, such as a
					// drive root, is returned as is.
					var result = FolderBrowser.SelectedPath.EndsWith(Path.DirectorySeparatorChar.ToString()) ? FolderBrowser.SelectedPath : FolderBrowser.SelectedPath + Path.DirectorySeparatorChar;
					return result;
				}
				// Cancel or closing the dialog keeps the original value.
				return value;
			}
			catch (Exception e)
			{
				// Errors are reported and the old value is returned, so a failure never breaks the
				// property grid.
				Utility.ProcessInternalError(e);
				return value;
			}
		}

		public override UITypeEditorEditStyle GetEditStyle(ITypeDescriptorContext context)
		{
			// Modal style makes the grid show an ellipsis button that calls EditValue.
			return UITypeEditorEditStyle.Modal;
		}

		public void Dispose()
		{
			if (FolderBrowser != null)
			{
				FolderBrowser.Dispose();
			}
		}
	}
}
