// Stand-in for Matrix Vision's native mvDeviceManager driver: the test pattern the simulated sensor sees.
using System;

namespace mvDeviceManager
{
    /// <summary>
    /// Fills a frame with a moving diagonal ramp: the value of a pixel is (sensor column +
    /// sensor row + frame number) mod 256, so AOI offsets, mirroring and every new frame show
    /// in the data. Colour frames carry the ramp phase-shifted in red, green and blue.
    /// </summary>
    internal sealed class FramePattern
    {
        private byte[] ascending = new byte[0];
        private byte[] descending = new byte[0];
        private int rampBytesPerPixel;

        /// <summary>
        /// Writes one frame of the given geometry to target, which must hold
        /// Width * Height * BytesPerPixel bytes.
        /// </summary>
        public unsafe void Fill(IntPtr target, FrameGeometry g, long frameNr)
        {
            int bpp = g.BytesPerPixel;
            PrepareRamps(g.Width, bpp);
            int lineBytes = g.Width * bpp;
            fixed (byte* asc = ascending, desc = descending)
            {
                for (int y = 0; y < g.Height; y++)
                {
                    int outputRow = g.MirrorY ? g.Height - 1 - y : y;
                    long sensorRow = (long)(g.OffsetY + outputRow) * g.DecimationVertical;
                    long phase = sensorRow + frameNr;
                    byte* source;
                    if (!g.MirrorX)
                    {
                        // Pixel x shows column OffsetX + x.
                        source = asc + ((g.OffsetX + phase) & 255) * bpp;
                    }
                    else
                    {
                        // Pixel x shows column OffsetX + Width - 1 - x.
                        source = desc + ((-(g.OffsetX + g.Width - 1 + phase)) & 255) * bpp;
                    }

                    Buffer.MemoryCopy(source, (byte*)target + (long)y * lineBytes, lineBytes, lineBytes);
                }
            }
        }

        private void PrepareRamps(int width, int bpp)
        {
            int pixels = width + 256;
            if (rampBytesPerPixel == bpp && ascending.Length >= pixels * bpp)
            {
                return;
            }

            ascending = new byte[pixels * bpp];
            descending = new byte[pixels * bpp];
            for (int i = 0; i < pixels; i++)
            {
                SetPixel(ascending, i, bpp, (byte)i);
                SetPixel(descending, i, bpp, (byte)(-i));
            }

            rampBytesPerPixel = bpp;
        }

        private static void SetPixel(byte[] ramp, int i, int bpp, byte v)
        {
            if (bpp == 1)
            {
                ramp[i] = v;
                return;
            }

            // RGBx888Packed: blue, green, red and an unused byte in memory order.
            ramp[i * 4] = (byte)(v + 170);
            ramp[i * 4 + 1] = (byte)(v + 85);
            ramp[i * 4 + 2] = v;
            ramp[i * 4 + 3] = 255;
        }
    }
}
