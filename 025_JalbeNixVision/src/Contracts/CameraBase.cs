/*
 * Tracks whether a camera is started; overrides of StartDevice and StopDevice must call base, or
 * DeviceStarted goes stale.
 */
namespace JalbeNix.Vision.Contracts
{
    public abstract class CameraBase
    {
        public bool DeviceStarted { get; private set; }
        public virtual void StartDevice()
        {
            DeviceStarted = true;
        }

        public virtual void StopDevice()
        {
            DeviceStarted = false;
        }
    }
}
