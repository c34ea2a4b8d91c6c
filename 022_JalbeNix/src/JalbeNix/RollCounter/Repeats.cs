/*
 * Keeps the inspection records of one roll in a fixed-size array and answers counts and queries
 * over its first repeats. An add takes the slot at Count from NextRepeat, which makes it the first
 * time and resets it on reuse, fills it and only then raises Count. Once the roll is full, adds
 * return null and a single warning is logged until Clear. Measurement results arrive later by
 * index and keep the roll's measurement defect total in step. Every counter and query goes through
 * Limit, then sums or groups a value of each Repeat from index 0 upward.
 */
using System;
using System.Collections.Generic;
using JalbeNix.RollCounter.Objects;
using JalbeNix.ServiceRegistry;
using JalbeNix.ServiceRegistry.ServiceContracts;
using NLog;
using RollCounter.Interfaces;
using RollCounter.Objects;
using TubeContracts.Configuration;
using TubeContracts.Enums;
using TubeContracts.Inspection;
using TubeContracts.Inspection.RollCounter;

namespace JalbeNix.RollCounter
{
    /// <summary>
    /// The repeats of one roll in the order they were added, index 0 first. Holds at most the
    /// number given to the constructor; the Repeat objects are kept and reused after Clear.
    /// A repeatCount below zero means the whole roll, a larger one is cut to Count.
    /// </summary>
    internal class Repeats : IRepeats
    {
        /// <summary>
        /// One logger shared by all instances.
        /// </summary>
        private static Logger logger = LogManager.GetCurrentClassLogger();

        /// <summary>
        /// The length is the capacity and never changes. Slots are filled on demand, and a slot at
        /// or past Count may still hold a repeat of an earlier roll.
        /// </summary>
        private readonly Repeat[] m_Repeats;
        /// <summary>
        /// Running total across the counted repeats. It is updated by difference in
        /// AddMeasurementResults and set to zero by Clear.
        /// </summary>
        private int m_MeasurementDefectCount;
        /// <summary>
        /// Limits the full-roll warning to one per roll; Clear allows it again.
        /// </summary>
        private bool m_FullLogged;

        public Repeats(int max)
        {
            // Zero is accepted: every add on such a roll then returns null.
            if (max < 0)
                throw new ArgumentOutOfRangeException(nameof(max), max, "The number of repeats must not be negative.");

            // All slots start as null; NextRepeat creates each Repeat on first use.
            m_Repeats = new Repeat[max];
        }

        /// <summary>
        /// Only raised after a slot has been filled, so index Count - 1 is always the latest
        /// complete repeat.
        /// </summary>
        public int Count { get; private set; }

        /// <summary>
        /// Rolls are numbered from 1.
        /// </summary>
        public int RollNumber { get; set; } = 1;

        /// <summary>
        /// False on an empty roll, because the &amp;&amp; never reads the array then.
        /// </summary>
        public bool LastRepeatInspected => Count > 0 && m_Repeats[Count - 1].Inspected;

        public int MeasurementDefectCount => m_MeasurementDefectCount;

        /// <summary>
        /// Whether a measurement defect makes a repeat defective; read from the roll counter
        /// settings at each count, false without them.
        /// </summary>
        private static bool MeasurementAsDefect => (ServiceExtensions.Settings?[SettingsType.RepeatCounterSettings] as IRollCounterSettings)?.CountMeasurmentAsDefect ?? false;

        #region Adding
        /// <summary>
        /// Returns null and stores nothing when the roll is full. laneDefectMask is passed on by
        /// ref to the repeat, which decides what it does with it.
        /// </summary>
        public IRepeat AddInspectedRepeat(
            LaneDefectSize[] laneDefects,
            int imageCount,
            int laneCount,
            ref uint laneDefectMask,
            int[,] inspectionResults,
            bool[] laneStates,
            bool[] imageLineDefectDetected)
        {
            var repeat = NextRepeat();
            if (repeat == null)
                return null;

            // The slot is filled before Count rises. If this call throws, the slot stays uncounted
            // and the next add takes it again.
            repeat.SetInspectionResult(laneDefects, imageCount, laneCount, ref laneDefectMask, inspectionResults, laneStates, imageLineDefectDetected);
            Count++;
            return repeat;
        }

        public IRepeat AddNotInspectedRepeat(int imageCount, int laneCount, uint laneNotInspectedMask)
        {
            var repeat = NextRepeat();
            if (repeat == null)
                return null;

            // Same order as for an inspected repeat: fill, then count.
            repeat.SetNotInspected(imageCount, laneCount, laneNotInspectedMask);
            Count++;
            return repeat;
        }

