/*
 * Drop-down body for the filter editor. Apply reads the check states from filterControl and passes
 * them to the apply callback, while Cancel only closes and leaves the caller's value as it was.
 */
using System;
using System.Windows.Forms;
using BelraVex.ObmeRix.CommonTypes;

namespace BelraVex.ObmeRix.UI
{
	public partial class LogFilterEditorWindow : UserControl
	{
		private Action _closeDropDownCallBack;
		private System.Action<SerializableDictionary<AnalyzerType, System.Collections.Generic.List<uint>>> _applyFilterCallback;
		private SerializableDictionary<AnalyzerType, System.Collections.Generic.List<uint>> _filter;

		private void buttonOK_Click(object sender, EventArgs e)
		{
			_filter = filterControl.FilterState;

			if(_applyFilterCallback != null)
				_applyFilterCallback(_filter);
			// Closing last lets the waiting DropDownControl call return with the applied filter
			// already stored.
			if(_closeDropDownCallBack != null)
				_closeDropDownCallBack();
		}

		private void buttonCancel_Click(object sender, EventArgs e)
		{
			if (_closeDropDownCallBack != null)
				_closeDropDownCallBack();
		}
	}
}
