namespace Brilato.Core
{
    /// <summary>
    /// How the stripe cameras expose: with the strobe of the lights (default), or with an exposure
    /// time of their own (expert).
    /// </summary>
    public sealed class nqStrobeMode
    {
        private nqStrobeMode(uint shutterMode)
        {
            ShutterMode = shutterMode;
        }

        /// <summary>
        /// Shutter mode the cameras are set to; its index in the camera's shutter mode list.
        /// </summary>
        public uint ShutterMode { get; }

        public static readonly nqStrobeMode Default = new nqStrobeMode(0);
        public static readonly nqStrobeMode Expert = new nqStrobeMode(1);
    }
}
