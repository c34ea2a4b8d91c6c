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
    }
}
