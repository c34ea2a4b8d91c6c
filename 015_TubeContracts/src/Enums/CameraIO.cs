/*
 * Four camera signal kinds, from inspection active to final stop.
 */
namespace TubeContracts.Enums
{
    public enum CameraIO
    {
        InspectionActive,
        DefectFound,
        SlowDown,
        FinalStop
    }
}
