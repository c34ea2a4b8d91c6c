using System.ComponentModel;

namespace TubeContracts.Configuration
{
    /// <summary>
    /// Raises change notifications for inspection settings.
    /// </summary>
    public interface IInspectionSettings : INotifyPropertyChanged
    {
        int StripedBitmapRingBufferLines { get; }

        /// <summary>
        /// The inspection method: fine (high resolution, with zones) or coarse (low resolution);
        /// one of the two is in use.
        /// </summary>
        bool UseFineInspection { get; set; }
        bool UseCoarseInspection { get; set; }

        /// <summary>
        /// True: edges are inspected with a tolerance, and no features are shown on the live image.
        /// </summary>
        bool EdgeTolerantMode { get; }

        /// <summary>
        /// True: the camera logic writes its intermediate images to the debug folder.
        /// </summary>
        bool GenerateDebugImages { get; }
    }
}
