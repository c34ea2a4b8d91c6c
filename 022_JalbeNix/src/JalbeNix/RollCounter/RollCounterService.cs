using JalbeNix.ServiceRegistry;
using JalbeNix.ServiceRegistry.ServiceContracts;
using JalbeNix.ServiceRegistry.Services;
using JalbeNix.Utils;
using RollCounter.Interfaces;
using System;
using System.ComponentModel;
using System.Linq;
using System.Runtime.CompilerServices;
using TubeContracts.Configuration;
using TubeContracts.Enums;
using TubeContracts.Inspection;
using TubeContracts.Inspection.RollCounter;

namespace JalbeNix.RollCounter
{
    /// <summary>
    /// Keeps cached running totals beside two repeat stores: the store behind m_RepeatsProxy holds
    /// the current roll, the other one holds the previous roll until the next Swap.
    /// </summary>
    public class RollCounterService : IRollCounterWriteService, IRollCounterReadService, IInitializableService
    {
        #region Datamembers
        /// <summary>
        /// Per-lane totals are sized to MaxNumberOfLanes in Initialize, so NumberOfLanes can change
        /// later without reallocating; only the first m_NumberOfLanes entries are updated.
        /// </summary>
        private int[] m_ImageCountPerLaneArr;
        private int[] m_DefectiveImageCountPerLaneArr;
        private int[] m_NotInspectedImageCountPerLaneArr;

        private IRepeats m_RepeatsProxy;
        /// <summary>
        /// m_Repeats and m_RepeatsShadow take turns as the current roll; m_ShadowInUse is true
        /// while m_RepeatsShadow is the current one.
        /// </summary>
        private Repeats m_Repeats;
        private Repeats m_RepeatsShadow;
        private bool m_ShadowInUse = false;
        private bool m_NotInspectedAsDefect;

        private IRollSettings m_RollSettings;
        private IRollCounterSettings m_RollCounterSettings;
        /// <summary>
        /// Static, so roll numbers keep rising across every instance of this service in the
        /// process.
        /// </summary>
        static int s_RollCount = 1;
        int m_NumberOfLanes = 1;
        int m_ImagesPerLane = 1;
        /// <summary>
        /// m_Filter and m_NotInspectedAsDefect are the rules the cached totals were counted with;
        /// the Get methods below use the cache only when the caller asks for the same rules.
        /// </summary>
        LaneDefectSize m_Filter = LaneDefectSize.EdgeDefect;

        /// <summary>
        /// Guards the cached totals and the current store while repeats are added, recalculated,
        /// cleared or swapped.
        /// </summary>
        readonly object m_CalcLock = new object();
        #endregion

        #region Construction
        public RollCounterService()
        {
            // Registers before Initialize runs, so other services can find this one before its
            // settings are read.
            RegistryServices.Register(this);
        }

        public ServiceType ServiceType => ServiceType.RollCounterService;
        public bool Initialized { get; private set; } = false;
        #endregion

        #region Properties
        // Counters:
        public int RepeatCount => m_RepeatsProxy.Count;
        public int RepeatIndex
        {
            get
            {
                // With no repeats yet, the index is 0, the same as with exactly one repeat.
                if (m_RepeatsProxy.Count > 0)
                    return m_RepeatsProxy.Count - 1;

                return 0;
            }
        }
        public int MeasurementDefectCount => m_RepeatsProxy.MeasurementDefectCount;

        public int ImageCount { get; private set; }
        public int DefectiveImageCount { get; private set; }
        public int NotInspectedImageCount { get; private set; }
        public int NotInspectedRepeats { get; private set; }
        public int DefectiveRepeatCount { get; private set; }
        public bool LastRepeatInspected => m_RepeatsProxy.LastRepeatInspected;
        // Settings:
        public int RollNumber
        {
            get => m_RepeatsProxy.RollNumber;
            set => m_RepeatsProxy.RollNumber = value;
        }
        #endregion

