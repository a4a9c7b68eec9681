/*
 * Declares the user32 calls that set, read and remove window properties, enumerate top-level
 * windows and send WM_COPYDATA; the callback and data types come from AFCopyData.
 */
using System;
using System.Runtime.InteropServices;

namespace OSIsoft.AF.UI.AFExplorer
{
    /// <summary>
    /// Static class containing WIN32 methods for client Windows interactions.
    /// </summary>
    internal static class Win32Helper
    {
        /// <summary>
        /// 0x004A is the standard Win32 message number for WM_COPYDATA, passed as wMsg to
        /// SendMessage.
        /// </summary>
        internal const int WM_COPYDATA = 0x004A;

        /// <summary>
        /// CharSet.Unicode binds the wide-character entry points, matching the LPWStr marshalling
        /// of the property name.
        /// </summary>
        [DllImport("user32", EntryPoint = "GetProp", CharSet = CharSet.Unicode)]
        internal static extern IntPtr GetProp(IntPtr hwnd, [MarshalAs(UnmanagedType.LPWStr)] String lpString);

        [DllImport("user32", EntryPoint = "SetProp", CharSet = CharSet.Unicode)]
        internal static extern int SetProp(IntPtr hwnd, [MarshalAs(UnmanagedType.LPWStr)] String lpString, IntPtr hData);

        [DllImport("user32", EntryPoint = "RemoveProp", CharSet = CharSet.Unicode)]
        internal static extern IntPtr RemoveProp(IntPtr hwnd, [MarshalAs(UnmanagedType.LPWStr)] String lpString);

        [DllImport("user32")]
        internal static extern int EnumWindows(AFCopyData.EnumWindowsProc lpEnumFunc, IntPtr lParam);

        /// <summary>
        /// lParam is passed by reference, so the COPYDATASTRUCT is marshalled as a pointer, as
        /// WM_COPYDATA expects.
        /// </summary>
        [DllImport("user32", CharSet = CharSet.Auto)]
        internal static extern IntPtr SendMessage(IntPtr hwnd, int wMsg, IntPtr wParam, ref AFCopyData.COPYDATASTRUCT lParam); 
    }
}
