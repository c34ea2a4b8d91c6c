namespace Brilato.Core
{
    /// <summary>
    /// Settings of the stripe cameras.
    /// </summary>
    public class nqSystemSettingStripeCamera
    {
        /// <summary>
        /// How long the master camera waits for a stripe before the machine counts as stopped.
        /// </summary>
        public int WaitForNextImageMasterCameraTimeout_ms { get; set; } = 1000;

        /// <summary>
        /// How long a lost camera is tried to be reached again.
        /// </summary>
        public int ReconnectTimeout_ms { get; set; } = TubeHardware.nqHardwareConst.ReconnectTimeout_ms;

        /// <summary>
        /// Pixels the AOI of the stripe cameras is moved across (H) and along (V) the sensor.
        /// </summary>
        public int CameraHShift { get; set; }
        public int CameraVShift { get; set; }

        /// <summary>
        /// Lines the camera AOI reaches below the stripe that are not shown.
        /// </summary>
        public int HiddenCameraAoiExtensionBottom { get; set; }
    }
}
