// Stand-in for Matrix Vision's mvIMPACT Acquire .NET API: a request's image as a System.Drawing bitmap.
using System;
using System.Drawing;
using System.Drawing.Imaging;
using System.Runtime.InteropServices;

namespace mv.impact.acquire
{
    /// <summary>
    /// A copy of a request's image as a 32-bit RGB bitmap (grey images are expanded).
    /// </summary>
    public class RequestBitmapData : IDisposable
    {
        internal unsafe RequestBitmapData(IntPtr data, int width, int height, int bytesPerPixel)
        {
            bitmap = new Bitmap(width, height, PixelFormat.Format32bppRgb);
            var locked = bitmap.LockBits(new Rectangle(0, 0, width, height), ImageLockMode.WriteOnly, PixelFormat.Format32bppRgb);
            try
            {
                for (int y = 0; y < height; y++)
                {
                    byte* source = (byte*)data + (long)y * width * bytesPerPixel;
                    byte* target = (byte*)locked.Scan0 + (long)y * locked.Stride;
                    if (bytesPerPixel == 4)
                    {
                        Buffer.MemoryCopy(source, target, width * 4, width * 4);
                        continue;
                    }

                    for (int x = 0; x < width; x++)
                    {
                        byte v = source[x];
                        target[x * 4] = v;
                        target[x * 4 + 1] = v;
                        target[x * 4 + 2] = v;
                        target[x * 4 + 3] = 255;
                    }
                }
            }
            finally
            {
                bitmap.UnlockBits(locked);
            }
        }

        public Bitmap bitmap { get; private set; }

        public void Dispose()
        {
            bitmap?.Dispose();
            bitmap = null;
        }
    }
}
