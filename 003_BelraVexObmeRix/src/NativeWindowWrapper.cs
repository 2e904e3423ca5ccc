/*
 * Wraps a raw window handle as an IWin32Window for WinForms calls that expect an owner window.
 */
using System;
using System.Windows;
using System.Windows.Forms;

namespace BelraVex.ObmeRix
{
	public class NativeWindowWrapper : IWin32Window
	{
		IntPtr _hwnd;

		public NativeWindowWrapper(IntPtr handle)
		{
			_hwnd = handle;
		}

		#region IWin32Window Members

		public IntPtr Handle
		{
			get { return _hwnd; }
		}

		#endregion
	}
}
