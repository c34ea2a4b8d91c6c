namespace JalbeNix.MV.BlueFox
{
    using System;
    using mv.impact.acquire;
    using mv.impact.acquire.GenICam;

    /// <summary>
    /// Sets the colour saturation through a 3x3 colour matrix that keeps the luminance (BT.601
    /// weights) and scales the colour difference by the factor: 1 leaves colours as they are,
    /// 0 gives grey, above 1 stronger colours. The matrix goes either to the device's colour
    /// transformation or to the driver's colour twist; the other one is switched off.
    /// </summary>
    internal class SaturationHandling
    {
        private static readonly double[] luminanceWeights = { 0.299, 0.587, 0.114 };
        private readonly Camera camera;

        public SaturationHandling(Camera camera)
        {
            this.camera = camera;
        }

        public void Apply(double saturation, bool onCamera)
        {
            if (saturation < 0 || double.IsNaN(saturation))
            {
                throw new ArgumentOutOfRangeException(nameof(saturation), saturation, "The saturation factor cannot be negative.");
            }

            var matrix = GetMatrix(saturation);
            var colorTransformation = new ColorTransformationControl(this.camera.Device);
            var imageProcessing = this.camera.ImageProcessing;
            if (onCamera)
            {
                imageProcessing.colorTwistEnable.write(TBoolean.bFalse);
                for (int row = 0; row < 3; row++)
                {
                    for (int column = 0; column < 3; column++)
                    {
                        colorTransformation.colorTransformationValueSelector.writeS($"Gain{row}{column}");
                        colorTransformation.colorTransformationValue.write(matrix[row, column]);
                    }
                }

                colorTransformation.colorTransformationEnable.write(TBoolean.bTrue);
            }
            else
            {
                colorTransformation.colorTransformationEnable.write(TBoolean.bFalse);
                var rows = new[] { imageProcessing.colorTwistRow0, imageProcessing.colorTwistRow1, imageProcessing.colorTwistRow2 };
                for (int row = 0; row < 3; row++)
                {
                    for (int column = 0; column < 3; column++)
                    {
                        rows[row].write(matrix[row, column], column);
                    }

                    // The fourth value of a row is its offset.
                    rows[row].write(0, 3);
                }

                imageProcessing.colorTwistEnable.write(TBoolean.bTrue);
            }
        }

        /// <summary>
        /// Entry (r, c) is (1 - k) * weight(c), plus k on the diagonal; for k = 1 the identity.
        /// </summary>
        internal static double[,] GetMatrix(double saturation)
        {
            var matrix = new double[3, 3];
            for (int row = 0; row < 3; row++)
            {
                for (int column = 0; column < 3; column++)
                {
                    matrix[row, column] = (1 - saturation) * luminanceWeights[column] + (row == column ? saturation : 0);
                }
            }

            return matrix;
        }
    }
}
