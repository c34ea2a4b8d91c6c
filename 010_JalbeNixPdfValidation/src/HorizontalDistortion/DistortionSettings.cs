/*
 * Holds calibration data in an older format: a flat list of pixel pairs plus the image width the
 * calibration was made with. Every vector and width property is recomputed from that list on each
 * access, and the service falls back to this data when no per-camera calibration is usable.
 */
using System.Linq;
using System.Windows;

namespace JalbeNix.PdfValidation.HorizontalDistortion
{
    internal class DistortionSettings : IDistortionSettings
    {
        /// <summary>
        /// Millimetres per pixel; Dpi converts it with 25.4 mm per inch, e.g. 0.111 gives about
        /// 228.8.
        /// </summary>
        public double Resolution { get; set; } = 0.111;
        public double CalibrationBitmapWidth;

        /// <summary>
        /// Read as (distorted x, undistorted x) pairs; an odd last value is ignored.
        /// </summary>
        public double[] UndistortionArray = new double[] { 1, 1, 100, 100, 500, 500, 40, 40, 55, 55, 600, 600, 70, 70,
            81, 81, 910, 910, 10, 10, 11, 11};

        /// <summary>
        /// MaxValue means uncalibrated; the service sets it back to MaxValue when the image width
        /// no longer matches.
        /// </summary>
        public System.DateTime CalibrationDate { get; set; } = System.DateTime.MaxValue;
        public double Dpi => 25.4 / Resolution;

        
        public bool LeftToRight => true;

        public bool Rotated { get; set; }

        public Vector[] UndistortionVectors => GetUndistortionVectors(UndistortionArray);
        public Vector[] DistortionVectors => GetDistortionVectors(UndistortionArray);


        private static Vector[] GetUndistortionVectors(double[] UndistortionArray)
        {
            var vectors = new Vector[UndistortionArray.Length / 2];
            for (int i = 0; i < UndistortionArray.Length / 2; i++)
            {
                vectors[i].X = UndistortionArray[2 * i];
                vectors[i].Y = UndistortionArray[2 * i + 1];
            }

            // Shifts every Y so that distorted column 0 maps to 0. Example: pairs (0,5) and
            // (10,25) become (0,0) and (10,20).
            double offset = LinearInterpolation.LinearInterpolate(0, vectors);
            vectors = vectors.Select(v => v.Offset(0, -offset)).ToArray();

            return vectors;
        }

        private static Vector[] GetDistortionVectors(double[] UndistortionArray)
        {
            return GetUndistortionVectors(UndistortionArray).Select(v => new Vector(v.Y, v.X)).ToArray();
        }
        public Vector[] PositionVectors => GetPositionVectors();

        private Vector[] GetPositionVectors()
        {
            var vectors = new Vector[UndistortionArray.Length / 2];
            for (int i = 0; i < UndistortionArray.Length / 2; i++)
            {
                vectors[i].X = UndistortionArray[2 * i];
                // These are not shifted; Y becomes millimetres through Resolution.
                vectors[i].Y = UndistortionArray[2 * i + 1] * Resolution;
            }

            return vectors;
        }

        public bool Calibrated => CalibrationDate < System.DateTime.Now;
        public int DistortedWidth => (int)System.Math.Ceiling(CalibrationBitmapWidth);
        /// <summary>
        /// The undistorted width is where the last distorted column lands, rounded up.
        /// </summary>
        public int UndistortedWidth => (int)System.Math.Ceiling(LinearInterpolation.LinearInterpolate(DistortedWidth - 1, UndistortionVectors));

    }
}