        #region Public methods
        /// <summary>
        /// Returns early and leaves Initialized false if any settings object is missing; the arrays
        /// and stores stay null then, so the counters must not be used.
        /// </summary>
        public void Initialize()
        {
            var registry = this.GetRegistry();
            if (!(registry[ServiceType.SettingsService] is ISettingsService settingsService))
                return;

            if (!(settingsService[SettingsType.RollSettings] is IRollSettings rollSettings))
                return;

            if (!(settingsService[SettingsType.RepeatCounterSettings] is IRollCounterSettings rollCounterSettings))
                return;

            this.m_RollSettings = rollSettings;
            m_RollCounterSettings = rollCounterSettings;

            int maxNumberOfLanes = m_RollSettings.MaxNumberOfLanes;
            m_ImageCountPerLaneArr = new int[maxNumberOfLanes];
            m_DefectiveImageCountPerLaneArr = new int[maxNumberOfLanes];
            m_NotInspectedImageCountPerLaneArr = new int[maxNumberOfLanes];

            this.m_Repeats = new Repeats(m_RollSettings.MaxRepeatsPerRoll);
            this.m_RepeatsShadow = new Repeats(m_RollSettings.MaxRepeatsPerRoll);
            // The first roll always starts in m_Repeats, so m_ShadowInUse starts false.
            this.m_RepeatsProxy = m_Repeats;

            ((INotifyPropertyChanged)m_RollSettings).PropertyChanged += ((Invoker<object, System.ComponentModel.PropertyChangedEventArgs>)new Action<object, System.ComponentModel.PropertyChangedEventArgs>(OnRollSettingsChanged)).As<PropertyChangedEventHandler>();
            ((m_RollCounterSettings as INotifyPropertyChanged)).PropertyChanged += ((Invoker<object, System.ComponentModel.PropertyChangedEventArgs>)new Action<object, System.ComponentModel.PropertyChangedEventArgs>(OnRollCounterSettingsChanged)).As<PropertyChangedEventHandler>();
            ResetSettings();

            this.Initialized = true;
        }

        /// <summary>
        /// Only settings that change what counts as defective or not inspected need a recount of
        /// the stored repeats.
        /// </summary>
        private void OnRollCounterSettingsChanged(object sender, System.ComponentModel.PropertyChangedEventArgs e)
        {
            switch (e.PropertyName)
            {
                case nameof(TubeContracts.Configuration.IRollCounterSettings.CountNotInspectedAsDefect):
                case nameof(TubeContracts.Configuration.IRollCounterSettings.TubeScanCounterFilter):
                case nameof(TubeContracts.Configuration.IRollCounterSettings.CountMeasurmentAsDefect):
                    RecalculateCounter();
                    break;
            }
        }
        /// <summary>
        /// Lane and image layout changes only update the settings for new repeats; totals already
        /// counted are left as they are.
        /// </summary>
        private void OnRollSettingsChanged(object sender, System.ComponentModel.PropertyChangedEventArgs e)
        {
            switch (e.PropertyName)
            {
                case nameof(TubeContracts.Configuration.IRollSettings.NumberOfLanes):
                case nameof(TubeContracts.Configuration.IRollSettings.ImagesPerLane):
                    ResetSettings();
                    break;
            }
        }

        /// <summary>
        /// currentRoll false returns the store not in use, which is the previous roll after a Swap.
        /// </summary>
        public IRollCounterRead GetCounter(bool currentRoll)
        {
            var counter = currentRoll ? (IRollCounterRead)m_RepeatsProxy : m_ShadowInUse ? m_Repeats : m_RepeatsShadow;
            return counter;
        }

        public int GetRollNumber(bool currentRoll = true)
        {
            var counter = currentRoll ? (IRollCounterRead)m_RepeatsProxy : m_ShadowInUse ? m_Repeats : m_RepeatsShadow;
            return counter.RollNumber;
        }
        public int GetRepeatCount()
        {
            return m_RepeatsProxy.GetRepeatCount();
        }
        public int GetLabelCount(int repeatCount)
        {
            return m_RepeatsProxy.GetLabelCount(repeatCount);
        }
        public int GetImageCount(int repeatCount)
        {
            return m_RepeatsProxy.GetImageCount(repeatCount);
        }
        /// <summary>
        /// A negative repeatCount returns the cached lane-0 total. The cache adds the same image
        /// count to every lane, so lane 0 stands for all lanes.
        /// </summary>
        public int GetImageCountOfLane(int repeatCount)
        {
            if (repeatCount < 0)
                return m_ImageCountPerLaneArr[0];

            return m_RepeatsProxy.GetImageCountOfLane(repeatCount);
        }
        public int GetLabelCountOfLane(int lane, int repeatCount)
        {
            return m_RepeatsProxy.GetLabelCountOfLane(lane, repeatCount);
        }
        public int GetDefectiveLabelCount(bool notInspectedAsDefect, LaneDefectSize filter, int repeatCount)
        {
            return m_RepeatsProxy.GetDefectiveLabelCount(notInspectedAsDefect, filter, repeatCount);
        }


