/*
 * Wraps a raw window handle as an IWin32Window so it can serve as the owner of a WinForms dialog.
 */
using System;

namespace OSIsoft.Sql
{
	public class WindowWrapper : System.Windows.Forms.IWin32Window
	{
		private IntPtr _hwnd;
		public WindowWrapper(IntPtr handle)
		{
			_hwnd = handle;
		}

		public IntPtr Handle
		{
			get { return _hwnd; }
		}
	}
}
