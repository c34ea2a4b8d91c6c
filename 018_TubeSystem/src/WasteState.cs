using System;

namespace TubeSystem
{
    /// <summary>
    /// Waste state of a lane or of the web. Manual, Start and Sample are the states whose defects
    /// are written to the defect file in auto waste mode (mask 13).
    /// </summary>
    [Flags]
    public enum WasteState
    {
        None = 0,
        Manual = 1 << 0,
        WasteEnabled = 1 << 1,
        Start = 1 << 2,
        Sample = 1 << 3,
        Stop = 1 << 4,
        ManualAuto = 1 << 5,
        WastedLane = 1 << 6,
        RequestApply = 1 << 7,
        RequestRemove = 1 << 8
    }
}
