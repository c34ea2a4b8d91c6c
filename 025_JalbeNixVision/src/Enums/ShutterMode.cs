/*
 * Two shutter modes: global, and rolling with a global start.
 */
namespace JalbeNix.Vision.Enums
{
    public enum ShutterMode
    {
        GlobalShutter,
        RollingShutterGlobalStart
    }
}
