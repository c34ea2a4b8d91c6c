// Stand-in for Matrix Vision's mvIMPACT Acquire .NET API: the GenICam ImageFormatControl category.
namespace mv.impact.acquire.GenICam
{
    /// <summary>
    /// Sensor size and the area of interest. The AOI has to fit the sensor: width plus offsetX
    /// cannot exceed widthMax, height plus offsetY cannot exceed heightMax.
    /// </summary>
    public class ImageFormatControl
    {
        public ImageFormatControl(Device device)
        {
            sensorWidth = new PropertyI64(device.Feature("ImageFormatControl/SensorWidth"));
            sensorHeight = new PropertyI64(device.Feature("ImageFormatControl/SensorHeight"));
            widthMax = new PropertyI64(device.Feature("ImageFormatControl/WidthMax"));
            heightMax = new PropertyI64(device.Feature("ImageFormatControl/HeightMax"));
            width = new PropertyI64(device.Feature("ImageFormatControl/Width"));
            height = new PropertyI64(device.Feature("ImageFormatControl/Height"));
            offsetX = new PropertyI64(device.Feature("ImageFormatControl/OffsetX"));
            offsetY = new PropertyI64(device.Feature("ImageFormatControl/OffsetY"));
            decimationVertical = new PropertyI64(device.Feature("ImageFormatControl/DecimationVertical"));
            reverseX = new PropertyIBoolean(device.Feature("ImageFormatControl/ReverseX"));
            reverseY = new PropertyIBoolean(device.Feature("ImageFormatControl/ReverseY"));
        }

        public PropertyI64 sensorWidth { get; }
        public PropertyI64 sensorHeight { get; }
        public PropertyI64 widthMax { get; }
        /// <summary>Sensor height divided by the vertical decimation.</summary>
        public PropertyI64 heightMax { get; }
        public PropertyI64 width { get; }
        public PropertyI64 height { get; }
        public PropertyI64 offsetX { get; }
        public PropertyI64 offsetY { get; }
        public PropertyI64 decimationVertical { get; }
        public PropertyIBoolean reverseX { get; }
        public PropertyIBoolean reverseY { get; }
    }
}
