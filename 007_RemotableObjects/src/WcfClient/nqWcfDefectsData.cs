using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Text;
using NLog;
using RemotableObjects.WcfService.Interface;
using TubeContracts.Enums;
using TubeStorage.Binary;
using TubeSystem.Objects;
using TubeSystem.Objects.Orders;
using TubeSystem.StateManager.Production;
using TubeWpfControls;
using TubeWpfControls.EventDefinition;

namespace RemotableObjects.WcfClient
{
    /// <summary>
    /// The editor's copy of TubeScan's defect data of the roll in production, kept up to date
    /// through a data channel. The editor shows and edits it like offline defect data; its
    /// workflow (waste zones, lanes, accepted defects) stays the editor's own.
    /// </summary>
    public class nqWcfDefectsData : DefectsData
    {
        private static Logger logger = LogManager.GetCurrentClassLogger();

        private const int LaneCount = 32;
        private const int TrackCount = 4;

        private readonly IWcfDataService m_Channel;

        /// <summary>
        /// TubeScan's maximum at the previous reading; NaN before the first.
        /// </summary>
        private double m_LastServerMaximum = double.NaN;

        /// <summary>
        /// Lists took over entries since the presenters were last told.
        /// </summary>
        private bool m_ListsChanged;

        public nqWcfDefectsData(IWcfDataService channel, nqDefectPresentersRegistrar defectPresentersRegistrar, nqBookmarksPresentersRegistrar bookmarksPresentersRegistrar)
            : base(defectPresentersRegistrar, bookmarksPresentersRegistrar)
        {
            m_Channel = channel;
        }

        /// <summary>
        /// State of TubeScan's roll at the last update.
        /// </summary>
        public RollState RollState { get; private set; }

        /// <summary>
        /// Labels per repeat of TubeScan's roll counter at the last update.
        /// </summary>
        public double ZoomFactor { get; private set; }

        /// <summary>
        /// Share of defective repeats of TubeScan's roll counter at the last update.
        /// </summary>
        public double DeviationFactor { get; private set; }

        /// <summary>
        /// Reads TubeScan's machine state and counters. maxPosSet: TubeScan's maximum went back
        /// since the previous reading, so the positions of its data changed and the next update
        /// has to compare whole lists. columnValue: one bit per lane holding defects, lane waste or
        /// inspection off ranges. zoomFactor: labels per repeat; deviationFactor: share of
        /// defective repeats (both 0 before the first repeat).
        /// </summary>
        public void GetAllMachineCountersAndMasks(out bool maxPosSet, out ProductionStateId productionState, out int clearCounter, out double position,
            out int repeatCounterTotal, out int labelCounterTotal, out int goodLabelCounterTotal, out int defectiveLabelCounterTotal,
            out int goodRepeatCounterTotal, out int defectiveRepeatCounterTotal, out uint columnValue, out RollState rollState, out double zoomFactor, out double deviationFactor)
        {
            MachineCounters counters = m_Channel.GetAllMachineCounters();

            maxPosSet = counters.Maximum < m_LastServerMaximum;
            m_LastServerMaximum = counters.Maximum;

            productionState = counters.ProductionState;
            clearCounter = counters.ClearCounter;
            position = counters.Position;
            repeatCounterTotal = counters.RepeatCounterTotal;
            labelCounterTotal = counters.LabelCounterTotal;
            goodLabelCounterTotal = counters.GoodLabelCounterTotal;
            defectiveLabelCounterTotal = counters.DefectiveLabelCounterTotal;
            goodRepeatCounterTotal = counters.GoodRepeatCounterTotal;
            defectiveRepeatCounterTotal = counters.DefectiveRepeatCounterTotal;
            // Lanes are 0..31, so the lane masks fit 32 bits.
            columnValue = unchecked((uint)(counters.DefectsUpdateMask | counters.LaneWasteUpdateMask | counters.LaneOffOnUpdateMask));
            rollState = counters.RollState;
            zoomFactor = counters.RepeatCounterTotal > 0 ? (double)counters.LabelCounterTotal / counters.RepeatCounterTotal : 0;
            deviationFactor = counters.RepeatCounterTotal > 0 ? (double)counters.DefectiveRepeatCounterTotal / counters.RepeatCounterTotal : 0;
        }

        /// <summary>
        /// Takes over TubeScan's lists: defects, lane waste and inspection off ranges of the lanes
        /// in columnValue, the track events and the web waste. TubeScan only appends to them and
        /// changes the last waste or inspection off range, so only the new entries are fetched,
        /// with the last range again; with updateAll the whole lists are fetched and compared.
        /// Entries that stay equal keep their local objects (and the editor's acceptance).
        /// </summary>
        public void UpdateAllDataOpt(uint columnValue, RollState rollState, double zoomFactor, double deviationFactor, bool updateAll)
        {
            RollState = rollState;
            ZoomFactor = zoomFactor;
            DeviationFactor = deviationFactor;

            var ranges = new List<ListRange>();
            for (int lane = 0; lane < LaneCount; lane++)
            {
                if ((columnValue & (1u << lane)) != 0)
                {
                    ranges.Add(Range(DefectsDataList.Defects, lane, _defects[lane].Count, 0, updateAll));
                    ranges.Add(Range(DefectsDataList.LaneWaste, lane, _laneWaste[lane].Count, 1, updateAll));
                    ranges.Add(Range(DefectsDataList.LaneOffOn, lane, _laneOffOn[lane].Count, 1, updateAll));
                }
            }
            for (int track = 0; track < TrackCount; track++)
            {
                ranges.Add(Range(DefectsDataList.TrackEvents, track, _trackEvents[track].Count, 0, updateAll));
            }
            ranges.Add(Range(DefectsDataList.WebWaste, 0, _webWaste.Count, 1, updateAll));

            BinaryTypeIO typeIO = Client.TypeIO(m_Channel);
            using (var reader = new BinaryReader(m_Channel.GetLists(ranges.ToArray()), Encoding.UTF8))
            {
                typeIO.ReadStart(reader);
                int count = reader.ReadInt32();
                for (int i = 0; i < count; i++)
                {
                    ReadList(reader, typeIO);
                }
            }
        }

