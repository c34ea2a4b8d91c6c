namespace TubeContracts.Configuration
{
    /// <summary>
    /// One way of viewing the web: how the stripe cameras' images are mirrored and turned, which
    /// way the encoder counts, and how the traversing camera's images are mirrored and oriented.
    /// </summary>
    public interface IWebViewingSetting
    {
        bool MirrorLeftRight { get; set; }
        bool MirrorUpDown { get; set; }
        bool RotateLiveImage { get; set; }
        bool InvertEncoderDirection { get; set; }
        bool TraversingCameraMirrorLeftRight { get; set; }
        bool TraversingCameraMirrorUpDown { get; set; }
        bool TraversingCameraOppositeXOrientations { get; set; }
        bool TraversingCameraOppositeYOrientations { get; set; }
    }
}
