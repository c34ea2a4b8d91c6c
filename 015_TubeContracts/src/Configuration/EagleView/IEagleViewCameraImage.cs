namespace TubeContracts.Configuration.EagleView
{
    /// <summary>
    /// The image of the traversing (EagleView) camera (SettingsType.EagleViewCameraImage): its size
    /// in pixels and its brightness, the master gain in percent (0 to 100).
    /// </summary>
    public interface IEagleViewCameraImage
    {
        int ImageWidth { get; }
        int ImageHeight { get; }
        int MasterGainFactor { get; set; }

        /// <summary>
        /// Millimetres of web a pixel covers, and so the width and height the image covers.
        /// </summary>
        double Resolution_mm { get; set; }
        double FieldOfViewWidth_mm { get; }
        double FieldOfViewHeight_mm { get; }

        /// <summary>
        /// Colour saturation per channel (U and V), in percent.
        /// </summary>
        int ColorSaturationU { get; set; }
        int ColorSaturationV { get; set; }

        /// <summary>
        /// The edge enhancement and the Bayer filter by name; empty for the default.
        /// </summary>
        string EdgeEnhancement { get; set; }
        string BayerFilter { get; set; }

        IImageStabilization Stabilization { get; }
    }
}
