using System.Collections.Generic;
using System.ComponentModel;
using TubeContracts.Hardware;
using TubeContracts.Enums;

namespace TubeContracts.Configuration
{
    /// <summary>
    /// Selects which output signals are driven and which defect size triggers them; a change
    /// of a value is announced through PropertyChanged.
    /// </summary>
    public interface IIOControlSettings : INotifyPropertyChanged
    {
        bool OutputSignalsEnabled { get; set; }
        bool DefectControlEnabled { get; set; }
        bool RewinderControlEnabled { get; set; }
        LaneDefectSize InspectionDefectSize { get; set; }
        bool DistanceMonitoring { get; set; }
        bool QLinkDefect { get; set; }
        bool QLinkWaste { get; set; }
        bool AlarmControlEnabled { get; set; }
        DefectSignalOutputMethod DefectControlMethod { get; set; }
        bool InspectionActiveControlEnabled { get; set; }
        bool InspectionActiveOccupied { get; }
        /// <summary>
        /// Read-only summary of the enabled signals.
        /// </summary>
        SignalTypes EnabledSignals { get; }

        /// <summary>
        /// How a rewound web is handled.
        /// </summary>
        RewindHandling RewindHandling { get; set; }

        /// <summary>
        /// The defect and the rewinder control of the rewind handling in use.
        /// </summary>
        bool DefectControlForCurrentModeEnabled { get; set; }
        bool RewinderControlForCurrentModeEnabled { get; set; }

        /// <summary>
        /// True while the defect output's pin is driven by the defect control.
        /// </summary>
        bool DefectFoundOccupied { get; }

        /// <summary>
        /// The pin that tells the machine the inspection is ready.
        /// </summary>
        IOPins InspectionReadyOutput { get; set; }

        /// <summary>
        /// The lane outputs free for lane signals.
        /// </summary>
        IEnumerable<IOPins> AvailableLaneIOPins { get; }

        /// <summary>
        /// True while outputs are set by hand; not stored.
        /// </summary>
        bool IOManuallyActivated { get; set; }
    }
}
