using System.Collections.Generic;
using System.Linq;
using System.Xml.Serialization;
using JalbeNix.ServiceRegistry.ServiceContracts;
using TubeContracts.Configuration;
using TubeContracts.Enums;
using TubeContracts.Hardware;

namespace Brilato.Core.SystemSettings
{
    /// <summary>
    /// Which output signals the machine drives and which defect size triggers them, kept with the
    /// system.
    /// </summary>
    [StoreIn(StoreIn.System)]
    public class IOControlSettings : ObservableSettings, ISettings, IIOControlSettings
    {
        private bool m_OutputSignalsEnabled = true;
        private bool m_DefectControlEnabled;
        private bool m_RewinderControlEnabled;
        private LaneDefectSize m_InspectionDefectSize = LaneDefectSize.Small;
        private bool m_DistanceMonitoring;
        private bool m_QLinkDefect;
        private bool m_QLinkWaste;
        private bool m_AlarmControlEnabled;
        private DefectSignalOutputMethod m_DefectControlMethod = DefectSignalOutputMethod.Regular;
        private bool m_InspectionActiveControlEnabled;
        private RewindHandling m_RewindHandling = RewindHandling.None;
        private IOPins m_InspectionReadyOutput = IOPins.IOLampOutInspectionIsActive;
        private bool m_IOManuallyActivated;

        public SettingsType[] Type => new[] { SettingsType.IOControl };

        public Settingsgroup Settingsgroup => Settingsgroup.Placement;

        public string Name => "IOControl";

        /// <summary>
        /// Off: no signal is put into the output queues at all.
        /// </summary>
        public bool OutputSignalsEnabled
        {
            get { return m_OutputSignalsEnabled; }
            set { SetValue(ref m_OutputSignalsEnabled, value); }
        }

        public bool DefectControlEnabled
        {
            get { return m_DefectControlEnabled; }
            set { SetValue(ref m_DefectControlEnabled, value); }
        }

        public bool RewinderControlEnabled
        {
            get { return m_RewinderControlEnabled; }
            set { SetValue(ref m_RewinderControlEnabled, value); }
        }

        /// <summary>
        /// Smallest defect size that gives a defect signal.
        /// </summary>
        public LaneDefectSize InspectionDefectSize
        {
            get { return m_InspectionDefectSize; }
            set { SetValue(ref m_InspectionDefectSize, value); }
        }

        /// <summary>
        /// Measurement results out of tolerance give a signal as well.
        /// </summary>
        public bool DistanceMonitoring
        {
            get { return m_DistanceMonitoring; }
            set { SetValue(ref m_DistanceMonitoring, value); }
        }

        public bool QLinkDefect
        {
            get { return m_QLinkDefect; }
            set { SetValue(ref m_QLinkDefect, value); }
        }

        public bool QLinkWaste
        {
            get { return m_QLinkWaste; }
            set { SetValue(ref m_QLinkWaste, value); }
        }

        public bool AlarmControlEnabled
        {
            get { return m_AlarmControlEnabled; }
            set { SetValue(ref m_AlarmControlEnabled, value); }
        }

        public DefectSignalOutputMethod DefectControlMethod
        {
            get { return m_DefectControlMethod; }
            set { SetValue(ref m_DefectControlMethod, value); }
        }

        /// <summary>
        /// The inspection-active output follows the inspection being on or off.
        /// </summary>
        public bool InspectionActiveControlEnabled
        {
            get { return m_InspectionActiveControlEnabled; }
            set { SetValue(ref m_InspectionActiveControlEnabled, value); }
        }

        public RewindHandling RewindHandling
        {
            get { return m_RewindHandling; }
            set { SetValue(ref m_RewindHandling, value); }
        }

        /// <summary>
        /// The defect control methods RewinderControl and EverySecondRollOnStripe drive the pin of
        /// the inspection-active output.
        /// </summary>
        public bool InspectionActiveOccupied =>
            DefectControlEnabled && (DefectControlMethod == DefectSignalOutputMethod.RewinderControl || DefectControlMethod == DefectSignalOutputMethod.EverySecondRollOnStripe);

        /// <summary>
        /// The signal types put into the queues: inspection defects with defect control,
        /// measurement results with distance monitoring, the QLink defect and waste signals with
        /// their options; stops, resets and signals passing the waste filter always.
        /// </summary>
        public SignalTypes EnabledSignals
        {
            get
            {
                SignalTypes signals = SignalTypes.TotalStop | SignalTypes.SystemReset | SignalTypes.NoWasteFilter;
                if (DefectControlEnabled)
                {
                    signals |= SignalTypes.Inspection;
                }
                if (DistanceMonitoring)
                {
                    signals |= SignalTypes.DistanceMonitoring;
                }
                if (QLinkDefect)
                {
                    signals |= SignalTypes.QLinkDefect;
                }
                if (QLinkWaste)
                {
                    signals |= SignalTypes.QLinkWasteStart | SignalTypes.QLinkWasteStop;
                }
                return signals;
            }
        }

        /// <summary>
        /// The defect and the rewinder control; one pair serves every rewind handling.
        /// </summary>
        [XmlIgnore]
        public bool DefectControlForCurrentModeEnabled
        {
            get { return DefectControlEnabled; }
            set { DefectControlEnabled = value; }
        }

        [XmlIgnore]
        public bool RewinderControlForCurrentModeEnabled
        {
            get { return RewinderControlEnabled; }
            set { RewinderControlEnabled = value; }
        }

        public bool DefectFoundOccupied => DefectControlEnabled;

        public IOPins InspectionReadyOutput
        {
            get { return m_InspectionReadyOutput; }
            set { SetValue(ref m_InspectionReadyOutput, value); }
        }

        /// <summary>
        /// LaneOut1 to LaneOut10 but the one the inspection-ready output is on.
        /// </summary>
        public IEnumerable<IOPins> AvailableLaneIOPins =>
            Enumerable.Range(0, 10).Select(i => (IOPins)((uint)IOPins.LaneOut1 << i)).Where(pin => pin != InspectionReadyOutput).ToList();

        [XmlIgnore]
        public bool IOManuallyActivated
        {
            get { return m_IOManuallyActivated; }
            set { SetValue(ref m_IOManuallyActivated, value); }
        }

        /// <summary>
        /// Copies the values of another IOControlSettings; anything else is ignored.
        /// </summary>
        public void Assign(object other)
        {
            if (other is IOControlSettings source)
            {
                OutputSignalsEnabled = source.OutputSignalsEnabled;
                DefectControlEnabled = source.DefectControlEnabled;
                RewinderControlEnabled = source.RewinderControlEnabled;
                InspectionDefectSize = source.InspectionDefectSize;
                DistanceMonitoring = source.DistanceMonitoring;
                QLinkDefect = source.QLinkDefect;
                QLinkWaste = source.QLinkWaste;
                AlarmControlEnabled = source.AlarmControlEnabled;
                DefectControlMethod = source.DefectControlMethod;
                InspectionActiveControlEnabled = source.InspectionActiveControlEnabled;
                RewindHandling = source.RewindHandling;
                InspectionReadyOutput = source.InspectionReadyOutput;
            }
        }
    }
}
