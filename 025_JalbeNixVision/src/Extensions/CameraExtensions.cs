/*
 * Decides whether settings may be saved while a camera runs: true only for a non-null device of
 * the first DeviceType member.
 */
using JalbeNix.Vision.Contracts;
using JalbeNix.Vision.Enums;

namespace JalbeNix.Vision.Extensions
{
    public static class CameraExtensions
    {
        public static bool CanSaveSettingsWhenCameraIsRunning(this IAcquisitionDevice camera)
        {
            return camera != null && camera.DeviceType == DeviceType.Ueye;										  
        }
    }
}
