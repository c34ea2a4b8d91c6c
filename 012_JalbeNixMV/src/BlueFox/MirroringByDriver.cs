namespace JalbeNix.MV.BlueFox
{
    using mv.impact.acquire;
    using JalbeNix.Vision.Contracts;

    /// <summary>
    /// Mirrors in the driver through mirrorModeGlobal, turning off the sensor-side mirroring
    /// first so the image is not flipped twice.
    /// </summary>
    internal class MirroringByDriver : IMirroringControl
    {
        private CameraSettings settings;

        private Camera Camera => this.settings.camera;

        public MirroringByDriver(CameraSettings settings)
        {
            this.settings = settings;
        }

        public bool GetLeftRight()
        {
            return (this.Camera.ImageProcessing.mirrorModeGlobal.read() & TMirrorMode.mmLeftRight) != 0;
        }

        public bool GetUpDown()
        {
            return (this.Camera.ImageProcessing.mirrorModeGlobal.read() & TMirrorMode.mmTopDown) != 0;
        }

        public void SetLeftRight(bool isMirrored)
        {
            // First disable the sensor side mirroring
            this.Camera.ImageFormatControl.reverseX.write(TBoolean.bFalse);
            this.SetMode(TMirrorMode.mmLeftRight, isMirrored);
        }

        public void SetUpDown(bool isMirrored)
        {
            this.Camera.ImageFormatControl.reverseY.write(TBoolean.bFalse);
            this.SetMode(TMirrorMode.mmTopDown, isMirrored);
        }

        /// <summary>
        /// Sets or clears one direction and keeps the other.
        /// </summary>
        private void SetMode(TMirrorMode direction, bool isMirrored)
        {
            var mode = this.Camera.ImageProcessing.mirrorModeGlobal.read();
            this.Camera.ImageProcessing.mirrorModeGlobal.write(isMirrored ? mode | direction : mode & ~direction);
        }
    }
}
