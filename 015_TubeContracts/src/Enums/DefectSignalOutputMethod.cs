/*
 * Ways a defect signal is output, including disabled and rewinder control.
 */
namespace TubeContracts.Enums
{
    public enum DefectSignalOutputMethod
    {
        Regular,
        LaneOutput4,
        LaneOutput6,
        Disabled,
        EverySecondRollOnStripe,
        EverySecondRollPerAlarm,
        RewinderControl,
    }
}