        /// <summary>
        /// The measurement results of the repeat with index repeatID; an index outside the roll is
        /// logged and ignored.
        /// </summary>
        public void AddMeasurementResults(IMeasurementResult[] results, int repeatID)
        {
            // Null results change nothing and are not logged.
            if (results == null)
                return;

            // Also catches results for a repeat that an earlier Clear has dropped.
            if (repeatID < 0 || repeatID >= Count)
            {
                logger.Warn("Measurement results for repeat {0} ignored: the roll holds {1} repeats.", repeatID, Count);
                return;
            }

            var repeat = m_Repeats[repeatID];
            // The total is corrected by the repeat's change, whether the repeat adds to its count
            // or replaces it. For example, a repeat with 2 defects that has 5 afterwards adds 3 to
            // the total.
            int before = repeat.MeasurementDefectCount;
            repeat.AddMeasurementResults(results);
            m_MeasurementDefectCount += repeat.MeasurementDefectCount - before;
        }

        public void Clear()
        {
            // Keeps the array and its Repeat objects for reuse; RollNumber stays as it is.
            Count = 0;
            m_MeasurementDefectCount = 0;
            m_FullLogged = false;
        }

        /// <summary>
        /// The slot for the next repeat, reset for reuse; null when the roll is full.
        /// </summary>
        private Repeat NextRepeat()
        {
            // Reached when Count equals the capacity, for example 500 of 500.
            if (Count >= m_Repeats.Length)
            {
                if (!m_FullLogged)
                {
                    logger.Warn("Roll {0} holds the maximum of {1} repeats; further repeats are not stored.", RollNumber, m_Repeats.Length);
                    m_FullLogged = true;
                }
                return null;
            }

            // The object in this slot may come from an earlier roll; Reset clears it before it is
            // filled again.
            var repeat = m_Repeats[Count];
            if (repeat == null)
                m_Repeats[Count] = repeat = new Repeat();
            else
                repeat.Reset();

            return repeat;
        }
        #endregion

        #region Counters
        /// <summary>
        /// Whether the repeat with index repeatID is defective, measurement defects included; false
        /// for an index outside the roll.
        /// </summary>
        internal bool IsDefective(int repeatID, LaneDefectSize filter, bool notInspectedAsDefect)
        {
            // Passes true for the measurement flag, whatever the settings say.
            // GetDefectiveRepeatCount reads the flag from the settings instead.
            if (repeatID < 0 || repeatID >= Count)
                return false;

            return m_Repeats[repeatID].IsDefective(filter, notInspectedAsDefect, true);
        }

        public int GetRepeatCount() => Count;

        public int GetRollNumber(bool currentRoll) => RollNumber;

        /// <summary>
        /// Each counter covers Limit(repeatCount) repeats from index 0. For example, repeatCount 10
        /// with Count 4 covers 4 repeats, and -1 covers all of them.
        /// </summary>
        public int GetLabelCount(int repeatCount) => Sum(repeatCount, r => r.LabelCount);

        /// <summary>
        /// Adds 1 for each repeat whose LabelCount is greater than the lane index.
        /// </summary>
        public int GetLabelCountOfLane(int lane, int repeatCount) => Sum(repeatCount, r => lane >= 0 && lane < r.LabelCount ? 1 : 0);

        public int GetImageCount(int repeatCount) => Sum(repeatCount, r => r.ImageCount);

        public int GetImageCountOfLane(int repeatCount) => Sum(repeatCount, r => r.ImageCountPerLane);

        public int GetDefectiveRepeatCount(bool inspectionOffAsDefect, LaneDefectSize filter, int repeatCount)
        {
            // Read once before the loop, so every repeat is judged by the same setting.
            bool measurementAsDefect = MeasurementAsDefect;
            return Sum(repeatCount, r => r.IsDefective(filter, inspectionOffAsDefect, measurementAsDefect) ? 1 : 0);
        }

        public int GetGoodRepeatCount(bool inspectionOffAsDefect, LaneDefectSize filter, int repeatCount)
        {
            // Good repeats are the covered repeats minus the defective ones. For example, -1 with
            // Count 8 and 3 defective gives 5.
            return Limit(repeatCount) - GetDefectiveRepeatCount(inspectionOffAsDefect, filter, repeatCount);
        }

        public int GetDefectiveLabelCount(bool defectForNotInspected, LaneDefectSize size, int repeatCount)
        {
            return Sum(repeatCount, r => r.GetDefectiveLabelCount(size, defectForNotInspected));
        }

        public int GetDefectiveImageCount(bool inspectionOffAsDefect, LaneDefectSize filter, int repeatCount)
        {
            return Sum(repeatCount, r => r.GetDefectiveImageCount(filter, inspectionOffAsDefect));
        }

        public int GetGoodImageCount(bool inspectionOffAsDefect, LaneDefectSize filter, int repeatCount)
        {
            return GetImageCount(repeatCount) - GetDefectiveImageCount(inspectionOffAsDefect, filter, repeatCount);
        }

        public int GetDefectiveImageCountOfLane(int lane, bool inspectionOffAsDefect, LaneDefectSize filter, int repeatCount)
        {
            return Sum(repeatCount, r => r.GetDefectiveImageCountPerLane(lane, inspectionOffAsDefect, filter));
        }

