/*
 * The Windows API functions the core and the Standalone call: wildcard matching of file masks, the
 * OEM code page for batch files, and the window calls used to drag borderless dialogs, re-arm mouse
 * hover tracking and bring the main window back to the front.
 */
using System;
using System.Drawing;
using System.Runtime.InteropServices;

namespace BelraVex.ObmeRix
{
    internal static class NativeMethods
    {
        public enum ShowWindowCommands
        {
            Hide = 0,
            Normal = 1,
            Minimized = 2,
            Maximized = 3,
        }

        [StructLayout(LayoutKind.Sequential)]
        public struct WINDOWPLACEMENT
        {
            public int length;
            public int flags;
            public ShowWindowCommands showCmd;
            public Point ptMinPosition;
            public Point ptMaxPosition;
            public Rectangle rcNormalPosition;
        }

        [StructLayout(LayoutKind.Sequential)]
        public struct TRACKMOUSEEVENT
        {
            private const uint TME_HOVER = 0x00000001;
            private const uint HOVER_DEFAULT = 0xFFFFFFFF;

            public int cbSize;
            public uint dwFlags;
            public IntPtr hWnd;
            public uint dwHoverTime;

            /// <summary>Asks for one WM_MOUSEHOVER to the window after the system hover time.</summary>
            public TRACKMOUSEEVENT(IntPtr hWnd)
            {
                this.cbSize = Marshal.SizeOf(typeof(TRACKMOUSEEVENT));
                this.dwFlags = TME_HOVER;
                this.hWnd = hWnd;
                this.dwHoverTime = HOVER_DEFAULT;
            }
        }

        [DllImport("shlwapi", CharSet = CharSet.Auto)]
        public static extern int PathMatchSpec(string pszFile, string pszSpec);

        [DllImport("kernel32")]
        public static extern uint GetOEMCP();

        [DllImport("user32")]
        [return: MarshalAs(UnmanagedType.Bool)]
        public static extern bool SetForegroundWindow(IntPtr hWnd);

        [DllImport("user32")]
        [return: MarshalAs(UnmanagedType.Bool)]
        public static extern bool GetWindowPlacement(IntPtr hWnd, ref WINDOWPLACEMENT lpwndpl);

        [DllImport("user32")]
        [return: MarshalAs(UnmanagedType.Bool)]
        public static extern bool ShowWindowAsync(IntPtr hWnd, int nCmdShow);

        [DllImport("user32")]
        [return: MarshalAs(UnmanagedType.Bool)]
        public static extern bool ReleaseCapture();

        [DllImport("user32", CharSet = CharSet.Auto)]
        public static extern IntPtr SendMessage(IntPtr hWnd, uint Msg, IntPtr wParam, IntPtr lParam);

        [DllImport("user32")]
        public static extern IntPtr GetParent(IntPtr hWnd);

        [DllImport("user32")]
        [return: MarshalAs(UnmanagedType.Bool)]
        public static extern bool TrackMouseEvent(ref TRACKMOUSEEVENT lpEventTrack);
    }
}
