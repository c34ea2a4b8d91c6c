using System;
using System.Drawing;

namespace Brilato.Core.ImageProcessing
{
    /// <summary>
    /// One piece of work on the pixels of an image, run by Image.RunImageTask: it reads the source
    /// and writes the result (the same image when run in place) inside Roi, and leaves the result
    /// image in ResultImage. Pixels are read as ARGB whatever the format: a grey pixel g is the
    /// opaque colour (g, g, g); written colours become their grey value in a grey image.
    /// </summary>
    public abstract class ImageTask
    {
        /// <summary>
        /// How a colour turns into grey.
        /// </summary>
        public enum ColorToGrayConversionMode
        {
            /// <summary>
            /// The brightness of the colour as it is (ITU-R BT.601 weights 0.299, 0.587, 0.114).
            /// </summary>
            Original
        }

        /// <summary>
        /// The part of the image the task works on; empty: all of it.
        /// </summary>
        public Rectangle Roi { get; set; }

        /// <summary>
        /// The image the last run wrote into.
        /// </summary>
        public Image ResultImage { get; internal set; }

        /// <summary>
        /// Runs Process on the part of Roi that lies inside both images.
        /// </summary>
        internal void Run(ImagePointer source, ImagePointer result)
        {
            var roi = new Rectangle(0, 0, source.Width, source.Height);
            roi.Intersect(new Rectangle(0, 0, result.Width, result.Height));
            if (!Roi.IsEmpty)
                roi.Intersect(Roi);
            if (roi.Width > 0 && roi.Height > 0)
                Process(source, result, roi);
        }

        protected abstract void Process(ImagePointer source, ImagePointer result, Rectangle roi);

        /// <summary>
        /// Copies count bytes of image data from source to destination.
        /// </summary>
        public static void CopyImageData(IntPtr source, IntPtr destination, int count)
        {
            WinApi.memcpy(destination, source, count);
        }

        /// <summary>
        /// overlay laid over background: each colour channel is overlay * alpha + background *
        /// transparency (alpha and transparency usually add up to 1); the result is opaque.
        /// Example: background 100, white overlay, alpha 0.3, transparency 0.7 give 146.
        /// </summary>
        public static Color CalculateOverlayPixel(Color background, Color overlay, double alpha, double transparency)
        {
            return Color.FromArgb(255,
                ToByte(overlay.R * alpha + background.R * transparency),
                ToByte(overlay.G * alpha + background.G * transparency),
                ToByte(overlay.B * alpha + background.B * transparency));
        }

        private static int ToByte(double value)
        {
            return value <= 0 ? 0 : value >= 255 ? 255 : (int)value;
        }

        /// <summary>
        /// The pixel at pixel as ARGB: a grey byte g gives opaque (g, g, g).
        /// </summary>
        internal static unsafe int ReadArgb(byte* pixel, int bytesPerPixel)
        {
            if (bytesPerPixel == 1)
                return unchecked((int)0xFF000000) | (*pixel << 16) | (*pixel << 8) | *pixel;
            return *(int*)pixel;
        }

        /// <summary>
        /// Writes argb to pixel; a grey pixel gets the colour's grey value.
        /// </summary>
        internal static unsafe void WriteArgb(byte* pixel, int bytesPerPixel, int argb)
        {
            if (bytesPerPixel == 1)
                *pixel = Luminance(argb);
            else
                *(int*)pixel = argb;
        }

        /// <summary>
        /// Grey value of the colour, rounded.
        /// </summary>
        internal static byte Luminance(int argb)
        {
            int r = (argb >> 16) & 0xFF, g = (argb >> 8) & 0xFF, b = argb & 0xFF;
            return (byte)((299 * r + 587 * g + 114 * b + 500) / 1000);
        }

        internal static int Alpha(int argb)
        {
            return (argb >> 24) & 0xFF;
        }
    }
}
