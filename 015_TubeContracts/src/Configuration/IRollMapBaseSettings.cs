/*
 * Roll map base settings that report changes through INotifyPropertyChanged: direction string,
 * auto full scale limits, repeat width and flush interval.
 */
using System.ComponentModel;

namespace TubeContracts.Configuration
{
    public interface IRollMapBaseSettings : INotifyPropertyChanged
    {
        string RollmapDirection { get; set; }
        bool AutoFullScaleEnabledOnStartUp { get; set; }
        int AutoFullScaleMaximumNumberOfDefects { get; set; }
        double UserPreferredRepeatWidthInScreenPixel { get; set; }
        int FlushIntervalSeconds { get; set; }
        bool ShowCameraErrors { get; set; }
    }
}
