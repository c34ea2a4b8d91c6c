namespace TubeContracts.Configuration
{
    /// <summary>
    /// How the images of the web are taken (SettingsType.ImageAcquisition).
    /// </summary>
    public interface IImageAcquisitionSettings
    {
        /// <summary>
        /// Longest distance on the web between two images of the traversing camera, in
        /// millimetres: the longest repeat (print cylinder) it can follow.
        /// </summary>
        double TraversingCamera_MaxDistanceBetweenImages_mm { get; }

        /// <summary>
        /// Camera lines of one repeat after the encoder correction.
        /// </summary>
        int CameraRepeatHeightCorrected_lines { get; }

        /// <summary>
        /// The traversing camera: millimetres between its images, labels around the cylinder,
        /// and whether it takes its images at the sensor's full resolution.
        /// </summary>
        double TraversingCamera_DistanceBetweenImages_mm { get; set; }
        int TraversingCamera_NumberOfLabelsOnCylinder { get; set; }
        bool TraversingCamera_IsHardwareFullResolutionMode { get; set; }
    }
}
