namespace JalbeNix.Vision.Contracts
{
    /// <summary>
    /// Camera flash output and trigger input signal lines.
    /// </summary>
    public interface ICameraIO
    {
        /// <summary>
        /// Sets or gets the state of the flash output signal.
        /// Can only be set in manual mode, in other signal source is the internal controller
        /// </summary>
        bool FlashOutputSignalStateIsSet { get; set; }

        /// <summary>
        /// Gets the state of the trigger input signal.
        /// </summary>
        bool TriggerInputSignalStateIsSet { get; }
    }
}
