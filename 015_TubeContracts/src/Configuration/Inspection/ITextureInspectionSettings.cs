using System.ComponentModel;
using TubeContracts.Enums.Inspection;

namespace TubeContracts.Configuration.Inspection
{
    /// <summary>
    /// Settings of the texture inspection of secondary zones: whether it runs, how much brighter
    /// than its texture a pixel may be, and what the zone editor shows of it. Changes are
    /// announced through PropertyChanged.
    /// </summary>
    public interface ITextureInspectionSettings : INotifyPropertyChanged
    {
        bool IsEnabled { get; set; }

        /// <summary>
        /// Percent of the zone's local contrast a pixel may lie above (or below) the zone's mean
        /// grey value before it counts as a light (dark) blob.
        /// </summary>
        double BlobsLightTolerancePercentage { get; set; }

        SelectedTextureInspectionOverlayImage SelectedOverlayImage { get; set; }
    }
}
