namespace TubeHardware
{
    /// <summary>
    /// Error counts of the camera threads since the program started, for the status display.
    /// </summary>
    public class tsCameraErrors
    {
        public readonly tsCameraErrorCounters StripeCameras = new tsCameraErrorCounters();
        public readonly tsCameraErrorCounters TraversingCamera = new tsCameraErrorCounters();
    }

    /// <summary>
    /// Return codes of WaitForNextImage other than success, counted per code.
    /// </summary>
    public class tsCameraErrorCounters
    {
        public long IS_TIMED_OUT_Errors;
        public long IS_INVALID_PARAMETER_Errors;
        public long IS_INVALID_MEMORY_POINTER_Errors;
        public long IS_NO_SUCCESS_Errors;
        public long IS_IO_REQUEST_FAILED_Errors;
        public long IS_CANT_COMMUNICATE_WITH_DRIVER_Errors;
        public long UNKNOWN_Errors;

        /// <summary>
        /// Missed triggers found from the stripe time stamps.
        /// </summary>
        public long TIMING_Errors;

        public readonly tsCaptureStatusErrors IS_CAP_STATUS_Errors = new tsCaptureStatusErrors();

        /// <summary>
        /// The return codes other than IS_CAPTURE_STATUS, together.
        /// </summary>
        public long OtherErrors => IS_TIMED_OUT_Errors + IS_INVALID_PARAMETER_Errors + IS_INVALID_MEMORY_POINTER_Errors + IS_NO_SUCCESS_Errors
            + IS_IO_REQUEST_FAILED_Errors + IS_CANT_COMMUNICATE_WITH_DRIVER_Errors + UNKNOWN_Errors + TIMING_Errors;

        /// <summary>
        /// True once any error has been counted.
        /// </summary>
        public bool ErrorOccured => OtherErrors + IS_CAP_STATUS_Errors.Total > 0;
    }

    /// <summary>
    /// IS_CAPTURE_STATUS returns, in total and per reason the driver reported.
    /// </summary>
    public class tsCaptureStatusErrors
    {
        public long Total;
        /// <summary>
        /// The driver reported no reason.
        /// </summary>
        public long NONE_Errors;
        public long IS_CAP_STATUS_API_NO_DEST_MEM_Errors;
        public long IS_CAP_STATUS_API_IMAGE_LOCKED_Errors;
        public long IS_CAP_STATUS_DRV_OUT_OF_BUFFERS_Errors;
        public long IS_CAP_STATUS_DRV_DEVICE_NOT_READY_Errors;
        public long IS_CAP_STATUS_USB_TRANSFER_FAILED_Errors;
        public long IS_CAP_STATUS_DEV_TIMEOUT_Errors;
        public long IS_CAP_STATUS_ETH_BUFFER_OVERRUN_Errors;
        public long IS_CAP_STATUS_ETH_MISSED_IMAGES_Errors;
    }
}
