/*
 * Gives the camera code one place to compare against the uEye driver's return codes, wait modes,
 * trigger modes and the BGRA colour mode, so nqEye and nqEyeSimulator both use TubeHardware.Native
 * names.
 */
namespace TubeHardware
{
    /// <summary>
    /// Return codes and modes of the uEye driver functions, as the camera threads compare them.
    /// </summary>
    public static class Native
    {
        /// <summary>
        /// Each member is a const taken from the driver class, so its value is fixed into the code
        /// that uses it when that code is compiled.
        /// </summary>
        public const int IS_SUCCESS = global::uEye.IS_SUCCESS;
        public const int IS_NO_SUCCESS = global::uEye.IS_NO_SUCCESS;
        public const int IS_TIMED_OUT = global::uEye.IS_TIMED_OUT;
        public const int IS_CAPTURE_STATUS = global::uEye.IS_CAPTURE_STATUS;
        public const int IS_INVALID_PARAMETER = global::uEye.IS_INVALID_PARAMETER;
        public const int IS_INVALID_MEMORY_POINTER = global::uEye.IS_INVALID_MEMORY_POINTER;
        public const int IS_IO_REQUEST_FAILED = global::uEye.IS_IO_REQUEST_FAILED;
        public const int IS_CANT_COMMUNICATE_WITH_DRIVER = global::uEye.IS_CANT_COMMUNICATE_WITH_DRIVER;

        /// <summary>
        /// IS_IGNORE_PARAMETER is also the value SetHardwareGain treats as "keep this gain as
        /// cached".
        /// </summary>
        public const int IS_WAIT = global::uEye.IS_WAIT;
        public const int IS_DONT_WAIT = global::uEye.IS_DONT_WAIT;
        public const int IS_FORCE_VIDEO_STOP = global::uEye.IS_FORCE_VIDEO_STOP;
        public const int IS_IGNORE_PARAMETER = global::uEye.IS_IGNORE_PARAMETER;

        public const int IS_SET_TRIGGER_HI_LO = global::uEye.IS_SET_TRIGGER_HI_LO;
        public const int IS_SET_TRIGGER_SOFTWARE = global::uEye.IS_SET_TRIGGER_SOFTWARE;

        public const int IS_CM_BGRA8_PACKED = global::uEye.IS_CM_BGRA8_PACKED;
    }
}
