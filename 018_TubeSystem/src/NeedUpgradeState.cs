/*
 * Tri-state answer of unknown, no or yes; unknown is zero, the enum's default.
 */
using TubeStorage;

namespace TubeSystem
{
    public enum NeedUpgradeState
    {
        nusUnknown = 0,
        nusNo = 1,
        nusYes = 2
    }
}
