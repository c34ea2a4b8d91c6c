/*
 * Output behaviours and IO layouts, which RegisterStrategy pairs together.
 */
using TubeContracts.Enums;

namespace JalbeNix.Signaling.Interface
{
    public enum SignalOutputStrategies
    {
        Alarm,
        DefectFound,
        FinalStop,
        SlowDown,
    }

    public enum IOStrategies
    {
        FourLanes,
        SixLanes,
        DefectPin,
        FinalStopPin,
        SlowDownPin,
    }
}