        /// <summary>
        /// Moves the live position to TubeScan's position, the maximum with it when it is ahead,
        /// and has the presenters follow (at most every 200 ms).
        /// </summary>
        public void LivePositionSetToMaximum(double position)
        {
            Position = position;
            if (position > Maximum)
            {
                Maximum = position;
            }
            CheckForceNewUpdate();
            CheckLiveUpdateTaskRunning(NotifyAction.UpdateMaximum);
        }

        /// <summary>
        /// Has the presenters redraw the defects when the last updates took over entries.
        /// </summary>
        public void RefreshRepeatErrors()
        {
            if (m_ListsChanged)
            {
                m_ListsChanged = false;
                ExternalUpdateAllPresenters(NotifyAction.Invalidate);
            }
        }

        /// <summary>
        /// From the local count on, less the entries TubeScan may still change; from 0 with
        /// updateAll.
        /// </summary>
        private static ListRange Range(DefectsDataList list, int index, int localCount, int changeable, bool updateAll)
        {
            return new ListRange { List = list, Index = index, Start = updateAll ? 0 : Math.Max(localCount - changeable, 0) };
        }

        private void ReadList(BinaryReader reader, BinaryTypeIO typeIO)
        {
            var list = (DefectsDataList)reader.ReadInt32();
            int index = reader.ReadInt32();
            int start = reader.ReadInt32();
            switch (list)
            {
                case DefectsDataList.Defects:
                    TakeOver(_defects[index], start, ReadErrors(reader, typeIO), SameError);
                    break;
                case DefectsDataList.TrackEvents:
                    TakeOver(_trackEvents[index], start, ReadErrors(reader, typeIO), SameError);
                    break;
                case DefectsDataList.LaneWaste:
                    nqListLaneWaste laneWaste = typeIO.ReadObject(reader, new nqListLaneWaste());
                    lock (WasteOffOnBookmarksLock)
                    {
                        TakeOver(_laneWaste[index], start, laneWaste, SameWaste);
                    }
                    break;
                case DefectsDataList.LaneOffOn:
                    nqListLaneDisabled laneOffOn = typeIO.ReadObject(reader, new nqListLaneDisabled());
                    lock (LaneDisabledOffOnBookmarksLock)
                    {
                        TakeOver(_laneOffOn[index], start, laneOffOn, (a, b) => a.Start == b.Start && a.Stop == b.Stop);
                    }
                    break;
                case DefectsDataList.WebWaste:
                    nqListLaneWaste webWaste = typeIO.ReadObject(reader, new nqListLaneWaste());
                    lock (WasteOffOnBookmarksLock)
                    {
                        TakeOver(_webWaste, start, webWaste, SameWaste);
                    }
                    break;
                default:
                    throw new InvalidDataException($"Unknown defect data list {list} from TubeScan.");
            }
        }

        /// <summary>
        /// A list of defects or track events with the defect size of each entry after it.
        /// </summary>
        private static nqListLaneError ReadErrors(BinaryReader reader, BinaryTypeIO typeIO)
        {
            nqListLaneError errors = typeIO.ReadObject(reader, new nqListLaneError());
            foreach (LaneError error in errors)
            {
                error.DefectSize = (LaneDefectSize)reader.ReadInt32();
            }
            return errors;
        }

        /// <summary>
        /// Puts the received entries in place of the local ones from start on, keeping the local
        /// entries up to the first that differs.
        /// </summary>
        private void TakeOver<T>(List<T> local, int start, List<T> received, Func<T, T, bool> same)
        {
            start = Math.Min(start, local.Count);
            int equal = 0;
            while (equal < received.Count && start + equal < local.Count && same(local[start + equal], received[equal]))
            {
                equal++;
            }
            if (equal == received.Count && start + equal == local.Count)
            {
                return;
            }
            local.RemoveRange(start + equal, local.Count - start - equal);
            local.AddRange(received.Skip(equal));
            m_ListsChanged = true;
        }

        private static bool SameError(LaneError a, LaneError b)
        {
            return a.DefectPosition == b.DefectPosition && a.Lane == b.Lane && a.Track == b.Track
                && a.DefectStorageIndex == b.DefectStorageIndex && a.EventStorageIndex == b.EventStorageIndex && a.DefectSize == b.DefectSize;
        }

        private static bool SameWaste(nqWasteStartStop a, nqWasteStartStop b)
        {
            return a.Start == b.Start && a.Stop == b.Stop && a.CutOut == b.CutOut;
        }
    }
}
