using System;
using System.Runtime.InteropServices;

namespace ScanEngine.Core
{
    /// <summary>Housekeeping the program does by itself when its main window shows.</summary>
    public static class AutoResponse
    {
        private const int WM_MOUSEMOVE = 0x0200;

        [DllImport("user32.dll")]
        private static extern IntPtr FindWindow(string lpClassName, string lpWindowName);
        [DllImport("user32.dll")]
        private static extern IntPtr FindWindowEx(IntPtr hwndParent, IntPtr hwndChildAfter, string lpszClass, string lpszWindow);
        [DllImport("user32.dll")]
        private static extern bool GetClientRect(IntPtr hWnd, out RECT lpRect);

        [StructLayout(LayoutKind.Sequential)]
        private struct RECT
        {
            public int Left, Top, Right, Bottom;
        }

        /// <summary>
        /// Moves the mouse across every notification-area toolbar, so Windows drops the icons of
        /// programs that ended without removing them. Other systems have no such area.
        /// </summary>
        public static void RefreshTaskbarNotificationArea()
        {
            if (!cWin32APIs.IsWindows)
                return;
            IntPtr hTray = FindWindowEx(FindWindow("Shell_TrayWnd", null), IntPtr.Zero, "TrayNotifyWnd", null);
            IntPtr hPager = FindWindowEx(hTray, IntPtr.Zero, "SysPager", null);
            RefreshToolbar(FindWindowEx(hPager, IntPtr.Zero, "ToolbarWindow32", null));
            IntPtr hOverflow = FindWindowEx(FindWindow("NotifyIconOverflowWindow", null), IntPtr.Zero, "ToolbarWindow32", null);
            RefreshToolbar(hOverflow);
        }

        private static void RefreshToolbar(IntPtr hToolbar)
        {
            RECT oRect;
            if (hToolbar == IntPtr.Zero || !GetClientRect(hToolbar, out oRect))
                return;
            for (int x = 0; x < oRect.Right; x += 5)
                for (int y = 0; y < oRect.Bottom; y += 5)
                    cWin32APIs.SendMessage(hToolbar, WM_MOUSEMOVE, 0, (y << 16) + x);
        }
    }
}
