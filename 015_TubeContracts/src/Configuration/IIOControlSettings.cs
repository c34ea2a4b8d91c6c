using System.ComponentModel;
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
        bool InspectionActiveControlEnabled { get; }
        bool InspectionActiveOccupied { get; }
        /// <summary>
        /// Read-only summary of the enabled signals.
        /// </summary>
        SignalTypes EnabledSignals { get; }

        /// <summary>
        /// How a rewound web is handled.
        /// </summary>
        RewindHandling RewindHandling { get; set; }
    }
}
