namespace TubeHardware
{
    /// <summary>
    /// What the IO controller last set for the traversing camera: the distance between its images
    /// and its trigger offset (in millimetres of web and in the encoder pulses the controller
    /// counts), and its special modes (bit 0 up).
    /// </summary>
    public interface nqIHardwareInfo
    {
        double CurrentDistanceBetweenImages_mm { get; }
        double CurrentCurrentTriggerOffset_mm { get; }
        ushort CurrentDistanceBetweenImages_EncoderPulses { get; }
        ushort CurrentTriggerOffset_EncoderPulses { get; }
        ushort CurrentSpecialModes { get; }

        /// <summary>
        /// Sends the special modes for the given imaging resolution to the controller.
        /// </summary>
        void SendSpecialModes(bool isHardwareFullResolutionMode);
    }
}
