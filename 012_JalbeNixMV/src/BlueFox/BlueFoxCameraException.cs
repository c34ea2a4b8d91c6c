namespace JalbeNix.MV.BlueFox
{
    using System;
    using mv.impact.acquire;

    /// <summary>
    /// A failure of the mvBlueFOX driver or camera, with the driver's error code where one
    /// exists.
    /// </summary>
    public class BlueFoxCameraException : Exception
    {
        public BlueFoxCameraException(string message, Exception innerException)
            : base(message, innerException)
        {
        }

        public BlueFoxCameraException(int errorCode, string serialNumber, string message)
            : base($"{message} {GetErrorText(errorCode, serialNumber)}")
        {
            this.ErrorCode = errorCode;
        }

        public int ErrorCode { get; }

        /// <summary>
        /// e.g. "Camera 'FF001921' reported DEV_WAIT_FOR_REQUEST_FAILED (-2119)."
        /// </summary>
        public static string GetErrorText(int errorCode, string serialNumber)
        {
            var name = Enum.IsDefined(typeof(TDMR_ERROR), errorCode) ? ((TDMR_ERROR)errorCode).ToString() : "an unknown error";
            return $"Camera '{serialNumber}' reported {name} ({errorCode}).";
        }
    }
}
