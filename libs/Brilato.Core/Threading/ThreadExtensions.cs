using System;
using System.Diagnostics;
using System.Threading;
using System.Windows.Threading;

namespace Brilato.Core.Threading
{
    public static class ThreadExtensions
    {
        /// <summary>
        /// Waits up to timeoutMs for the thread to end while the calling thread's dispatcher goes on
        /// processing its queue, so the thread can still Invoke onto it; a plain Join could
        /// deadlock there. False when the thread is still alive after the timeout.
        /// </summary>
        public static bool JoinWithPumping(this Thread thread, int timeoutMs)
        {
            Stopwatch watch = Stopwatch.StartNew();
            while (!thread.Join(10))
            {
                if (watch.ElapsedMilliseconds >= timeoutMs)
                {
                    return false;
                }
                var frame = new DispatcherFrame();
                Dispatcher.CurrentDispatcher.BeginInvoke(DispatcherPriority.Background, new DispatcherOperationCallback(f =>
                {
                    ((DispatcherFrame)f).Continue = false;
                    return null;
                }), frame);
                Dispatcher.PushFrame(frame);
            }
            return true;
        }
    }
}
