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
        Inspecting = Running,

        // Other names the windows use for the states above: the thread captures (Running), the
        // cameras pause while the thread keeps cycling (Pausing), or the thread ends (Stopped).
        Alive = Running,
        Live = Running,
        Freerun = Running,
        PlayCycling = Running,
        THREAD_PLAY = Running,
        Pause = Pausing,
        Paused = Pausing,
        HaltCycling = Pausing,
        THREAD_PAUSE = Pausing,
        Halt = Stopped
    }
}
