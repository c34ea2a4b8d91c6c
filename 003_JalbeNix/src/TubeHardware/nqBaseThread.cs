using System.Threading;

namespace TubeHardware
{
    /// <summary>
    /// A worker thread of the program, made by a thread factory. Each thread gets a sequence ID
    /// of its own and runs with the synchronization context of the thread that created it, so it
    /// can post work (such as error handling) to the creating (UI) thread.
    /// </summary>
    public abstract class nqBaseThread
    {
        private static int s_LastSequencyID;

        private readonly Thread m_Thread;
        private readonly SynchronizationContext m_Context;
        private readonly nqThreadFactory m_Factory;

        protected nqBaseThread(nqThreadFactory factory, string name)
        {
            m_Factory = factory;
            uniqueSequencyID = Interlocked.Increment(ref s_LastSequencyID);
            m_Context = SynchronizationContext.Current ?? new SynchronizationContext();
            m_Thread = new Thread(ThreadMain) { Name = $"{name} #{uniqueSequencyID}", IsBackground = true };
        }

        /// <summary>
        /// Sequence number of the thread, unique in the process.
        /// </summary>
        public int uniqueSequencyID { get; }

        public ThreadPriority Priority
        {
            get { return m_Thread.Priority; }
            set { m_Thread.Priority = value; }
        }

        public void Start()
        {
            m_Thread.Start();
        }

        /// <summary>
        /// The work of the thread; threadID is its sequence ID.
        /// </summary>
        protected abstract void Run(int threadID);

        private void ThreadMain()
        {
            SynchronizationContext.SetSynchronizationContext(m_Context);
            m_Factory.ThreadStarted();
            try
            {
                Run(uniqueSequencyID);
            }
            finally
            {
                m_Factory.ThreadFinished();
            }
        }

        /// <summary>
        /// Waits up to timeout_ms for the thread to end and aborts it when it does not; clears the
        /// reference either way. Returns true when the thread had to be aborted.
        /// </summary>
        public static bool TerminateThread<T>(ref T thread, int timeout_ms) where T : nqBaseThread
        {
            var worker = thread;
            thread = null;
            if (worker == null || (worker.m_Thread.ThreadState & ThreadState.Unstarted) != 0)
            {
                return false;
            }

            if (worker.m_Thread.Join(timeout_ms))
            {
                return false;
            }

            worker.m_Thread.Abort();
            worker.m_Thread.Join(timeout_ms);
            return true;
        }
    }
}