        public int GetDefectiveImageCountOfLane(int lane, bool inspectionOffAsDefect, LaneDefectSize filter, int repeatCount)
        {
            // The cache only fits the rules it was counted with; any other filter or not-inspected
            // rule is counted again from the stored repeats.
            if (m_NotInspectedAsDefect == inspectionOffAsDefect && filter == m_Filter)
                return m_DefectiveImageCountPerLaneArr[lane];

            return m_RepeatsProxy.GetDefectiveImageCountOfLane(lane, inspectionOffAsDefect, filter, repeatCount);
        }
        public int GetGoodImageCountOfLane(int lane, bool inspectionOffAsDefect, LaneDefectSize filter, int repeatCount)
        {
            if (m_NotInspectedAsDefect == inspectionOffAsDefect && filter == m_Filter)
                return m_ImageCountPerLaneArr[lane] - m_DefectiveImageCountPerLaneArr[lane];

            // The total image count comes from the cache whatever repeatCount is; only the defect
            // part follows the given rules.
            return m_ImageCountPerLaneArr[lane] - m_RepeatsProxy.GetDefectiveImageCountOfLane(lane, inspectionOffAsDefect, filter, repeatCount);
        }
        public int GetDefectiveImageCountOfSize(LaneDefectSize size, int repeatCount) => m_RepeatsProxy.GetDefectiveImageCountOfSize(size, repeatCount);
        public int GetDefectiveImageCountOfLaneOfSize(int lane, LaneDefectSize size, int repeatCount) => m_RepeatsProxy.GetDefectiveImageCountOfLaneOfSize(lane, size, repeatCount);
        public int GetGoodImageCount(bool inspectionOffAsDefect, LaneDefectSize filter, int repeatCount)
        {
            if (m_NotInspectedAsDefect == inspectionOffAsDefect && filter == m_Filter)
                return ImageCount - DefectiveImageCount;

            return ImageCount - m_RepeatsProxy.GetDefectiveImageCount(inspectionOffAsDefect, filter, repeatCount);
        }
        public int GetGoodRepeatCount(bool inspectionOffAsDefect, LaneDefectSize filter, int repeatCount)
        {
            if (m_NotInspectedAsDefect == inspectionOffAsDefect && filter == m_Filter)
                return RepeatCount - DefectiveRepeatCount;

            return RepeatCount - m_RepeatsProxy.GetDefectiveRepeatCount(inspectionOffAsDefect, filter, repeatCount);
        }
        public int GetDefectiveRepeatCount(bool inspectionOffAsDefect, LaneDefectSize filter, int repeatCount)
        {
            if (m_NotInspectedAsDefect == inspectionOffAsDefect && filter == m_Filter)
                return DefectiveRepeatCount;

            return m_RepeatsProxy.GetDefectiveRepeatCount(inspectionOffAsDefect, filter, repeatCount);
        }
        public int GetDefectiveImageCount(bool inspectionOffAsDefect, LaneDefectSize filter, int repeatCount)
        {
            if (m_NotInspectedAsDefect == inspectionOffAsDefect && filter == m_Filter)
                return DefectiveImageCount;

            return m_RepeatsProxy.GetDefectiveImageCount(inspectionOffAsDefect, filter, repeatCount);
        }
        public int GetNotInspectedRepeatCount(int repeatCount)
        {
            return m_RepeatsProxy.GetNotInspectedRepeatCount(repeatCount);
        }
        public int GetNotInspectedLabelCount(int repeatCount)
        {
            return m_RepeatsProxy.GetNotInspectedLabelCount(repeatCount);
        }
        public int GetNotInspectedImageCount(int repeatCount)
        {
            return m_RepeatsProxy.GetNotInspectedImageCount(repeatCount);
        }
        public int GetNotInspectedImageCountOfLane(int lane, int repeatCount)
        {
            return m_RepeatsProxy.GetNotInspectedImageCountOfLane(lane, repeatCount);
        }
        
