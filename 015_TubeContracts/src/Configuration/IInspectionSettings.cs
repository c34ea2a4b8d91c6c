using System.ComponentModel;

namespace TubeContracts.Configuration
{
    /// <summary>
    /// Raises change notifications for inspection settings.
    /// </summary>
    public interface IInspectionSettings : INotifyPropertyChanged
    {
        int StripedBitmapRingBufferLines { get; }
    }
}
