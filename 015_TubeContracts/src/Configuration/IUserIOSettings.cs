using System.ComponentModel;

namespace TubeContracts.Configuration
{
    /// <summary>
    /// The units the operator works in (SettingsType.UserIO); a change of the unit is announced
    /// through PropertyChanged.
    /// </summary>
    public interface IUserIOSettings : IStringFormattingSettings, INotifyPropertyChanged
    {
        /// <summary>
        /// Millimetres and metres; else inches and feet.
        /// </summary>
        new bool Metric { get; set; }

        /// <summary>
        /// Language of the operator interface.
        /// </summary>
        TubeContracts.Enums.Language CurrentLanguage { get; set; }
    }
}
