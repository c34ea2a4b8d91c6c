/*
 * A borderless, zero-sized window that stays out of the taskbar and is never activated listens for
 * two custom window messages. Its handle only exists once WPF has built the window, so the move
 * under HWND_MESSAGE and the message hook both wait for OnSourceInitialized. The hook then turns
 * each message into the matching event, and the event's subscribers decide what the editor does.
 */
using System;
using System.Runtime.InteropServices;
using System.Windows;
using System.Windows.Interop;
using NLog;

namespace TubeWorkflowEditor
{
    /// <summary>
    /// A hidden message-only window titled "nqWpfMessageOnlyWindow", which TubeScan finds with
    /// FindWindowEx(HWND_MESSAGE) and posts its requests to: 1280 shows the editor's main window
    /// again, 1281 shuts the editor down.
    /// </summary>
    public class nqWpfMessageOnlyWindow : Window
    {
        private static readonly Logger log = LogManager.GetCurrentClassLogger();

        private const uint ActivateMainWindowMessage = 1280;
        private const uint ProcessShutdownMessage = 1281;
        private static readonly IntPtr HWND_MESSAGE = new IntPtr(-3);

        [DllImport("user32.dll", SetLastError = true)]
        private static extern IntPtr SetParent(IntPtr hWndChild, IntPtr hWndNewParent);

        public event Action ShutDownMainWindow;
        public event Action ReactiveMainWindow;

        public nqWpfMessageOnlyWindow()
        {
            Title = "nqWpfMessageOnlyWindow";
            WindowStyle = WindowStyle.None;
            ShowInTaskbar = false;
            ShowActivated = false;
            // No border and zero width and height leave nothing visible if the window is ever
            // shown.
            Width = Height = 0;
        }

        protected override void OnSourceInitialized(EventArgs e)
        {
            base.OnSourceInitialized(e);
            IntPtr hwnd = new WindowInteropHelper(this).Handle;
            // As a child of HWND_MESSAGE the window is never displayed, but FindWindowEx with that
            // parent can find it and it still receives posted messages.
            SetParent(hwnd, HWND_MESSAGE);
            HwndSource.FromHwnd(hwnd).AddHook(WndProc);
        }

        private IntPtr WndProc(IntPtr hwnd, int msg, IntPtr wParam, IntPtr lParam, ref bool handled)
        {
            // Any other message leaves handled false, so WPF's normal processing continues for it.
            switch ((uint)msg)
            {
                case ActivateMainWindowMessage:
                    log.Info("TubeScan asks to show the editor.");
                    // With no subscriber the request is only logged, yet it is still marked
                    // handled.
                    ReactiveMainWindow?.Invoke();
                    handled = true;
                    break;
                case ProcessShutdownMessage:
                    log.Info("TubeScan asks the editor to shut down.");
                    ShutDownMainWindow?.Invoke();
                    handled = true;
                    break;
            }
            // Because handled is true for both requests, WPF stops processing them and returns
            // zero as the result.
            return IntPtr.Zero;
        }
    }
}
