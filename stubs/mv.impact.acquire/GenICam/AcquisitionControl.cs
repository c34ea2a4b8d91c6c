// Stand-in for Matrix Vision's mvIMPACT Acquire .NET API: the GenICam AcquisitionControl category.
namespace mv.impact.acquire.GenICam
{
    /// <summary>
    /// Exposure, frame rate and trigger. The maximum frame rate follows the AOI and the exposure.
    /// </summary>
    public class AcquisitionControl
    {
        public AcquisitionControl(Device device)
        {
            exposureTime = new PropertyF(device.Feature("AcquisitionControl/ExposureTime"));
            acquisitionFrameRate = new PropertyF(device.Feature("AcquisitionControl/AcquisitionFrameRate"));
            triggerMode = new PropertyI64(device.Feature("AcquisitionControl/TriggerMode"));
        }

        /// <summary>Exposure in microseconds.</summary>
        public PropertyF exposureTime { get; }
        public PropertyF acquisitionFrameRate { get; }
        /// <summary>TriggerMode.itmOff or itmOn.</summary>
        public PropertyI64 triggerMode { get; }
    }
}
