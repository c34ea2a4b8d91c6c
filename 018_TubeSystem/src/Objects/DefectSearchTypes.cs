using System;

namespace TubeSystem.Objects
{
    /// <summary>
    /// Which defects a search on the roll map stops at.
    /// </summary>
    [Flags]
    public enum DefectSearchTypes
    {
        NotAccepted = 1 << 0,
        UserAccepted = 1 << 1,
        AllDefects = NotAccepted | UserAccepted,

        // The rewinder's name for the defects not accepted: those forwarded to the rewinder.
        forwarded = NotAccepted
    }
}