        /// <summary>
        /// Adds a repeat with all the labels of the repeat.
        /// </summary>
        /// <param name="inspectionResults"> Bit Order of inspectionResults: Lane0: ImageN, ..., Image0 Lane1: ImageN, ..., Image0 ... LaneN: ImageN, ..., Image0 </param>
        [MethodImpl(MethodImplOptions.AggressiveInlining)]
        public bool AddInspectedRepeat(
            int[,] inspectionResults,
            bool[] laneStates,
            ref uint laneDefectMask,
            bool[] imageLineDefectDetected,
            LaneDefectSize[] defectSizes
            )
        {
            bool defect = false;
            lock (m_CalcLock)
            {
                // Returns null when the store accepts no more repeats; then nothing is counted and
                // the repeat is reported as not defective.
                var repeat = m_RepeatsProxy.AddInspectedRepeat(defectSizes, m_ImagesPerLane, m_NumberOfLanes, ref laneDefectMask, inspectionResults, laneStates, imageLineDefectDetected);
                if (repeat == null)
                    return false;

                // Measurement defects are left out here; AddMeasurementResults adds them to
                // DefectiveRepeatCount later.
                defect = repeat.IsDefective(m_Filter, m_NotInspectedAsDefect, false);
                // Totals stop growing once the roll holds more than MaxRepeatsPerRoll repeats. The
                // store can still accept a repeat, and its defect result is still returned.
                if (m_RepeatsProxy.Count <= m_RollSettings.MaxRepeatsPerRoll)
                {
                    ImageCount += repeat.ImageCount;
                    DefectiveRepeatCount += defect ? 1 : 0;
                    NotInspectedRepeats += repeat.Inspected ? 0 : 1;

                    DefectiveImageCount += repeat.GetDefectiveImageCount(m_Filter, m_NotInspectedAsDefect);
                    NotInspectedImageCount += repeat.GetNotInspectedImageCount();

                    // Each lane gets the total not-inspected image count of the whole repeat, not
                    // a count for that lane alone.
                    for (int lane = 0; lane < m_NumberOfLanes; lane++)
                    {
                        m_ImageCountPerLaneArr[lane] += repeat.ImageCountPerLane;
                        m_DefectiveImageCountPerLaneArr[lane] += repeat.GetDefectiveImageCountPerLane(lane, m_NotInspectedAsDefect, m_Filter);
                        m_NotInspectedImageCountPerLaneArr[lane] += repeat.GetNotInspectedImageCount();
                    }
                }
            }

            return defect;
        }
        [MethodImpl(MethodImplOptions.AggressiveInlining)]
        public void AddNotInspectedRepeat(bool[] laneStates)
        {
            lock (m_CalcLock)
            {
                // One bit per lane; bit n set means lane n was off. For example, lane states true,
                // false, true give the mask 0b010.
                uint laneNotInspectedMask = 0;
                for (int lane = 0; lane < m_NumberOfLanes; lane++)
                {
                    if (!laneStates[lane])
                        laneNotInspectedMask |= (uint)(1 << lane);
                }
                var repeat = m_RepeatsProxy.AddNotInspectedRepeat(m_ImagesPerLane, m_NumberOfLanes, laneNotInspectedMask);
                if (repeat == null)
                    return;

                var imageCount = repeat.ImageCount;
                ImageCount += imageCount;
                // A repeat that was not inspected counts as defective only when the rule says so,
                // with all of its images.
                DefectiveRepeatCount += m_NotInspectedAsDefect ? 1 : 0;
                NotInspectedRepeats++;

                DefectiveImageCount += m_NotInspectedAsDefect ? imageCount : 0;
                NotInspectedImageCount += imageCount;

                for (int lane = 0; lane < m_NumberOfLanes; lane++)
                {
                    m_ImageCountPerLaneArr[lane] += m_ImagesPerLane;
                    m_DefectiveImageCountPerLaneArr[lane] += m_NotInspectedAsDefect ? m_ImagesPerLane : 0;
                    m_NotInspectedImageCountPerLaneArr[lane] += m_ImagesPerLane;
                }
            }
        }
        [MethodImpl(MethodImplOptions.AggressiveInlining)]
        private void RecalculateCounter()
        {
            // Settings are read again first, so the recount uses the rules that are in force now.
            lock (m_CalcLock)
            {
                ResetSettings();

                // -1 asks the store for totals over the whole roll.
                ImageCount = m_RepeatsProxy.GetImageCount(-1);
                DefectiveRepeatCount = m_RepeatsProxy.GetDefectiveRepeatCount(m_NotInspectedAsDefect, m_Filter, -1);
                NotInspectedRepeats = m_RepeatsProxy.GetNotInspectedRepeatCount(-1);

                DefectiveImageCount = m_RepeatsProxy.GetDefectiveImageCount(m_NotInspectedAsDefect, m_Filter, -1);
                NotInspectedImageCount = m_RepeatsProxy.GetNotInspectedImageCount(-1);
                int imageCountOfLane = m_RepeatsProxy.GetImageCountOfLane(-1);
                for (int lane = 0; lane < this.m_NumberOfLanes; lane++)
                {
                    m_ImageCountPerLaneArr[lane] = imageCountOfLane;

                    m_DefectiveImageCountPerLaneArr[lane] = m_RepeatsProxy.GetDefectiveImageCountOfLane(lane, m_NotInspectedAsDefect, m_Filter, -1);
                    m_NotInspectedImageCountPerLaneArr[lane] = m_RepeatsProxy.GetNotInspectedImageCount(-1);
                }
            }
        }
        [MethodImpl(MethodImplOptions.AggressiveInlining)]
        private void ResetSettings()
        {
            lock (m_CalcLock)
            {
                this.m_Filter = m_RollCounterSettings.TubeScanCounterFilter;
                this.m_NotInspectedAsDefect = m_RollCounterSettings.CountNotInspectedAsDefect;
                this.m_NumberOfLanes = m_RollSettings.NumberOfLanes;
                this.m_ImagesPerLane = m_RollSettings.ImagesPerLane;
            }
        }

