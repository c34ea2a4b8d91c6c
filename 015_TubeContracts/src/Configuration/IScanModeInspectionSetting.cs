using System.ComponentModel;

namespace TubeContracts.Configuration
{
    /// <summary>
    /// The scan mode in use (SettingsType.ScanModeInspection) as the windows see it: the height
    /// of a stripe, the used width of all stripe cameras together, and whether the cameras take
    /// images in it. Changes are announced through PropertyChanged.
    /// </summary>
    public interface IScanModeInspectionSetting : INotifyPropertyChanged
    {
        /// <summary>
        /// Camera lines of one stripe.
        /// </summary>
        int CameraStripeHeight_lines { get; }

        /// <summary>
        /// Columns in use of the stripe image, all stripe cameras together.
        /// </summary>
        int StripeWidthTotalNumberOfUsedPixels { get; }

        /// <summary>
        /// True while the stripe cameras take images in this scan mode.
        /// </summary>
        bool Acquire { get; }
    }
}
