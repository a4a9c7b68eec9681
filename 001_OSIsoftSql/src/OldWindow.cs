/*
 * Wraps a raw window handle as a WinForms IWin32Window, so a window known only by its handle can
 * be passed where WinForms expects an owner.
 */
using System;

namespace OSIsoft.Sql
{
    public class OldWindow : System.Windows.Forms.IWin32Window
    {
        private IntPtr _handle;

        public OldWindow(IntPtr handle)
        {
            _handle = handle;
        }

        #region IWin32Window Members

        /// <summary>
        /// Implemented explicitly, so Handle is reachable only through an IWin32Window reference.
        /// </summary>
        IntPtr System.Windows.Forms.IWin32Window.Handle
        {
            get { return _handle; }
        }

        #endregion
    }
}
