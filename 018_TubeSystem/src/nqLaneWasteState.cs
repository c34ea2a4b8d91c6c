using System;

namespace TubeSystem
{
    [Flags]
    public enum nqLaneWasteState
    {
        /// <summary>
        /// Flags per lane. They can be combined, and lwsNone means that no flag is set.
        /// </summary>
        lwsNone = 0,
        lwsError = 1 << 0,
        lwsWaste = 1 << 1,
        lwsStart = 1 << 2,
        lwsSample = 1 << 3,
        lwsStop = 1 << 4,
        // The names of the roll map's own defect store (021 nqDefectsProviderData).
        OnCurrentWaste = lwsError,
        StartBookmark = lwsStart,
        StopBookmark = lwsStop,
    }
}