        [MethodImpl(MethodImplOptions.AggressiveInlining)]
        public void Clear()
        {
            lock (m_CalcLock)
            {
                ImageCount = 0;
                DefectiveRepeatCount = 0;
                NotInspectedRepeats = 0;
                DefectiveImageCount = 0;
                NotInspectedImageCount = 0;

                Array.Clear(m_ImageCountPerLaneArr, 0, m_ImageCountPerLaneArr.Length);
                Array.Clear(m_DefectiveImageCountPerLaneArr, 0, m_DefectiveImageCountPerLaneArr.Length);
                Array.Clear(m_NotInspectedImageCountPerLaneArr, 0, m_NotInspectedImageCountPerLaneArr.Length);
                m_RepeatsProxy.Clear();
            }
        }

        /// <summary>
        /// The store that held the previous roll becomes the current roll and is cleared. The store
        /// just left keeps its data and is read with currentRoll false.
        /// </summary>
        public void Swap()
        {
            lock (m_CalcLock)
            {
                m_RepeatsProxy = m_ShadowInUse ? m_Repeats : m_RepeatsShadow;
                m_ShadowInUse = !m_ShadowInUse;
                // Clear runs after the proxy switch, so it empties the new current roll and not
                // the one just finished. The lock can be taken again because it is the same
                // thread.
                Clear();
                // Each new roll gets the next number from the shared counter.
                s_RollCount++;
                m_RepeatsProxy.RollNumber = s_RollCount;
            }
        }

        #endregion

        #region Delegated method

        public IInterval[] GetNotInspectedLaneIntervals(int lane, int repeatCount)
        {
            return m_RepeatsProxy.GetNotInspectedLaneIntervals(lane, repeatCount);
        }
        public IInterval[] GetNotInspectedIntervals(int repeatCount)
        {
            return m_RepeatsProxy.GetNotInspectedIntervals(repeatCount);
        }
        public (int imageID, int lane, LaneDefectSize size)[] GetDefects(LaneDefectSize? filter, int repeatCount)
        {
            return m_RepeatsProxy.GetDefects(filter, repeatCount);
        }
        public void AddMeasurementResults(IMeasurementResult[] results, int repeatID)
        {
            lock (m_CalcLock)
            {
                // Adds one defective repeat when the setting is on and the measurement turns a
                // repeat defective that was not counted as defective yet.
                bool wasDefective = ((Repeats)m_RepeatsProxy).IsDefective(repeatID, m_Filter, m_NotInspectedAsDefect);
                m_RepeatsProxy.AddMeasurementResults(results, repeatID);
                if (m_RollCounterSettings.CountMeasurmentAsDefect && !wasDefective && ((Repeats)m_RepeatsProxy).IsDefective(repeatID, m_Filter, m_NotInspectedAsDefect))
                    DefectiveRepeatCount++;
            }
        }
        public (double measuredDistance, int reticleId)[] GetMeasurementDefects(int repeat)
        {
            return m_RepeatsProxy.GetMeasurementDefects(repeat);
        }
        #endregion
    }
}
