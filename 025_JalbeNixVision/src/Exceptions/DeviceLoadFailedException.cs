/*
 * Thrown by CameraService.LoadDevice when no driver loader lists the requested device.
 */
using System;

namespace JalbeNix.Vision.Exceptions
{
    public class DeviceLoadFailedException : Exception
    {
        public DeviceLoadFailedException(string message)
            : base(message)
        { }

    }
}
