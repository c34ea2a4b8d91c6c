using TubeContracts.Hardware;

namespace Brilato.Core
{
    /// <summary>
    /// One entry of the camera thread's stripe ring buffer: what the stripe cameras delivered for
    /// one trigger (the master camera and the second camera).
    /// </summary>
    public struct CamerasStripeData
    {
        public CameraStripeData Cam1;
        public CameraStripeData Cam2;

        /// <summary>
        /// Lines the worst camera lost by missed triggers.
        /// </summary>
        public int MaxCorrectionLines;

        public EmergencyError Error;
    }

    /// <summary>
    /// What one stripe camera delivered for one trigger.
    /// </summary>
    public struct CameraStripeData
    {
        /// <summary>
        /// Lines the camera acquired for the trigger.
        /// </summary>
        public int AcquiredLines;

        /// <summary>
        /// Lines the camera has delivered since the start.
        /// </summary>
        public long AccumulatedLines;

        /// <summary>
        /// Lines lost by the triggers the camera missed.
        /// </summary>
        public int MasterCorrectionLines;
    }
}
