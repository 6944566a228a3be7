/*
 * Brings a process's main window to the front through user32 calls, restoring it from the
 * minimized state before focusing it and again after if needed.
 */
using System;
using System.Runtime.InteropServices;
using System.Diagnostics;

namespace LIFEcad
{
    class WindowHelper
    {
        [DllImport("User32.dll")] private static extern bool SetForegroundWindow(IntPtr handle);
        [DllImport("User32.dll")] private static extern bool ShowWindow(IntPtr handle, int nCmdShow);
        [DllImport("User32.dll")] private static extern bool IsIconic(IntPtr handle);
        /// <summary>
        /// Win32 show-command values for ShowWindow: 9 restores a minimized window, 5 shows it.
        /// </summary>
        private const int SW_RESTORE = 9;
        private const int SW_SHOW = 5;

        public static void BringProcessToFront(Process process)
        {
            IntPtr handle = process.MainWindowHandle;
            if (IsIconic(handle))
            {
                ShowWindow(handle, SW_SHOW);
                ShowWindow(handle, SW_RESTORE);
            }
            SetForegroundWindow(handle);
            // Restores the window if it is still minimized after being brought forward.
            if (IsIconic(handle))
            {
                ShowWindow(handle, SW_RESTORE);
            }
        }
    }
}
