namespace JalbeNix.Vision.Contracts
{
    /// <summary>
    /// Settings passed to a driver when a device is opened.
    /// </summary>
    public interface IOverloadHandlerSettings
    {
        /// <summary>
        /// If the overload handler is enabled the driver will skip 1/3 of stripes (2/3 when the buffer fill state is about 97% full) until no overload on FIFO pipeline. This may occur when the system is overloaded. 
        /// ConsequenceS:
        ///     - Drop frames potentially causing positional errors in the stripe image (for example +/- 1/3 overlap or gap when 3 frames in benchtop Performer mode process more than .5 seconds).
        ///     - Base Ueye driver disregarding mirroring and other camera settings. 
        ///     - Threads may start to accumulate and eventually cause PC overload (or frame rate slowdown) if processing is not limited.
        ///     - Memory leaks off system handles and System memory .
        /// This setting can be ignored if you wish to do zero processing on PC. Presumably the PC is still overloaded without this setting if you want zero frame rate for frame processing so this setting doesn't really matter for this case.
        /// </summary>
        bool DriverSkipOverloadFramesEnabled { get; }

        /// <sumary>
        /// This checks the image overload status (currently only via the USB camera). If it is overloaded, this would know as more images are received then requests have been processed. A value greater than 1 will be an issue for slower PCs.
        ///Note, you probably don't want to specify a very high value as the USB checks cause a few milliseconds of delay which is synchronous. These are typically run in the middle of the exposure (a few extra milliseconds should be ok).: 
        /// 1 - before importing the image. So this would represent the overloads from the previous image.
        /// 2 - after importing the image. 
        /// </summary>
        int CheckOverloadStatusEverySoManyStripes { get; set; }

        /// <summary>
        /// If the camera buffer fill state becomes greater than this, automatically stop retrieving images until it goes below.
        /// Valid values are from 0 to 1. Drivers initially assume a value of 0.93 (can be overwritten).
        /// </summary> 
        double MaximumCameraBufferFillStatusPercentageBeforeStopProcessingImages { get; set; }

        /// <sumary>
        /// If the number of requests in use falls below this amount after they were disabled due to Camera buffered fill state overload, then re-enable the image retrievals (technically only enable for Auvi).
        /// </summary>
        int MaximumNumberOfRequestsInUseBeforeStartProcessingImagesAgain { get; set; }
    }
}
