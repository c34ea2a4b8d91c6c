namespace TubeHardware
{
    /// <summary>
    /// The camera thread object as the program's global data holds it (GD.Vision).
    /// </summary>
    public interface IuEyeThreadClass
    {
        /// <summary>
        /// Sends the illumination settings the thread holds to the FPGA again.
        /// </summary>
        void InitializeIlluminationOnFpga();

        /// <summary>
        /// True while the stripe camera thread captures.
        /// </summary>
        bool IsSCRunning { get; }

        /// <summary>
        /// Asks the stripe camera thread for a new state; unless noWait, returns when the thread
        /// has reached it.
        /// </summary>
        void ChangeStripeCameraStateSync(uEyeThreadState desiredState, bool noWait = false);

        /// <summary>
        /// The traversing (EagleView) camera; null when the machine has none.
        /// </summary>
        InqEye TraversingCamera { get; }

        /// <summary>
        /// True once the cameras have been initialised without an error.
        /// </summary>
        bool CameraInitializedOK { get; }

        /// <summary>
        /// Runs the camera threads at the priority given; false when it could not be set.
        /// </summary>
        bool SetThreadPriority(System.Threading.ThreadPriority newPrio);

        /// <summary>
        /// The stripes of the cameras, one entry per trigger, when the ring buffer is lockless.
        /// </summary>
        AuxiliaryFunctions.LocklessRingBuffer<Brilato.Core.CamerasStripeData> StripeData { get; }
    }
}
