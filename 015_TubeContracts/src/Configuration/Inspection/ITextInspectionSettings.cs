using System.ComponentModel;

namespace TubeContracts.Configuration.Inspection
{
    /// <summary>
    /// Settings of the text inspection of secondary zones: whether it runs. Changes are announced
    /// through PropertyChanged.
    /// </summary>
    public interface ITextInspectionSettings : INotifyPropertyChanged
    {
        bool IsEnabled { get; set; }
    }
}
