/*
 * Converts the overlay placement between the window's pixel-based LocationSettings and the stored
 * ValidationSystemSettings, which keep the offset in millimetres. ValidationSystemSettings.Assign
 * copies the values from the window and multiplies the pixel offset by ResolutionX. The extension
 * Assign copies them back, divides by the given resolution and rounds to whole pixels. For
 * example, at 0.1 mm per pixel a 25-pixel offset is stored as 2.5 mm and restored as 25 pixels.
 */
using System.Windows;
using JalbeNix.PdfValidation.PdfPageImageHandling;

namespace JalbeNix.PdfValidation.Validation
{
    public static class LocationSystemExtensions
    {
        public static void Assign(this LocationSettings me, ValidationSystemSettings settings, double resolution)
        {
            me.TransformationSettings.ResolutionX = resolution;
            me.TransformationSettings.VerticalStretch = settings.VerticalStretch;
            me.TransformationSettings.ReferenceRotationPixels = settings.ReferenceRotationPixels;
            me.TransformationSettings.HorizontalStretch = settings.HorizontalStretch;
            me.TransformationSettings.Rotation = settings.Rotation;
            me.TransformationSettings.Flipped = settings.Flipped;
            // Rounding happens after the division, so 2.46 mm at 0.1 mm per pixel gives 24.6,
            // which becomes 25 pixels.
            me.RelativeOffset = new System.Drawing.Point((int)System.Math.Round(settings.RelativeOffsetMM.X / resolution), (int)System.Math.Round(settings.RelativeOffsetMM.Y / resolution));
        }


    }

    public class ValidationSystemSettings
    {
        public int Version => 1;

#region shared
        public double ReferenceRotationPixels { get; private set; }
        public int Rotation { get; set; }
        public bool Flipped { get; set; }
        public double VerticalStretch { get; set; } = 1.0f;
        public double HorizontalStretch { get; set; } = 1.0f;
        public Point RelativeOffsetMM { get; set; }

#endregion
        public int BlinkTimerIndex { get; set; } = 1;

        public void Assign(LocationSettings settings)
        {
            ReferenceRotationPixels = settings.TransformationSettings.ReferenceRotationPixels;
            VerticalStretch = settings.TransformationSettings.VerticalStretch;
            HorizontalStretch = settings.TransformationSettings.HorizontalStretch;
            Rotation = settings.TransformationSettings.Rotation;
            Flipped = settings.TransformationSettings.Flipped;
            // Both axes use ResolutionX, so one millimetres-per-pixel scale applies horizontally
            // and vertically.
            RelativeOffsetMM = new Point(settings.RelativeOffset.X * settings.TransformationSettings.ResolutionX,
                settings.RelativeOffset.Y * settings.TransformationSettings.ResolutionX);
        }
    }
}
