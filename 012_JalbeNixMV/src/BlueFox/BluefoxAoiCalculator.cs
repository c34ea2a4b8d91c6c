namespace JalbeNix.MV.BlueFox
{
    using System;
    using System.Drawing;
    using JalbeNix.Vision.Contracts;

    /// <summary>
    /// Places a stripe of the desired height at the vertical centre of the sensor, moved by the
    /// vertical offset, over the full sensor width. With AOI settings the area starts StartOffset
    /// lines above the stripe and is ExpansionSize lines higher, so the stripe can be shifted in
    /// software. Height and top follow the camera's step widths and stay on the sensor.
    /// </summary>
    public class BluefoxAoiCalculator : AoiCalculator
    {
        private readonly CameraSettings cameraSettings;

        public BluefoxAoiCalculator(CameraSettings settings) : base(settings)
        {
            this.cameraSettings = settings;
        }

        /// <param name="uncorrectedTop">Sensor line of the stripe's first line.</param>
        /// <param name="numberOfLinesToSkip">Lines of the area above the stripe.</param>
        public override Rectangle Calculate(int desiredHeight, int verticalOffset, out int uncorrectedTop, out int numberOfLinesToSkip)
        {
            var format = this.cameraSettings.camera.ImageFormatControl;
            var sensorHeight = (int)format.heightMax.read();
            var width = (int)format.widthMax.read();
            var heightStep = (int)Math.Max(1, format.height.stepWidth);
            var topStep = (int)Math.Max(1, format.offsetY.stepWidth);
            var startOffset = this.settings.AoiSettings?.StartOffset ?? 0;
            var expansion = this.settings.AoiSettings?.ExpansionSize ?? 0;

            uncorrectedTop = (sensorHeight - desiredHeight) / 2 + verticalOffset;

            var height = (desiredHeight + expansion + heightStep - 1) / heightStep * heightStep;
            height = Math.Max((int)format.height.minValue, Math.Min(sensorHeight / heightStep * heightStep, height));
            var top = (int)Math.Floor((double)(uncorrectedTop - startOffset) / topStep) * topStep;
            top = Math.Max(0, Math.Min((sensorHeight - height) / topStep * topStep, top));

            numberOfLinesToSkip = uncorrectedTop - top;
            return new Rectangle(0, top, width, height);
        }
    }
}
