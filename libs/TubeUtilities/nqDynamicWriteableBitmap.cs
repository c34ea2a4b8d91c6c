using System.Windows.Media;
using System.Windows.Media.Imaging;

namespace TubeUtilities
{
    /// <summary>
    /// A WPF bitmap whose pixels are written from native image buffers again and again; it is
    /// replaced by a new one only when the size or the pixel format changes (see
    /// nqBufferUtilities). Made and written on the UI thread.
    /// </summary>
    public class nqDynamicWriteableBitmap
    {
        public nqDynamicWriteableBitmap(int width, int height, double dpiX, double dpiY, PixelFormat format, BitmapPalette palette = null)
        {
            Bitmap = new WriteableBitmap(width, height, dpiX, dpiY, format, palette);
        }

        /// <summary>
        /// The bitmap to show.
        /// </summary>
        public BitmapSource Source => Bitmap;

        public int PixelWidth => Bitmap.PixelWidth;

        public int PixelHeight => Bitmap.PixelHeight;

        internal WriteableBitmap Bitmap { get; }

        /// <summary>
        /// True when the bitmap has this size, format and palette.
        /// </summary>
        internal bool Fits(int width, int height, PixelFormat format, BitmapPalette palette)
        {
            return Bitmap.PixelWidth == width && Bitmap.PixelHeight == height && Bitmap.Format == format && Bitmap.Palette == palette;
        }
    }
}
