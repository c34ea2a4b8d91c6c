using System;

namespace TubeContracts.Hardware
{
    /// <summary>
    /// Each pin is its own bit, so several pins can be combined into one mask.
    /// </summary>
    [Flags]
    public enum IOPins : uint
    {
        DefectIO = 1,
        SlowDown = 2,
        FinalStop = 4,
        InvertEncoderDirection = 8,
        InspectionActive = 16,
        GlobalTriggerDisable = 32
    }
}
