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
    }
}
