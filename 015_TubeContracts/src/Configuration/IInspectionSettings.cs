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
        bool EdgeTolerantMode { get; set; }

        /// <summary>
        /// True: the camera logic writes its intermediate images to the debug folder.
        /// </summary>
        bool GenerateDebugImages { get; }

        /// <summary>
        /// True: the inspection writes images of its features for debugging.
        /// </summary>
        bool GenerateDebugInspectionFeatureImages { get; set; }

        /// <summary>
        /// True: the erosion of the inspection takes the 24 neighbours, else the 8.
        /// </summary>
        bool Use24V8Erosion { get; set; }

        /// <summary>
        /// Threads of the blob filter, and feeds of the inspection algorithms run side by side.
        /// </summary>
        int NumberOfBlobFilterThreads { get; set; }
        int NumberOfParallelFeedsInAlgorithms { get; set; }
    }
}
