using System;
using System.Runtime.InteropServices;
using System.Windows;
using System.Windows.Media;
using System.Windows.Media.Imaging;
using Native;

namespace TubeUtilities
{
    /// <summary>
    /// Turns the image in a native buffer (4 bytes per pixel: B, G, R, A) into a WPF bitmap. The
    /// bitmap shows the buffer's used part (ColumnsInUse by RowsInUse) from the given first row
    /// on; the bitmap passed in is written again when it has the right size and format, else a
    /// new one takes its place.
    /// </summary>
    public static class nqBufferUtilities
    {
        /// <summary>
        /// An 8-bit image of the buffer's blue bytes, coloured by the palette (e.g. a defect mask:
        /// 255 where a defect is).
        /// </summary>
        public static void Create8BitIndexedImage(ExclusiveNativeBuffer buffer, BitmapPalette palette, ref nqDynamicWriteableBitmap bitmap, int dpiX, int dpiY, int firstRow)
        {
            int width = buffer.ColumnsInUse;
            int height = buffer.RowsInUse - firstRow;
            if (width <= 0 || height <= 0)
                return;

            Prepare(ref bitmap, width, height, dpiX, dpiY, PixelFormats.Indexed8, palette);
            var pixels = new byte[width * height];
            buffer.Lock();
            try
            {
                var row = new byte[width * buffer.BytesPerPixel];
                for (int y = 0; y < height; y++)
                {
                    Marshal.Copy(RowAddress(buffer, firstRow + y), row, 0, row.Length);
                    for (int x = 0; x < width; x++)
                        pixels[y * width + x] = row[x * buffer.BytesPerPixel];
                }
            }
            finally
            {
                buffer.Unlock();
            }
            bitmap.Bitmap.WritePixels(new Int32Rect(0, 0, width, height), pixels, width, 0);
        }

        /// <summary>
        /// A colour image of the buffer (its alpha bytes are not used).
        /// </summary>
        public static void CreateBgr32Image(ExclusiveNativeBuffer buffer, ref nqDynamicWriteableBitmap bitmap, int dpiX, int dpiY, int firstRow)
        {
            int width = buffer.ColumnsInUse;
            int height = buffer.RowsInUse - firstRow;
            if (width <= 0 || height <= 0)
                return;

            Prepare(ref bitmap, width, height, dpiX, dpiY, PixelFormats.Bgr32, null);
            buffer.Lock();
            try
            {
                if (buffer.TopLine + firstRow + height <= buffer.Height)
                {
                    bitmap.Bitmap.WritePixels(new Int32Rect(0, 0, width, height), RowAddress(buffer, firstRow), buffer.Stride * height, buffer.Stride);
                }
                else
                {
                    // The used rows of a circular buffer wrap around its end.
                    for (int y = 0; y < height; y++)
                        bitmap.Bitmap.WritePixels(new Int32Rect(0, y, width, 1), RowAddress(buffer, firstRow + y), buffer.Stride, buffer.Stride);
                }
            }
            finally
            {
                buffer.Unlock();
            }
        }

        /// <summary>
        /// Writes width by height pixels of the buffer from column left and row top into the
        /// (Bgr32) bitmap, from its row registrationY on; rows that fall outside the bitmap are
        /// left out. The caller holds the buffer's lock.
        /// </summary>
        public static void WritePixels4Bpp(this ExclusiveNativeBuffer buffer, ref nqDynamicWriteableBitmap bitmap, int left, int top, int width, int height, int registrationY)
        {
            WritePixels(buffer, bitmap, left, top, width, height, registrationY, false);
        }

        /// <summary>
        /// Like WritePixels4Bpp into an 8-bit (Indexed8) bitmap: of each pixel the blue byte, the
        /// palette index of a defect mask.
        /// </summary>
        public static void WritePixels1Bpp(this ExclusiveNativeBuffer buffer, ref nqDynamicWriteableBitmap bitmap, int left, int top, int width, int height, int registrationY)
        {
            WritePixels(buffer, bitmap, left, top, width, height, registrationY, true);
        }

        private static unsafe void WritePixels(ExclusiveNativeBuffer buffer, nqDynamicWriteableBitmap bitmap, int left, int top, int width, int height, int registrationY, bool blueOnly)
        {
            WriteableBitmap target = bitmap.Bitmap;
            width = Math.Min(width, target.PixelWidth);
            target.Lock();
            try
            {
                for (int y = 0; y < height; y++)
                {
                    int row = y + registrationY;
                    if (row < 0 || row >= target.PixelHeight)
                        continue;
                    byte* source = (byte*)RowAddress(buffer, top + y) + left * buffer.BytesPerPixel;
                    byte* destination = (byte*)target.BackBuffer + (long)row * target.BackBufferStride;
                    if (!blueOnly)
                    {
                        Buffer.MemoryCopy(source, destination, target.BackBufferStride, width * buffer.BytesPerPixel);
                        continue;
                    }
                    for (int x = 0; x < width; x++)
                        destination[x] = source[x * buffer.BytesPerPixel];
                }
                target.AddDirtyRect(new Int32Rect(0, 0, target.PixelWidth, target.PixelHeight));
            }
            finally
            {
                target.Unlock();
            }
        }

        private static void Prepare(ref nqDynamicWriteableBitmap bitmap, int width, int height, int dpiX, int dpiY, PixelFormat format, BitmapPalette palette)
        {
            if (bitmap == null || !bitmap.Fits(width, height, format, palette))
                bitmap = new nqDynamicWriteableBitmap(width, height, dpiX, dpiY, format, palette);
        }

        /// <summary>
        /// Address of an image row; the rows of a circular buffer continue at its start.
        /// </summary>
        private static IntPtr RowAddress(ExclusiveNativeBuffer buffer, int row)
        {
            long bufferRow = (buffer.TopLine + row) % buffer.Height;
            return buffer.MemoryPtr + (int)(bufferRow * buffer.Stride);
        }
    }
}
