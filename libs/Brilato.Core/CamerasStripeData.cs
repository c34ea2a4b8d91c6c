using TubeContracts.Hardware;

namespace Brilato.Core
{
    /// <summary>
    /// One entry of the camera thread's stripe ring buffer: what the stripe cameras delivered for
    /// one trigger.
    /// </summary>
    public struct CamerasStripeData
    {
        /// <summary>
        /// What the first two stripe cameras delivered.
        /// </summary>
        public CameraStripeData Cam1;
        public CameraStripeData Cam2;

        /// <summary>
        /// Lines the stripe is locked for because of missed triggers.
        /// </summary>
        public int MaxCorrectionLines;

        public EmergencyError Error;
    }

    /// <summary>
    /// What one stripe camera delivered for a trigger: its lines, its line count since the start
    /// and the lines of its missed triggers.
    /// </summary>
    public struct CameraStripeData
    {
        public int AcquiredLines;
        public long AccumulatedLines;
        public int MasterCorrectionLines;
    }
}
