using System.ComponentModel;

namespace TubeContracts.Configuration
{
    /// <summary>
    /// The inspection of clear (transparent) labels (SettingsType.ClearLabelInspection): only mask
    /// zones, no averaging, the primary zone with the clear label defect sizes.
    /// </summary>
    public interface IClearLabelInspectionSettings : INotifyPropertyChanged
    {
        bool IsEnabled { get; set; }
    }
}
