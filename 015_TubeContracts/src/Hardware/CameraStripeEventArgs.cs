using System;

namespace TubeContracts.Hardware
{
    /// <summary>
    /// The stripe cameras' state changed (ICameraInfoService.CameraResumed): the camera line
    /// counted when it did.
    /// </summary>
    public class CameraStripeEventArgs : EventArgs
    {
        public CameraStripeEventArgs(long acquiredLine)
        {
            AcquiredLine = acquiredLine;
        }

        public long AcquiredLine { get; }
    }
}
