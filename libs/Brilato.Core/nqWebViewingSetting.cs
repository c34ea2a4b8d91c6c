namespace Brilato.Core
{
    /// <summary>
    /// One way of viewing the web: how the stripe images are mirrored and rotated and which way
    /// the encoder counts.
    /// </summary>
    public class nqWebViewingSetting
    {
        public bool MirrorLeftRight { get; set; }

        public bool MirrorUpDown { get; set; }

        public bool RotateLiveImage { get; set; }

        public bool InvertEncoderDirection { get; set; }
    }
}
