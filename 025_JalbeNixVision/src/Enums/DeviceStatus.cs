/*
 * Device readiness; Absent equals NotReady (0) and Present equals Ready (1).
 */
namespace JalbeNix.Vision.Enums
{
    public enum DeviceStatus
    {
        NotReady,
        Ready,
        Absent = NotReady,
        Present = Ready
    }
}
