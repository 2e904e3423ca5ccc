/*
 * Edits a LogFilterState in a property grid drop-down, reusing one LogFilterEditorWindow that is
 * created with the editor and freed in Dispose.
 */
using System;
using System.Windows.Forms.Design;
using System.Drawing.Design;
using BelraVex.ObmeRix.CommonTypes;

namespace BelraVex.ObmeRix.UI
{
	class LogFilterEditor : UITypeEditor, IDisposable
	{
		private LogFilterEditorWindow _editorWindow;

		public LogFilterEditor()
		{
			_editorWindow = new LogFilterEditorWindow();
		}

		public override object EditValue(System.ComponentModel.ITypeDescriptorContext context, System.IServiceProvider provider, object value)
		{
			try
			{
				// Starts as the current options, so Cancel or a missing editor service returns an
				// equal filter in a new LogFilterState.
				var newFilter = (value as LogFilterState).FilteringOptions;
				IWindowsFormsEditorService editorService =
					(IWindowsFormsEditorService)provider.GetService(typeof(IWindowsFormsEditorService));
				if (editorService != null)
				{
					_editorWindow.ApplyFilterCallBack = (specifiedFilter) => newFilter = specifiedFilter;
					_editorWindow.Filter = (value as LogFilterState).FilteringOptions;
					_editorWindow.CloseDropDownCallBack = editorService.CloseDropDown;
					// Blocks until the window calls CloseDropDown; Apply replaces newFilter
					// through the callback before that.
					editorService.DropDownControl(_editorWindow);
				}
				return new LogFilterState(newFilter);
			}
			catch (Exception e)
			{
				// Any failure, including a value that is not a LogFilterState, is reported and the
				// original value is kept.
				Utility.ProcessInternalError(e);
				return value;
			}
		}

		public override UITypeEditorEditStyle GetEditStyle(System.ComponentModel.ITypeDescriptorContext context)
		{
			return UITypeEditorEditStyle.DropDown;
		}

		public void Dispose()
		{
			if(_editorWindow != null)
				_editorWindow.Dispose();
		}
	}
}
