using System.Collections.Generic;
using System.Linq;
using JalbeNix.ServiceRegistry.ServiceContracts;
using NLog;
using TubeContracts.Enums;
using TubeSystem.Objects;

namespace Brilato.Core
{
    /// <summary>
    /// A QLink workflow signal for one repeat of a roll on the rewinder: the signal is due at
    /// SignalRepeatNumber and is handed to the hardware signal queue once the current repeat
    /// reaches EnqueueRepeatNumber (unless the operator skipped it).
    /// </summary>
    public class nqWorkflowSignalRepeat
    {
        public SignalTypes SignalType { get; set; }
        public uint LaneMask { get; set; }

        /// <summary>
        /// The repeat of the roll (in the defect data) the signal is for.
        /// </summary>
        public int RepeatIndex { get; set; }

        public int SignalRepeatNumber { get; set; }
        public int EnqueueRepeatNumber { get; set; }
        public bool IsSkipped { get; set; }
        public bool WasteModeShift { get; set; }

        public override string ToString()
        {
            return $"{SignalType} lanes 0x{LaneMask:X} repeat {RepeatIndex} signal {SignalRepeatNumber} enqueue {EnqueueRepeatNumber}{(IsSkipped ? " skipped" : string.Empty)}";
        }
    }

    /// <summary>
    /// The workflow signals of a roll that wait to be handed to a hardware signal queue, in the
    /// order of their enqueue repeats; at most the capacity given (the most repeats of a roll).
    /// All members may be used from any thread.
    /// </summary>
    public class nqWorkflowSignalQueue
    {
        private static readonly Logger log = LogManager.GetCurrentClassLogger();

        private readonly object m_Lock = new object();
        private readonly List<nqWorkflowSignalRepeat> m_Signals = new List<nqWorkflowSignalRepeat>();
        private readonly int m_Capacity;

        public nqWorkflowSignalQueue(int capacity)
        {
            m_Capacity = capacity;
        }

        public int Count
        {
            get { lock (m_Lock) return m_Signals.Count; }
        }

        /// <summary>
        /// The next signal, or null when there is none.
        /// </summary>
        public nqWorkflowSignalRepeat Peek()
        {
            lock (m_Lock) return m_Signals.FirstOrDefault();
        }

        public nqWorkflowSignalRepeat Dequeue()
        {
            lock (m_Lock)
            {
                nqWorkflowSignalRepeat signal = m_Signals.FirstOrDefault();
                if (signal != null)
                {
                    m_Signals.RemoveAt(0);
                }
                return signal;
            }
        }

        public void Clear()
        {
            lock (m_Lock) m_Signals.Clear();
        }

        /// <summary>
        /// Makes the signals of a roll: one per repeat with defects (of the lanes up to
        /// laneCount; with workflowDefectsOnly only those not accepted, skipped ones never) and,
        /// with steadyWasteSignal, one per repeat with waste lanes. A repeat's signal is due
        /// syncInfo.RepeatOffset repeats after it and enqueued syncInfo.EnqueueRepeatNumber repeats
        /// before that.
        /// </summary>
        public void PopulateQueue(DefectsData defectsData, int laneCount, IQLinkRewinderSyncInfo syncInfo, bool workflowDefectsOnly, bool stopForNotInspected, bool steadyWasteSignal, bool createAutoSignals)
        {
            var defectMasks = new SortedDictionary<int, uint>();
            for (int lane = 0; lane < laneCount && lane < defectsData.Defects.Length; lane++)
            {
                foreach (LaneError defect in defectsData.Defects[lane])
                {
                    if (defect.Skipped || (workflowDefectsOnly && defect.Accepted))
                    {
                        continue;
                    }
                    int repeat = (int)defect.DefectPosition;
                    defectMasks.TryGetValue(repeat, out uint mask);
                    defectMasks[repeat] = mask | (1u << lane);
                }
            }

            var signals = defectMasks.Select(d => Create(SignalTypes.QLinkDefect, d.Value, d.Key, syncInfo)).ToList();
            if (steadyWasteSignal)
            {
                for (int repeat = (int)defectsData.Minimum; repeat <= (int)defectsData.Maximum; repeat++)
                {
                    uint waste = defectsData.GetWasteMask(repeat);
                    if (waste != 0)
                    {
                        signals.Add(Create(SignalTypes.QLinkWaste, waste, repeat, syncInfo));
                    }
                }
            }

            lock (m_Lock)
            {
                m_Signals.AddRange(signals);
                m_Signals.Sort((a, b) => a.EnqueueRepeatNumber.CompareTo(b.EnqueueRepeatNumber));
                if (m_Signals.Count > m_Capacity)
                {
                    log.Warn("{0} workflow signals exceed the {1} the queue holds; the last are dropped", m_Signals.Count, m_Capacity);
                    m_Signals.RemoveRange(m_Capacity, m_Signals.Count - m_Capacity);
                }
            }
        }

        /// <summary>
        /// Takes the defect's lanes (all lanes for a whole repeat selected) out of the waiting
        /// signals of its repeat, those not yet due for enqueueing at currentRepeatIndex, and marks
        /// a signal skipped when no lane is left; true when there was one.
        /// </summary>
        public bool MarkDefectAsSkipped(SelectedDefect defect, int currentRepeatIndex)
        {
            int repeat = (int)defect.DefectPosition;
            uint lanes = defect.EntireRepeatSelected ? uint.MaxValue : defect.LaneError.LaneMask;
            bool marked = false;
            lock (m_Lock)
            {
                foreach (nqWorkflowSignalRepeat signal in m_Signals)
                {
                    if (signal.RepeatIndex == repeat && (signal.LaneMask & lanes) != 0 && signal.EnqueueRepeatNumber > currentRepeatIndex)
                    {
                        signal.LaneMask &= ~lanes;
                        signal.IsSkipped = signal.LaneMask == 0;
                        marked = true;
                    }
                }
            }
            return marked;
        }

        /// <summary>
        /// Writes the waiting signals to the log.
        /// </summary>
        public void DumpQueue()
        {
            lock (m_Lock)
            {
                log.Info("{0} workflow signals waiting", m_Signals.Count);
                foreach (nqWorkflowSignalRepeat signal in m_Signals)
                {
                    log.Info(signal);
                }
            }
        }

        private static nqWorkflowSignalRepeat Create(SignalTypes type, uint mask, int repeat, IQLinkRewinderSyncInfo syncInfo)
        {
            int signalRepeat = repeat + syncInfo.RepeatOffset;
            return new nqWorkflowSignalRepeat
            {
                SignalType = type,
                LaneMask = mask,
                RepeatIndex = repeat,
                SignalRepeatNumber = signalRepeat,
                EnqueueRepeatNumber = signalRepeat - syncInfo.EnqueueRepeatNumber
            };
        }
    }
}
