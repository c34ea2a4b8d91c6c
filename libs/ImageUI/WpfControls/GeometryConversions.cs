using System;

namespace ImageUI.WpfControls
{
    /// <summary>
    /// Conversions between the WPF types (System.Windows) the image views work in and the GDI+
    /// types (System.Drawing) of the bitmaps. Coordinates are rounded to whole pixels.
    /// </summary>
    public static class GeometryConversions
    {
        public static System.Drawing.Point ToGdiPoint(this System.Windows.Point point)
        {
            return new System.Drawing.Point((int)Math.Round(point.X), (int)Math.Round(point.Y));
        }

        public static System.Drawing.Point ToGdiPoint(this System.Windows.Vector vector)
        {
            return new System.Drawing.Point((int)Math.Round(vector.X), (int)Math.Round(vector.Y));
        }

        public static System.Drawing.Rectangle ToGdiRectangle(this System.Windows.Rect rect)
        {
            if (rect.IsEmpty)
            {
                return System.Drawing.Rectangle.Empty;
            }
            return new System.Drawing.Rectangle((int)Math.Round(rect.X), (int)Math.Round(rect.Y), (int)Math.Round(rect.Width), (int)Math.Round(rect.Height));
        }

        public static System.Windows.Point ToWpfPoint(this System.Drawing.Point point)
        {
            return new System.Windows.Point(point.X, point.Y);
        }

        public static System.Windows.Vector ToVector(this System.Windows.Point point)
        {
            return new System.Windows.Vector(point.X, point.Y);
        }

        public static System.Windows.Media.Color ToWpfColor(this System.Drawing.Color color)
        {
            return System.Windows.Media.Color.FromArgb(color.A, color.R, color.G, color.B);
        }

        /// <summary>
        /// True when the rectangle covers no pixel: no width or no height.
        /// </summary>
        public static bool IsAreaEmpty(this System.Drawing.Rectangle rect)
        {
            return rect.Width <= 0 || rect.Height <= 0;
        }
    }
}
