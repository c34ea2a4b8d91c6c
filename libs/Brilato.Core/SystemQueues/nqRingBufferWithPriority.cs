using System;
using System.Linq;
using JalbeNix.ServiceRegistry;
using NLog;
using TubeContracts.Hardware;
using TubeSystem.Objects;

namespace Brilato.Core.SystemQueues
{
    /// <summary>
    /// Queue of entries of a fixed capacity, kept in a ring: the oldest entry comes first, and an
    /// entry added to a full ring takes the place of the oldest. The entries are ordered by the
    /// priority TPriority (the signal queues use the camera line of the signal);
    /// EvtReachedSignal tells the listeners, with the camera position and the entry's position,
    /// that processing the queue has reached an entry. All members may be used from any thread.
    /// The members that work with positions (ClearOldEntries, OrderedInsertWithTolerance, Process,
    /// SkipWorkflowSignal) need entries that are nqISignalQueueEntry.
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

        /// <summary>
        /// How long an output signal lasts, in ms (the alarm signal duration).
        /// </summary>
        public int SignalDurationTime_ms { get; set; }

        /// <summary>
        /// The web at the queue's output is waste: signals that filter waste are not queued.
        /// </summary>
        public bool InWaste { get; set; }

        /// <summary>
        /// The outputs the signal sets on the IO control while it is on, from the lanes of the
        /// entries that switched it on and the part of its stripes gone (0 to below 1).
        /// </summary>
        public Func<uint, double, IOPins> OutputPins { get; set; }

        private int m_SignalStripesLeft;
        private uint m_SignalLanes;
        private IOPins m_OutputPins;

        /// <summary>
        /// Drops the entries due before camera line position.
        /// </summary>
        public int ClearOldEntries(long position)
        {
            return RemoveWhere(entry => Signal(entry).Position < position);
        }

        /// <summary>
        /// Puts the entry among the others by its position: after the last entry that is due no
        /// later than epsilon lines after it, so entries closer than epsilon keep the order they
        /// came in. A full ring drops its oldest entry for it.
        /// </summary>
        public void OrderedInsertWithTolerance(ref T entry, long epsilon)
        {
            long position = Signal(entry).Position;
            lock (m_Lock)
            {
                if (m_Count == m_Entries.Length)
                {
                    log.Warn("Queue of {0} entries is full; the oldest entry is dropped", m_Entries.Length);
                    m_First = (m_First + 1) % m_Entries.Length;
                    m_Count--;
                }

                int index = m_Count;
                while (index > 0 && Signal(m_Entries[(m_First + index - 1) % m_Entries.Length]).Position > position + epsilon)
                {
                    m_Entries[(m_First + index) % m_Entries.Length] = m_Entries[(m_First + index - 1) % m_Entries.Length];
                    index--;
                }
                m_Entries[(m_First + index) % m_Entries.Length] = entry;
                m_Count++;
            }
        }

        /// <summary>
        /// Works the queue off at camera line cameraPosition (called once per stripe): the entries
        /// due finalStopDelay lines before it are taken out, EvtReachedSignal is raised for each,
        /// and the output signal is kept on for signalDuration_stripes stripes from the last of
        /// them, its OutputPins set on the IO control (the refresh writes them). isSetSignal: with
        /// machineStopDelay of 0 or more, whether an entry lies within machineStopDelay lines of
        /// its due line (the machine is to stop), else whether the signal is on. Gives true when
        /// the signal or its outputs were switched.
        /// </summary>
        public bool Process(out bool isSetSignal, long cameraPosition, int signalDuration_stripes, long machineStopDelay, long finalStopDelay)
        {
            var reached = new System.Collections.Generic.List<T>();
            bool wasOn;
            bool stop = false;
            lock (m_Lock)
            {
                wasOn = m_SignalStripesLeft > 0;
                if (wasOn)
                {
                    m_SignalStripesLeft--;
                }
                while (m_Count > 0 && Signal(m_Entries[m_First]).Position + finalStopDelay <= cameraPosition)
                {
                    reached.Add(m_Entries[m_First]);
                    m_First = (m_First + 1) % m_Entries.Length;
                    m_Count--;
                }
                if (reached.Count > 0)
                {
                    m_SignalLanes = reached.Aggregate(m_SignalStripesLeft > 0 ? m_SignalLanes : 0u, (lanes, entry) => lanes | Signal(entry).LaneMask);
                    m_SignalStripesLeft = Math.Max(1, signalDuration_stripes);
                }
                if (machineStopDelay >= 0 && m_Count > 0)
                {
                    stop = Signal(m_Entries[m_First]).Position + machineStopDelay <= cameraPosition;
                }
            }

            foreach (T entry in reached)
            {
                EvtReachedSignal?.Invoke(entry, cameraPosition, Signal(entry).Position);
            }

            bool isOn = m_SignalStripesLeft > 0;
            IOPins pins = isOn && OutputPins != null ? OutputPins(m_SignalLanes, 1.0 - (double)m_SignalStripesLeft / Math.Max(1, signalDuration_stripes)) : 0;
            var io = ServiceExtensions.Services[ServiceType.IOControl] as IIOControl;
            io?.ResetIO(m_OutputPins & ~pins);
            io?.SetIO(pins, true, false);
            bool switched = isOn != wasOn || pins != m_OutputPins;
            m_OutputPins = pins;
            isSetSignal = machineStopDelay >= 0 ? stop : isOn;
            return switched;
        }

        /// <summary>
        /// Takes the defect's lanes (all lanes for a whole repeat selected) out of the skippable
        /// signals of its repeat (its position, counted in repeats), and a signal out when no lane
        /// is left; true when there was one.
        /// </summary>
        public bool SkipWorkflowSignal(SelectedDefect defect)
        {
            int repeat = (int)defect.DefectPosition;
            uint lanes = defect.EntireRepeatSelected ? uint.MaxValue : defect.LaneError.LaneMask;
            bool skipped = false;
            lock (m_Lock)
            {
                for (int i = 0; i < m_Count; i++)
                {
                    nqISignalQueueEntry signal = Signal(m_Entries[(m_First + i) % m_Entries.Length]);
                    if (signal.IsSkipable && signal.RepeatID == repeat && (signal.LaneMask & lanes) != 0)
                    {
                        signal.LaneMask &= ~lanes;
                        m_Entries[(m_First + i) % m_Entries.Length] = (T)signal;
                        skipped = true;
                    }
                }
                RemoveWhere(entry => Signal(entry).IsSkipable && Signal(entry).RepeatID == repeat && Signal(entry).LaneMask == 0);
            }
            return skipped;
        }

        /// <summary>
        /// Takes the entries out that condition holds for; gives how many.
        /// </summary>
        public int RemoveWhere(Predicate<T> condition)
        {
            lock (m_Lock)
            {
                int kept = 0;
                for (int i = 0; i < m_Count; i++)
                {
                    T entry = m_Entries[(m_First + i) % m_Entries.Length];
                    if (!condition(entry))
                    {
                        m_Entries[(m_First + kept) % m_Entries.Length] = entry;
                        kept++;
                    }
                }
                int removed = m_Count - kept;
                m_Count = kept;
                return removed;
            }
        }

        private static nqISignalQueueEntry Signal(T entry)
        {
            return (nqISignalQueueEntry)entry;
        }
    }
}
