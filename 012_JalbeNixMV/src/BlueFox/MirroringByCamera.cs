/*
 * Mirrors the image on the camera itself through the sensor reverse flags, reached through the
 * CameraSettings that created it. Each setter first turns off the driver's global mirror mode so
 * that mirroring is not applied there as well; the getters read only the reverse flags.
 */
namespace JalbeNix.MV.BlueFox
{
    using mv.impact.acquire;
    using JalbeNix.Vision.Contracts;

    internal class MirroringByCamera : IMirroringControl
    {
        private CameraSettings settings;

        private Camera Camera => this.settings.camera;

        public MirroringByCamera(CameraSettings settings)
        {
            this.settings = settings;
        }

        public bool GetLeftRight()
        {
            // Reads the flag back from the camera, so it reflects what the camera accepted.
            return this.Camera.ImageFormatControl.reverseX.read() == TBoolean.bTrue;
        }

        public bool GetUpDown()
        {
            return this.Camera.ImageFormatControl.reverseY.read() == TBoolean.bTrue;
        }

        public void SetLeftRight(bool isMirrored)
        {
            var camera = this.Camera;

            // First disable the driver/framegrabber side mirroring
            camera.ImageProcessing.mirrorModeGlobal.write(TMirrorMode.mmOff);

            // hardware
            camera.ImageFormatControl.reverseX.write(isMirrored ? TBoolean.bTrue : TBoolean.bFalse);
        }

        public void SetUpDown(bool isMirrored)
        {
            var camera = this.Camera;

            // First disable the driver/frame grabber side mirroring
            camera.ImageProcessing.mirrorModeGlobal.write(TMirrorMode.mmOff);

            camera.ImageFormatControl.reverseY.write(isMirrored ? TBoolean.bTrue : TBoolean.bFalse);
        }
    }
}
