using System;

namespace TubeSystem.Objects
{
    /// <summary>
    /// Per lane flags the user sets on the roll map.
    /// </summary>
    [Flags]
    public enum nqLaneState
    {
        lsNone = 0,
        lsUserSelected = 1 << 0,
        lsUserDisabled = 1 << 1
    }
}
