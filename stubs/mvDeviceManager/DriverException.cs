// Stand-in for Matrix Vision's native mvDeviceManager driver: the error a failing driver call raises.
using System;

namespace mvDeviceManager
{
    /// <summary>
    /// Thrown by feature access that the simulated device refuses; carries one of the ErrorCodes.
    /// </summary>
    public class DriverException : Exception
    {
        public DriverException(int errorCode, string message) : base(message)
        {
            ErrorCode = errorCode;
        }

        public int ErrorCode { get; }
    }
}
