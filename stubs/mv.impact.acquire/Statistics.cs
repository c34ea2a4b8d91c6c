// Stand-in for Matrix Vision's mvIMPACT Acquire .NET API: acquisition statistics of a device.
namespace mv.impact.acquire
{
    /// <summary>
    /// Frame rate, bandwidth and timing figures of the running acquisition.
    /// </summary>
    public class Statistics
    {
        private readonly Device device;

        public Statistics(Device device)
        {
            this.device = device;
            framesPerSecond = new PropertyF(device.Feature("Statistics/FramesPerSecond"));
            bandwidthConsumed = new PropertyI(device.Feature("Statistics/BandwidthConsumed"));
            captureTime_s = new PropertyF(device.Feature("Statistics/CaptureTime_s"));
            imageProcTime_s = new PropertyF(device.Feature("Statistics/ImageProcTime_s"));
        }

        /// <summary>Frames per second over the last second.</summary>
        public PropertyF framesPerSecond { get; }
        /// <summary>Image data delivered into the requests, in KB/s.</summary>
        public PropertyI bandwidthConsumed { get; }
        /// <summary>Mean time from the start of exposure to the end of readout.</summary>
        public PropertyF captureTime_s { get; }
        /// <summary>Mean time the driver spent writing an image into a request.</summary>
        public PropertyF imageProcTime_s { get; }

        /// <summary>Starts every figure anew.</summary>
        public int reset()
        {
            device.Simulated.Acquisition.ResetStatistics();
            return (int)TDMR_ERROR.DMR_NO_ERROR;
        }
    }
}