        public int GetGoodImageCountOfLane(int lane, bool inspectionOffAsDefect, LaneDefectSize filter, int repeatCount)
        {
            // Only repeats in which the lane exists contribute their images per lane, so the
            // defective images of the lane are taken from a matching total.
            int images = Sum(repeatCount, r => lane >= 0 && lane < r.LabelCount ? r.ImageCountPerLane : 0);
            return images - GetDefectiveImageCountOfLane(lane, inspectionOffAsDefect, filter, repeatCount);
        }

        public int GetDefectiveImageCountOfSize(LaneDefectSize size, int repeatCount) => Sum(repeatCount, r => r.GetDefectiveImageCountOfSize(size));

        public int GetDefectiveImageCountOfLaneOfSize(int lane, LaneDefectSize size, int repeatCount) => Sum(repeatCount, r => r.GetDefectiveImageCountOfLaneOfSize(lane, size));

        /// <summary>
        /// Adds 1 for each repeat that was not inspected at all.
        /// </summary>
        public int GetNotInspectedRepeatCount(int repeatCount) => Sum(repeatCount, r => r.Inspected ? 0 : 1);

        public int GetNotInspectedLabelCount(int repeatCount) => Sum(repeatCount, r => r.GetNotInspectedLabelCount());

        public int GetNotInspectedImageCount(int repeatCount) => Sum(repeatCount, r => r.GetNotInspectedImageCount());

        public int GetNotInspectedImageCountOfLane(int lane, int repeatCount) => Sum(repeatCount, r => r.GetNotInspectedImageCountOfLane(lane));
        #endregion

        #region Object queries
        /// <summary>
        /// Runs of repeats (indices, both ends included) that were not inspected.
        /// </summary>
        public IInterval[] GetNotInspectedIntervals(int repeatCount) => GetIntervals(repeatCount, r => !r.Inspected);

        /// <summary>
        /// Runs of repeats in which the lane was not inspected, the lane alone or the whole repeat.
        /// </summary>
        public IInterval[] GetNotInspectedLaneIntervals(int lane, int repeatCount) => GetIntervals(repeatCount, r => !r.Inspected || !r.LaneInspected(lane));

        /// <summary>
        /// imageID counts the images of a lane along the roll: the images of the repeats before plus
        /// the image within its repeat.
        /// </summary>
        public (int imageID, int lane, LaneDefectSize size)[] GetDefects(LaneDefectSize? sizeFilter, int repeatCount)
        {
            var defects = new List<(int imageID, int lane, LaneDefectSize size)>();
            int firstImage = 0;
            // Covers the same repeats as the counters, through Limit.
            int count = Limit(repeatCount);
            for (int i = 0; i < count; i++)
            {
                var repeat = m_Repeats[i];
                foreach (var defect in repeat.GetDefects(sizeFilter))
                    defects.Add((firstImage + defect.imageID, defect.lane, defect.size));

                // Moves the offset on by the images per lane of this repeat. For example, with 3
                // images per lane, image 1 of the repeat at index 1 becomes imageID 4.
                firstImage += repeat.ImageCountPerLane;
            }
            return defects.ToArray();
        }

        /// <summary>
        /// Null for a repeat outside the roll.
        /// </summary>
        public (double measuredDistance, int reticleId)[] GetMeasurementDefects(int repeat)
        {
            // Indices at or past Count are refused as well, even when the slot still holds an
            // older repeat.
            if (repeat < 0 || repeat >= Count)
                return null;

            return m_Repeats[repeat].MeasurementDefects;
        }
        #endregion

        /// <summary>
        /// Negative means all repeats, otherwise at most Count. For example, with Count 3: -1 gives
        /// 3, 5 gives 3, 2 gives 2 and 0 gives 0.
        /// </summary>
        private int Limit(int repeatCount) => repeatCount < 0 ? Count : Math.Min(repeatCount, Count);

        private int Sum(int repeatCount, Func<Repeat, int> value)
        {
            // An empty or zero-limit roll gives 0.
            int sum = 0;
            int count = Limit(repeatCount);
            for (int i = 0; i < count; i++)
                sum += value(m_Repeats[i]);
            return sum;
        }

        private IInterval[] GetIntervals(int repeatCount, Func<Repeat, bool> inInterval)
        {
            var intervals = new List<IInterval>();
            // The run still open, or null when the last repeat did not match.
            Interval current = null;
            int count = Limit(repeatCount);
            for (int i = 0; i < count; i++)
            {
                if (!inInterval(m_Repeats[i]))
                {
                    // A repeat that does not match closes the run, so the next match opens a new
                    // one.
                    current = null;
                    continue;
                }

                if (current == null)
                {
                    current = new Interval { Start = i, Stop = i };
                    // The interval is added to the list when it opens, and later repeats extend
                    // the same object through Stop. For example, matches F T T F T give [1,2] and
                    // [4,4].
                    intervals.Add(current);
                }
                else
                {
                    current.Stop = i;
                }
            }
            return intervals.ToArray();
        }
    }
}
