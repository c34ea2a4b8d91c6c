using System;
using System.Collections.Generic;
using System.IO;
using System.ServiceModel;
using System.Text;
using NLog;
using RemotableObjects.WcfService.Interface;
using TubeStorage.Binary;
using TubeSystem.Objects;
using TubeSystem.Objects.Orders;
using TubeWpfControls.EventDefinition;

namespace RemotableObjects.WcfService.Implementation
{
    /// <summary>
    /// Serves the program's defect data of the roll in production. One instance serves every
    /// client; the program hosts it in its data service host.
    /// </summary>
    [ServiceBehavior(InstanceContextMode = InstanceContextMode.Single, ConcurrencyMode = ConcurrencyMode.Multiple)]
    public class WcfDataService : IWcfDataService
    {
        private static Logger logger = LogManager.GetCurrentClassLogger();

        private static readonly BinaryTypeIO typeIO = new BinaryTypeIO(nqRegisterKnownBinaryTubeScanTypes.Instance);

        private readonly DefectsData m_DefectsData;
        private readonly Func<RollTicket> m_CurrentRollTicket;

        /// <summary>
        /// Serves <paramref name="defectsData"/>; <paramref name="currentRollTicket"/> gives the
        /// ticket of the roll the program records.
        /// </summary>
        public WcfDataService(DefectsData defectsData, Func<RollTicket> currentRollTicket)
        {
            m_DefectsData = defectsData ?? throw new ArgumentNullException(nameof(defectsData));
            m_CurrentRollTicket = currentRollTicket ?? throw new ArgumentNullException(nameof(currentRollTicket));
        }

        /// <summary>
        /// The program's machine state and roll counter totals. Without a handler the totals are
        /// those of the defect data's own counter event and the state is NoWorkflow.
        /// </summary>
        public event ReadAllMachineCountersAndStateDelegate ReadAllMachineCounters;

        public MachineCounters GetAllMachineCounters()
        {
            var counters = new MachineCounters();
            m_DefectsData.GetAllMachineCounters(out counters.ClearCounter, out counters.Position, out counters.RepeatCounterTotal, out counters.LabelCounterTotal,
                out counters.GoodLabelCounterTotal, out counters.DefectiveLabelCounterTotal, out counters.GoodRepeatCounterTotal, out counters.DefectiveRepeatCounterTotal);
            ReadAllMachineCounters?.Invoke(out counters.MachineStopped, out counters.ProductionState, out counters.RepeatCounterTotal, out counters.LabelCounterTotal,
                out counters.GoodLabelCounterTotal, out counters.DefectiveLabelCounterTotal, out counters.GoodRepeatCounterTotal, out counters.DefectiveRepeatCounterTotal);
            counters.Maximum = m_DefectsData.Maximum;
            m_DefectsData.GetUpdateMasks(out counters.DefectsUpdateMask, out counters.TrackEventsUpdateMask, out counters.LaneWasteUpdateMask, out counters.LaneOffOnUpdateMask);
            counters.RollState = m_CurrentRollTicket()?.State ?? RollState.None;
            return counters;
        }

        public Stream GetLists(ListRange[] ranges)
        {
            var data = new MemoryStream();
            using (var writer = new BinaryWriter(data, Encoding.UTF8, true))
            {
                typeIO.WriteStart(writer);
                writer.Write(ranges.Length);
                foreach (ListRange range in ranges)
                {
                    writer.Write((int)range.List);
                    writer.Write(range.Index);
                    switch (range.List)
                    {
                        case DefectsDataList.Defects:
                            WriteErrors(writer, m_DefectsData.Defects[range.Index], range.Start);
                            break;
                        case DefectsDataList.TrackEvents:
                            WriteErrors(writer, m_DefectsData.TrackEvents[range.Index], range.Start);
                            break;
                        case DefectsDataList.LaneWaste:
                            lock (m_DefectsData.WasteOffOnBookmarksLock)
                            {
                                WriteTail(writer, m_DefectsData.LaneWaste[range.Index], range.Start, new nqListLaneWaste());
                            }
                            break;
                        case DefectsDataList.LaneOffOn:
                            lock (m_DefectsData.LaneDisabledOffOnBookmarksLock)
                            {
                                WriteTail(writer, m_DefectsData.LaneOffOn[range.Index], range.Start, new nqListLaneDisabled());
                            }
                            break;
                        case DefectsDataList.WebWaste:
                            lock (m_DefectsData.WasteOffOnBookmarksLock)
                            {
                                WriteTail(writer, m_DefectsData.WebWaste, range.Start, new nqListLaneWaste());
                            }
                            break;
                        default:
                            throw new FaultException($"Unknown defect data list {range.List}.");
                    }
                }
            }
            logger.Trace("Defect data lists sent: {0} lists, {1} bytes", ranges.Length, data.Length);
            data.Position = 0;
            return data;
        }

        /// <summary>
        /// A list of defects or track events from start on, then the defect size of each entry
        /// (the list record does not hold it).
        /// </summary>
        private static void WriteErrors(BinaryWriter writer, nqListLaneError source, int start)
        {
            var errors = WriteTail(writer, source, start, new nqListLaneError());
            foreach (LaneError error in errors)
            {
                writer.Write((int)error.DefectSize);
            }
        }

        /// <summary>
        /// Copies the entries of source from start on into tail and writes the start and the tail
        /// record. The recorder only appends to the defect lists, so the entries below the count
        /// read first stay in place while it adds more; the waste lists are read under its lock.
        /// A start past the end (the list was cleared) sends the whole list from 0.
        /// </summary>
        private static TList WriteTail<T, TList>(BinaryWriter writer, List<T> source, int start, TList tail) where TList : List<T>
        {
            int count = source.Count;
            if (start < 0 || start > count)
            {
                start = 0;
            }
            for (int i = start; i < count; i++)
            {
                tail.Add(source[i]);
            }
            writer.Write(start);
            typeIO.WriteObject(writer, tail);
            return tail;
        }
    }
}
