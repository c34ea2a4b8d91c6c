/*
 * Extended roll map settings that add display switches, update limits and defect size
 * classification to the base settings.
 */
using System.ComponentModel;

namespace TubeContracts.Configuration
{
    /// <summary>
    /// INotifyPropertyChanged is also inherited through IRollMapBaseSettings, so the interface
    /// still has one PropertyChanged event.
    /// </summary>
    public interface IRollMapExtendedSettings : IRollMapBaseSettings, INotifyPropertyChanged
    {
        bool HideWebDisplacementIndicator { get; set; }
        string LaneArrangement { get; set; }
        int MinimumRegistrationQualityForLivePixelsShow { get; set; }
        int MinimumUpdateIntervalInMilliseconds { get; set; }
        int MinimumVisualDefectSize { get; set; }
        bool ShowBookmarksOnLiveViewScreen { get; set; }
        bool ShowBookmarksOnRollMapScrollbar { get; set; }
        bool IconizeOnInspectionOff { get; set; }
        int LargeSizeFactor { get; set; }
        int MediumSizeFactor { get; set; }
        bool UseRelativeDefectSizeClassification { get; set; }
        int MediumSizeAbsoluteMM2 { get; set; }
        int LargeSizeAbsoluteMM2 { get; set; }
        /// <summary>
        /// The PX thresholds are read-only, unlike the settable MM2 ones, so an implementation has
        /// to supply them itself.
        /// </summary>
        int MediumSizeAbsolutePX { get; }
        int LargeSizeAbsolutePX { get; }
        bool Show { get; set; }
    }
}
