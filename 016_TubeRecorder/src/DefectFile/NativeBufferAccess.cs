using System;
using Native;

namespace TubeRecorder.DefectFile
{
    /// <summary>
    /// Pixel addresses in an ExclusiveNativeBuffer (4 bytes per pixel), counting rows from its
    /// TopLine and wrapping round a ring.
    /// </summary>
    public static class NativeBufferAccess
    {
        /// <summary>
        /// Address of pixel x, y, or IntPtr.Zero when it lies outside the buffer.
        /// </summary>
        public static IntPtr PixelAddress(ExclusiveNativeBuffer aBuffer, int x, int y)
        {
            if (x < 0 || x >= aBuffer.Width)
            {
                return IntPtr.Zero;
            }

            var row = aBuffer.TopLine + y;
            if (aBuffer.IsCircular)
            {
                row %= aBuffer.Height;
                if (row < 0)
                {
                    row += aBuffer.Height;
                }
            }
            else if (row < 0 || row >= aBuffer.Height)
            {
                return IntPtr.Zero;
            }

            return new IntPtr(aBuffer.MemoryPtr.ToInt64() + row * aBuffer.Stride + (long) x * aBuffer.BytesPerPixel);
        }
    }
}
