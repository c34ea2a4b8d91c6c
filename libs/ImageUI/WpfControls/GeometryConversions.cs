using System;
using System.Collections.Generic;
using System.Drawing.Imaging;
using System.Linq;
using System.Windows.Media.Imaging;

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

        /// <summary>
        /// The rectangle with its edges rounded to whole pixels, so that it covers the pixels the
        /// WPF rectangle covers most of.
        /// </summary>
        public static System.Drawing.Rectangle ToRoundedGdiRectangle(this System.Windows.Rect rect)
        {
            if (rect.IsEmpty)
            {
                return System.Drawing.Rectangle.Empty;
            }
            return System.Drawing.Rectangle.FromLTRB((int)Math.Round(rect.Left), (int)Math.Round(rect.Top), (int)Math.Round(rect.Right), (int)Math.Round(rect.Bottom));
        }

        public static System.Windows.Rect ToWpfRectangle(this System.Drawing.Rectangle rect)
        {
            return new System.Windows.Rect(rect.X, rect.Y, rect.Width, rect.Height);
        }

        public static System.Windows.Size ToWpfSize(this System.Drawing.Size size)
        {
            return new System.Windows.Size(size.Width, size.Height);
        }

        public static List<System.Windows.Point> ToWpfPointList(this IEnumerable<System.Drawing.Point> points)
        {
            return points.Select(p => p.ToWpfPoint()).ToList();
        }

        /// <summary>
        /// A frozen WPF copy of the bitmap's pixels (96 dpi): 24 and 32 bit bitmaps keep their pixel
        /// format, any other (indexed, 16 bit, ...) is converted to 32 bit with alpha.
        /// </summary>
        public static BitmapSource ToBitmapSource(this System.Drawing.Bitmap bitmap)
        {
            System.Windows.Media.PixelFormat format;
            PixelFormat lockFormat = bitmap.PixelFormat;
            switch (bitmap.PixelFormat)
            {
                case PixelFormat.Format24bppRgb:
                    format = System.Windows.Media.PixelFormats.Bgr24;
                    break;
                case PixelFormat.Format32bppRgb:
                    format = System.Windows.Media.PixelFormats.Bgr32;
                    break;
                case PixelFormat.Format32bppPArgb:
                    format = System.Windows.Media.PixelFormats.Pbgra32;
                    break;
                default:
                    lockFormat = PixelFormat.Format32bppArgb;
                    format = System.Windows.Media.PixelFormats.Bgra32;
                    break;
            }
            var area = new System.Drawing.Rectangle(0, 0, bitmap.Width, bitmap.Height);
            BitmapData data = bitmap.LockBits(area, ImageLockMode.ReadOnly, lockFormat);
            try
            {
                BitmapSource source = BitmapSource.Create(bitmap.Width, bitmap.Height, 96, 96, format, null,
                    data.Scan0, data.Stride * bitmap.Height, data.Stride);
                source.Freeze();
                return source;
            }
            finally
            {
                bitmap.UnlockBits(data);
            }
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

        /// <summary>
        /// True when the rectangle can be drawn: not empty and with a width and height above zero.
        /// </summary>
        public static bool IsValid(this System.Windows.Rect rect)
        {
            return !rect.IsEmpty && rect.Width > 0 && rect.Height > 0;
        }
    }
}
