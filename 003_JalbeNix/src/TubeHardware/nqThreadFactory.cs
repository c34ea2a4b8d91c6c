using System;
using System.Threading;

namespace TubeHardware
{
    /// <summary>
    /// Makes the threads of one kind and counts those of them that run.
    /// </summary>
    public abstract class nqThreadFactory
    {
        private int m_RunningThreadsCount;

        /// <summary>
        /// Threads of this factory that have started and not yet ended.
        /// </summary>
        public int RunningThreadsCount => Volatile.Read(ref m_RunningThreadsCount);

        /// <summary>
        /// Name the threads of this factory get.
        /// </summary>
        protected abstract string ThreadName { get; }

        /// <summary>
        /// A new, not yet started thread that runs body.
        /// </summary>
        public nqThread CreateThread(Action<int> body)
        {
            return new nqThread(this, ThreadName, body);
        }

        /// <summary>
        /// Called on the thread itself when it starts and when it ends.
        /// </summary>
        protected virtual void OnRunningThreadsCountChanged(int runningThreadsCount)
        {
        }

        internal void ThreadStarted()
        {
            OnRunningThreadsCountChanged(Interlocked.Increment(ref m_RunningThreadsCount));
        }

        internal void ThreadFinished()
        {
            OnRunningThreadsCountChanged(Interlocked.Decrement(ref m_RunningThreadsCount));
        }
    }
}
