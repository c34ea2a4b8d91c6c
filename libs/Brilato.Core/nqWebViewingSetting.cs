namespace Brilato.Core
{
    /// <summary>
    /// One way of viewing the web: how the stripe images are mirrored and rotated and which way
    /// the encoder counts.
    /// </summary>
    public class nqWebViewingSetting : TubeContracts.Configuration.IWebViewingSetting
    {
        public bool MirrorLeftRight { get; set; }

        public bool MirrorUpDown { get; set; }

        public bool RotateLiveImage { get; set; }

        public bool InvertEncoderDirection { get; set; }

        /// <summary>
        /// Mirroring of the traversing camera's image, and whether its X and Y run against the
        /// stripe cameras'.
        /// </summary>
        public bool TraversingCameraMirrorLeftRight { get; set; }

        public bool TraversingCameraMirrorUpDown { get; set; }

        public bool TraversingCameraOppositeXOrientations { get; set; }

        public bool TraversingCameraOppositeYOrientations { get; set; }
    }
}
