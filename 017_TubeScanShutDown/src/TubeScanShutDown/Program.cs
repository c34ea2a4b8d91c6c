/*
 * Broadcasts a registered close message to all top-level windows if a TubeScan process (or its
 * .vshost host) is running; otherwise forces an immediate system shutdown.
 */
using System;
using System.Runtime.InteropServices;
using System.Diagnostics;

namespace TubeScanShutDown
{
    class Program
    {
        [DllImport("user32")] static extern bool PostMessage(IntPtr hwnd, int msg, IntPtr wparam, IntPtr lparam);
        [DllImport("user32")] static extern int       RegisterWindowMessage(string message);

        /// <summary>
        /// Every process registering this same string gets the same message id, so the receiving
        /// window can recognize it.
        /// </summary>
        static readonly int WM_MY_TUBESCANCLOSE = RegisterWindowMessage("WM_MY_TUBESCANCLOSE");
        const int HWND_BROADCAST = 0xffff;

        static void Main(string[] args)
        {
            Process[] pro = Process.GetProcessesByName("TubeScan");
            if ((pro == null)||(pro.Length==0))
            {
                pro = Process.GetProcessesByName("TubeScan.vshost");
            }
            if ((pro != null)&&(pro.Length!=0))
            {
                PostMessage((IntPtr)HWND_BROADCAST, WM_MY_TUBESCANCLOSE, (IntPtr)0xAA00, (IntPtr)0xCD0E);
            }
            else
            {
                // -s shuts down, -f forces applications to close, -t 00 means no delay.
                Process.Start("shutdown", "-s -f -t 00");
            }
        }
    }
}
