using System;
using System.Windows;
using System.Windows.Media;
using System.Windows.Media.Imaging;

namespace TubeUtilities
{
    /// <summary>
    /// A WPF bitmap whose pixels are written from native image buffers again and again; it is
    /// replaced by a new one only when the size or the pixel format changes (see
    /// nqBufferUtilities). Of the bitmap, UsedPixelWidth by UsedPixelHeight pixels carry the
    /// image; a new bitmap has no used rows until they are set. Made and written on the UI thread.
    /// </summary>
    public class nqDynamicWriteableBitmap
    {
        /// <summary>
        /// A bitmap kept on a height change is made anew when it would be more than this part
        /// higher than needed.
        /// </summary>
        private const double HeightTolerance = 0.25;

        public nqDynamicWriteableBitmap(int width, int height, double dpiX, double dpiY, PixelFormat format, BitmapPalette palette = null)
        {
            Bitmap = new WriteableBitmap(width, height, dpiX, dpiY, format, palette);
            UsedPixelWidth = width;
        }

        /// <summary>
        /// A bitmap of the size, resolution and used part of another, in its own format.
        /// </summary>
        public nqDynamicWriteableBitmap(nqDynamicWriteableBitmap sizeSource, PixelFormat format, BitmapPalette palette)
            : this(sizeSource.PixelWidth, sizeSource.PixelHeight, sizeSource.Bitmap.DpiX, sizeSource.Bitmap.DpiY, format, palette)
        {
            UsedPixelHeight = sizeSource.UsedPixelHeight;
        }

        /// <summary>
        /// The bitmap to show.
        /// </summary>
        public BitmapSource Source => Bitmap;

        public int PixelWidth => Bitmap.PixelWidth;

        public int PixelHeight => Bitmap.PixelHeight;

        public int UsedPixelWidth { get; private set; }

        public int UsedPixelHeight { get; set; }

        internal WriteableBitmap Bitmap { get; private set; }

        /// <summary>
        /// True when the bitmap has this size, format and palette.
        /// </summary>
        internal bool Fits(int width, int height, PixelFormat format, BitmapPalette palette)
        {
            return Bitmap.PixelWidth == width && Bitmap.PixelHeight == height && Bitmap.Format == format && Bitmap.Palette == palette;
        }

        /// <summary>
        /// Makes the bitmap anew for an image of width by height pixels when its width or format
        /// differs, or its height is too low or more than HeightTolerance too high; a kept bitmap
        /// keeps its used rows. True when it was made anew.
        /// </summary>
        public bool ReArrangeWithTolerance(int width, int height, double dpiX, double dpiY, PixelFormat format)
        {
            if (Bitmap.PixelWidth == width && Bitmap.Format == format && height <= Bitmap.PixelHeight && height >= Bitmap.PixelHeight * (1 - HeightTolerance))
            {
                return false;
            }
            Bitmap = new WriteableBitmap(width, height, dpiX, dpiY, format, null);
            UsedPixelWidth = width;
            UsedPixelHeight = 0;
            return true;
        }

        /// <summary>
        /// Gives the bitmap the size, resolution and used part of another, in its own format; true
        /// when it was made anew.
        /// </summary>
        public bool ReArrangeToSize(nqDynamicWriteableBitmap sizeSource, PixelFormat format, BitmapPalette palette)
        {
            UsedPixelWidth = sizeSource.UsedPixelWidth;
            UsedPixelHeight = sizeSource.UsedPixelHeight;
            if (Fits(sizeSource.PixelWidth, sizeSource.PixelHeight, format, palette))
            {
                return false;
            }
            Bitmap = new WriteableBitmap(sizeSource.PixelWidth, sizeSource.PixelHeight, sizeSource.Bitmap.DpiX, sizeSource.Bitmap.DpiY, format, palette);
            return true;
        }

        /// <summary>
        /// Sets every byte of the bitmap to zero (black, or palette entry 0).
        /// </summary>
        public unsafe void FillWithZero()
        {
            Bitmap.Lock();
            try
            {
                // Rows are whole multiples of 4 bytes; eight are cleared at a time, then the rest.
                long length = (long)Bitmap.BackBufferStride * Bitmap.PixelHeight;
                long* words = (long*)Bitmap.BackBuffer;
                for (long i = 0; i < length / 8; i++)
                {
                    words[i] = 0;
                }
                byte* pixels = (byte*)Bitmap.BackBuffer;
                for (long i = length / 8 * 8; i < length; i++)
                {
                    pixels[i] = 0;
                }
                Bitmap.AddDirtyRect(new Int32Rect(0, 0, Bitmap.PixelWidth, Bitmap.PixelHeight));
            }
            finally
            {
                Bitmap.Unlock();
            }
        }
    }
}
