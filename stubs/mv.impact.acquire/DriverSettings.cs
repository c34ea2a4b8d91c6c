// Stand-in for Matrix Vision's mvIMPACT Acquire .NET API: the driver-side setting groups.
namespace mv.impact.acquire
{
    /// <summary>Request handling settings of a device.</summary>
    public class BasicDeviceSettings
    {
        public BasicDeviceSettings(Device device)
        {
            imageRequestTimeout_ms = new PropertyI(device.Feature("BasicDeviceSettings/ImageRequestTimeout_ms"));
        }

        /// <summary>Time a request may take to be filled; 0 waits without limit.</summary>
        public PropertyI imageRequestTimeout_ms { get; }
    }

    /// <summary>Driver settings shared by all requests of a device.</summary>
    public class SystemSettings
    {
        public SystemSettings(Device device)
        {
            requestCount = new PropertyI(device.Feature("SystemSettings/RequestCount"));
            imageProcessingOptimization = new EnumPropertyI<TImageProcessingOptimization>(device.Feature("SystemSettings/ImageProcessingOptimization"));
            imageProcessingMode = new EnumPropertyI<TImageProcessingMode>(device.Feature("SystemSettings/ImageProcessingMode"));
        }

        /// <summary>Number of requests; cannot change while requests are in use.</summary>
        public PropertyI requestCount { get; }
        public EnumPropertyI<TImageProcessingOptimization> imageProcessingOptimization { get; }
        public EnumPropertyI<TImageProcessingMode> imageProcessingMode { get; }
    }

    /// <summary>Format of the images the driver delivers.</summary>
    public class ImageDestination
    {
        public ImageDestination(Device device)
        {
            pixelFormat = new EnumPropertyI<TImageDestinationPixelFormat>(device.Feature("ImageDestination/PixelFormat"));
        }

        public EnumPropertyI<TImageDestinationPixelFormat> pixelFormat { get; }
    }

    /// <summary>Host-side image processing: Bayer conversion, mirroring and colour twist.</summary>
    public class ImageProcessing
    {
        public ImageProcessing(Device device)
        {
            bayerConversionMode = new EnumPropertyI<TBayerConversionMode>(device.Feature("ImageProcessing/BayerConversionMode"));
            mirrorModeGlobal = new EnumPropertyI<TMirrorMode>(device.Feature("ImageProcessing/MirrorModeGlobal"));
            colorTwistEnable = new PropertyIBoolean(device.Feature("ImageProcessing/ColorTwistEnable"));
            colorTwistRow0 = new PropertyF(device.Feature("ImageProcessing/ColorTwistRow0"));
            colorTwistRow1 = new PropertyF(device.Feature("ImageProcessing/ColorTwistRow1"));
            colorTwistRow2 = new PropertyF(device.Feature("ImageProcessing/ColorTwistRow2"));
        }

        public EnumPropertyI<TBayerConversionMode> bayerConversionMode { get; }
        public EnumPropertyI<TMirrorMode> mirrorModeGlobal { get; }
        public PropertyIBoolean colorTwistEnable { get; }
        /// <summary>Rows of the 3x4 colour twist matrix (three factors and an offset each).</summary>
        public PropertyF colorTwistRow0 { get; }
        public PropertyF colorTwistRow1 { get; }
        public PropertyF colorTwistRow2 { get; }
    }
}
