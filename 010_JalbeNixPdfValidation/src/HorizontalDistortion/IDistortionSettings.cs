/*
 * Declares the calibration data that the distortion code reads, an identity calibration whose
 * tables map the used stripe width onto itself, and small helpers for resolution and vector
 * arithmetic.
 */
using Brilato.Core;
using System.Windows;

namespace JalbeNix.PdfValidation.HorizontalDistortion
{
    public interface IDistortionSettings
    {
        bool Calibrated { get; }
        double Resolution { get; }

        bool Rotated { get; }
        bool LeftToRight { get; }
        Vector[] UndistortionVectors { get; }
        Vector[] DistortionVectors { get; }
        Vector[] PositionVectors { get; }

        int DistortedWidth { get; }
        int UndistortedWidth { get; }
    }

    public class UndistortedSettings : IDistortionSettings
    {
        public bool Calibrated => true;

        public double Resolution => GD.Settings.PhysicalRepeatHeight_mm / GD.Settings.CameraRepeatHeightCorrected_lines;

        public bool Rotated => true;
        public bool LeftToRight => true;

        /// <summary>
        /// Each access builds a new two-point array from the current settings, so the mapping is
        /// the identity line from 0 to the used width.
        /// </summary>
        public Vector[] UndistortionVectors => new[]
        {
            new Vector(0.0, 0.0),
            new Vector(DistortedWidth, UndistortedWidth)
        };
        public Vector[] DistortionVectors => new[]
        {
            new Vector(0.0, 0.0),
            new Vector(UndistortedWidth, DistortedWidth)
        };
        /// <summary>
        /// The position table is the same identity line.
        /// </summary>
        public Vector[] PositionVectors => UndistortionVectors;

        public int DistortedWidth => GD.Settings.StripeWidthTotalNumberOfUsedPixels;
        public int UndistortedWidth => GD.Settings.StripeWidthTotalNumberOfUsedPixels;
    }

    public static class IDistortionSettingsExtensions
    {
        public const int CALIBRATION_STRIPE_WIDTH = 5;
        public static double Dpi(this IDistortionSettings me)
        {
            // Resolution is in millimetres per pixel, so the result is dots per inch. A null
            // setting falls back to 0.111, which gives about 228.8.
            return me == null ? 25.4 / 0.111 : 25.4 / me.Resolution;
        }
        public static Vector Offset(this Vector me, double x, double y)
        {
            return new Vector(me.X + x, me.Y + y);
        }

        public static Vector ScaleY(this Vector me, double y)
        {
            return new Vector(me.X, me.Y * y);
        }
    }
}
