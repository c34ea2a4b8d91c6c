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
    }
}
