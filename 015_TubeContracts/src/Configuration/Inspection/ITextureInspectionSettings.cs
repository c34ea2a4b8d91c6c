using System.ComponentModel;

namespace TubeContracts.Configuration.Inspection
{
    /// <summary>
    /// Settings of the texture inspection of secondary zones: whether it runs. Changes are
    /// announced through PropertyChanged.
    /// </summary>
    public interface ITextureInspectionSettings : INotifyPropertyChanged
    {
        bool IsEnabled { get; }
    }
}
