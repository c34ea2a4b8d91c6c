/*
 * Two device families; CanSaveSettingsWhenCameraIsRunning tests for the first one.
 */
namespace JalbeNix.Vision.Enums
{
    public enum DeviceType
    {
        Ueye,
        Bluefox
    }
}
