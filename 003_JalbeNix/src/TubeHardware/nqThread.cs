using System;

namespace TubeHardware
{
    /// <summary>
    /// A worker thread that runs a method taking the thread's sequence ID.
    /// </summary>
    public class nqThread : nqBaseThread
    {
        private readonly Action<int> m_Body;

        internal nqThread(nqThreadFactory factory, string name, Action<int> body) : base(factory, name)
        {
            m_Body = body ?? throw new ArgumentNullException(nameof(body));
        }

        protected override void Run(int threadID)
        {
            m_Body(threadID);
        }
    }
}
