using System;

namespace TubeContracts.Hardware
{
    /// <summary>
    /// Live state of the camera acquisition.
    /// </summary>
    public interface ICameraInfoService
    {
        double CurrentSpeed { get; }
        (int, long) LastInspectedRepeat { get; }
        long LastAcquiredLine { get; }

        #region events
        /// <summary>
        /// Raised with the line number of each newly acquired line.
        /// </summary>
        event Action<long> AcquiredLine;
        event Action<long> MachineStopped;

        /// <summary>
        /// Raised when the stripe cameras take images again after a pause.
        /// </summary>
        event EventHandler<CameraStripeEventArgs> CameraResumed;
        #endregion
    }
}
