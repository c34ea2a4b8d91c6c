namespace TubeHardware
{
    /// <summary>
    /// Control of over-writting value of trigger offset.
    /// </summary>
    public enum ResetTriggerOffsetControl: int
    {
        /// <summary>
        /// Do not change value in trigger offset controller.
        /// </summary>
        tocDontChange   = 0,
        /// <summary>
        /// Set 0.
        /// </summary>
        tocResetToZero  = 1,
        /// <summary>
        /// Reset trigger offsetm if current trigger offset greater or equal nqHardwareConst.IOExpanderOfCamera4NumberOfDataBits.
        /// </summary>
        tocSetToMaxValue = 2,
    };
}
