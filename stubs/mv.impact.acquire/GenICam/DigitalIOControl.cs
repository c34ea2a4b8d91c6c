// Stand-in for Matrix Vision's mvIMPACT Acquire .NET API: the GenICam DigitalIOControl category.
namespace mv.impact.acquire.GenICam
{
    /// <summary>
    /// The digital lines of the device. lineMode, lineSource, lineInverter and lineStatus act on
    /// the line lineSelector points at; userOutputValue on the output userOutputSelector points at.
    /// </summary>
    public class DigitalIOControl
    {
        public DigitalIOControl(Device device)
        {
            lineSelector = new PropertyI64(device.Feature("DigitalIOControl/LineSelector"));
            lineMode = new PropertyI64(device.Feature("DigitalIOControl/LineMode"));
            lineStatus = new PropertyIBoolean(device.Feature("DigitalIOControl/LineStatus"));
            lineSource = new PropertyI64(device.Feature("DigitalIOControl/LineSource"));
            lineInverter = new PropertyIBoolean(device.Feature("DigitalIOControl/LineInverter"));
            userOutputSelector = new PropertyI64(device.Feature("DigitalIOControl/UserOutputSelector"));
            userOutputValue = new PropertyIBoolean(device.Feature("DigitalIOControl/UserOutputValue"));
        }

        /// <summary>Line0..Line3 are outputs, Line4..Line7 inputs.</summary>
        public PropertyI64 lineSelector { get; }
        /// <summary>"Input" or "Output".</summary>
        public PropertyI64 lineMode { get; }
        public PropertyIBoolean lineStatus { get; }
        /// <summary>"Off", "ExposureActive", "FrameActive", "Timer1Active" or "UserOutput0".."UserOutput3".</summary>
        public PropertyI64 lineSource { get; }
        public PropertyIBoolean lineInverter { get; }
        public PropertyI64 userOutputSelector { get; }
        public PropertyIBoolean userOutputValue { get; }
    }
}
