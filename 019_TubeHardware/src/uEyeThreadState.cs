namespace TubeHardware
{
    /// <summary>
    /// States of a camera thread. The thread itself only reports NoThread, Pausing, Running,
    /// Stopped and Exception; DesiredPulsing asks it for a single frame. The other names are the
    /// callers' names for the states above.
    /// </summary>
    public enum uEyeThreadState
    {
        NoThread,
        Stopped,
        Exception,
        Running,
        Pausing,
        DesiredPulsing,

        /// <summary>
        /// The devices are paused, for example while their settings are saved.
        /// </summary>
        DeviceSleep = Pausing,
        /// <summary>
        /// The cameras capture again for the inspection.
        /// </summary>
        Inspecting = Running
    }
}
