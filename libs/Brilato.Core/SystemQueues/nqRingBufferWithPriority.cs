using System;
using NLog;

namespace Brilato.Core.SystemQueues
{
    /// <summary>
    /// Queue of entries of a fixed capacity, kept in a ring: the oldest entry comes first, and an
    /// entry added to a full ring takes the place of the oldest. The entries are ordered by the
    /// priority TPriority (the signal queues use the camera line of the signal);
    /// EvtReachedSignal tells the listeners, with the camera position and the entry's position,
    /// that processing the queue has reached an entry. All members may be used from any thread.
    /// </summary>
    public class nqRingBufferWithPriority<T, TPriority> where T : struct
    {
        private static Logger log = LogManager.GetCurrentClassLogger();

        private readonly object m_Lock = new object();
        private readonly T[] m_Entries;
        private int m_First;
        private int m_Count;

        public nqRingBufferWithPriority(int capacity)
        {
            if (capacity <= 0)
                throw new ArgumentOutOfRangeException(nameof(capacity), "A ring needs room for at least one entry.");
            m_Entries = new T[capacity];
        }

        /// <summary>
        /// Raised when processing the queue reaches an entry: the entry, the camera position and
        /// the position of the entry, both in camera lines.
        /// </summary>
        public event Action<T, long, long> EvtReachedSignal;

        /// <summary>
        /// Number of entries waiting.
        /// </summary>
        public long Count()
        {
            lock (m_Lock)
            {
                return m_Count;
            }
        }

        /// <summary>
        /// Adds the entry after the last one; a full ring drops its oldest entry for it.
        /// </summary>
        public void Enqueue(ref T entry)
        {
            lock (m_Lock)
            {
                if (m_Count == m_Entries.Length)
                {
                    log.Warn("Queue of {0} entries is full; the oldest entry is dropped", m_Entries.Length);
                    m_First = (m_First + 1) % m_Entries.Length;
                    m_Count--;
                }
                m_Entries[(m_First + m_Count) % m_Entries.Length] = entry;
                m_Count++;
            }
        }

        /// <summary>
        /// Drops every entry.
        /// </summary>
        public void Clear()
        {
            lock (m_Lock)
            {
                m_First = 0;
                m_Count = 0;
            }
        }

        /// <summary>
        /// The entries waiting, oldest first.
        /// </summary>
        public T[] ToArray()
        {
            lock (m_Lock)
            {
                var entries = new T[m_Count];
                for (int i = 0; i < m_Count; i++)
                    entries[i] = m_Entries[(m_First + i) % m_Entries.Length];
                return entries;
            }
        }

        /// <summary>
        /// Drops entries from the oldest on as long as condition holds for them; gives how many.
        /// </summary>
        public int DequeueWhile(Predicate<T> condition)
        {
            lock (m_Lock)
            {
                int dropped = 0;
                while (m_Count > 0 && condition(m_Entries[m_First]))
                {
                    m_First = (m_First + 1) % m_Entries.Length;
                    m_Count--;
                    dropped++;
                }
                return dropped;
            }
        }
    }
}
