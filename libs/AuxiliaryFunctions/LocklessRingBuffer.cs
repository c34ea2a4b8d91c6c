using System;
using System.Collections.Generic;
using System.Threading;

namespace AuxiliaryFunctions
{
    /// <summary>
    /// Ring of a fixed number of items, written by one thread and read without locks. When the
    /// writer laps a reader, the reader loses the oldest items and goes on with the ones still in
    /// the ring.
    /// </summary>
    public class LocklessRingBuffer<T>
    {
        private readonly T[] m_Items;
        private long m_Written;

        public LocklessRingBuffer(int capacity)
        {
            if (capacity <= 0)
            {
                throw new ArgumentOutOfRangeException(nameof(capacity), capacity, "A ring buffer needs room for at least one item.");
            }

            m_Items = new T[capacity];
            DefaultReader = new Reader(this);
        }

        public int Capacity => m_Items.Length;

        /// <summary>
        /// The reader of the consumer thread.
        /// </summary>
        public Reader DefaultReader { get; }

        /// <summary>
        /// Appends item; only one thread may append.
        /// </summary>
        public void Append(ref T item)
        {
            long index = m_Written;
            m_Items[index % m_Items.Length] = item;
            Volatile.Write(ref m_Written, index + 1);
        }

        /// <summary>
        /// A position in the ring of its own; one thread reads through it.
        /// </summary>
        public class Reader
        {
            private readonly LocklessRingBuffer<T> m_Buffer;
            private long m_Read;

            internal Reader(LocklessRingBuffer<T> buffer)
            {
                m_Buffer = buffer;
            }

            /// <summary>
            /// Items written and not yet read, at most the capacity.
            /// </summary>
            public int Count => (int)Math.Min(Volatile.Read(ref m_Buffer.m_Written) - m_Read, m_Buffer.Capacity);

            /// <summary>
            /// The unread items, oldest first; each item counts as read once it is handed out.
            /// </summary>
            public IEnumerable<T> ReadItems()
            {
                while (true)
                {
                    long written = Volatile.Read(ref m_Buffer.m_Written);
                    if (m_Read >= written)
                    {
                        yield break;
                    }

                    // Items the writer has already overwritten are skipped.
                    m_Read = Math.Max(m_Read, written - m_Buffer.Capacity);
                    T item = m_Buffer.m_Items[m_Read % m_Buffer.Capacity];
                    if (Volatile.Read(ref m_Buffer.m_Written) - m_Buffer.Capacity > m_Read)
                    {
                        // Overwritten while it was copied: read on from the oldest item left.
                        continue;
                    }

                    m_Read++;
                    yield return item;
                }
            }
        }
    }
}
