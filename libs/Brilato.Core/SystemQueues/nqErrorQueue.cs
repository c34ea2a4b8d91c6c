using System.Collections;
using System.Collections.Generic;
using NLog;

namespace Brilato.Core.SystemQueues
{
    /// <summary>
    /// A defect found on the web, waiting in the defect queue until the operator has dealt with
    /// it: where it was found (the camera lines and registration of the repeat before it and of
    /// its own repeat) and its position on the web in camera lines (value).
    /// </summary>
    public struct nqErrorEntry
    {
        /// <summary>
        /// Camera line of the defect's beginning; the queue is ordered by it.
        /// </summary>
        public long value;

        /// <summary>
        /// Data line and horizontal registration of the repeat before the defect.
        /// </summary>
        public long datalinePrev;
        public int RegXPrev;

        /// <summary>
        /// Data line and registration of the defect's repeat, with the registration's quality.
        /// </summary>
        public long dataline;
        public int RegX;
        public int RegY;
        public double RegQuality;

        public int RepeatID;

        /// <summary>
        /// The operator may skip the defect.
        /// </summary>
        public bool IsSkippable;
    }

    /// <summary>
    /// The defects waiting on the web, oldest first, in a ring of fixed capacity (a defect added
    /// to a full queue takes the place of the oldest). EnsureMaxDistance drops the defects the web
    /// has carried more than MaxDistance_lines past the camera. All members may be used from any
    /// thread; enumerating gives a copy of the entries at that moment.
    /// </summary>
    public class nqErrorQueue : IEnumerable<nqErrorEntry>
    {
        private static Logger log = LogManager.GetCurrentClassLogger();

        /// <summary>
        /// Camera lines a defect stays in the queue behind the camera unless told otherwise.
        /// </summary>
        public const long DefaultMaxDistance_lines = 1000000;

        private readonly object m_Lock = new object();
        private readonly nqErrorEntry[] m_Entries;
        private int m_First;
        private int m_Count;

        public nqErrorQueue(int capacity)
        {
            m_Entries = new nqErrorEntry[capacity > 0 ? capacity : 1];
        }

        /// <summary>
        /// Camera lines a defect may lie behind the current camera position before
        /// EnsureMaxDistance drops it.
        /// </summary>
        public long MaxDistance_lines { get; set; } = DefaultMaxDistance_lines;

        /// <summary>
        /// Number of defects waiting.
        /// </summary>
        public long Count()
        {
            lock (m_Lock)
            {
                return m_Count;
            }
        }

        /// <summary>
        /// Adds the defect after the last one; a full queue drops its oldest defect for it.
        /// </summary>
        public void Enqueue(ref nqErrorEntry entry)
        {
            lock (m_Lock)
            {
                if (m_Count == m_Entries.Length)
                {
                    log.Warn("Defect queue of {0} entries is full; the oldest defect is dropped", m_Entries.Length);
                    m_First = (m_First + 1) % m_Entries.Length;
                    m_Count--;
                }
                m_Entries[(m_First + m_Count) % m_Entries.Length] = entry;
                m_Count++;
            }
        }

        /// <summary>
        /// Drops the oldest defects while they lie more than MaxDistance_lines before
        /// currentCameraPosition (both in camera lines). Example: with 1000 lines, at position
        /// 5000 a defect at 3999 is dropped and one at 4000 stays.
        /// </summary>
        public void EnsureMaxDistance(long currentCameraPosition)
        {
            lock (m_Lock)
            {
                while (m_Count > 0 && currentCameraPosition - m_Entries[m_First].value > MaxDistance_lines)
                {
                    m_First = (m_First + 1) % m_Entries.Length;
                    m_Count--;
                }
            }
        }

        /// <summary>
        /// Empties the queue.
        /// </summary>
        public void Clear()
        {
            lock (m_Lock)
            {
                m_First = 0;
                m_Count = 0;
            }
        }

        public IEnumerator<nqErrorEntry> GetEnumerator()
        {
            nqErrorEntry[] copy;
            lock (m_Lock)
            {
                copy = new nqErrorEntry[m_Count];
                for (int i = 0; i < m_Count; i++)
                {
                    copy[i] = m_Entries[(m_First + i) % m_Entries.Length];
                }
            }
            return ((IEnumerable<nqErrorEntry>)copy).GetEnumerator();
        }

        IEnumerator IEnumerable.GetEnumerator()
        {
            return GetEnumerator();
        }
    }
}
