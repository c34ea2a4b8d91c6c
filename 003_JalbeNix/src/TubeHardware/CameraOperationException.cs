using System;

namespace TubeHardware
{
    /// <summary>
    /// A camera function failed; ReturnCode is the driver's code (Native.IS_*).
    /// </summary>
    public class CameraOperationException : Exception
    {
        public CameraOperationException(int returnCode, string operation)
            : base($"Camera operation '{operation}' failed with return code {returnCode}.")
        {
            ReturnCode = returnCode;
        }

        public int ReturnCode { get; }
    }
}
