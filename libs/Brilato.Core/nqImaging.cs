using System;
using System.Linq;
using Native;

namespace Brilato.Core
{
    /// <summary>
    /// Moves the camera stripes (BGRA pixels, rows without padding) into the stripe ring buffer,
    /// the cameras side by side: camera i fills the columns i * (buffer width / cameras) on, from
    /// its own top line for the rows of a stripe (GD.Settings.CameraStripeHeight_lines). In turbo
    /// mode a camera delivers every second line only, and each of its lines fills two rows.
    /// </summary>
    public static class nqImaging
    {
        public static void CopyStripes(ExclusiveNativeSnapshootBuffer buffer, long[] topLines, IntPtr[] stripes, bool turbo)
        {
            Copy(buffer, topLines, stripes, turbo, null);
        }

        /// <summary>
        /// Like CopyStripes, each colour scaled by the camera's white balance gain (the GD.Memory
        /// buffer filled last, the shadow one when GD.Production.UseWhiteBalanceShadowBuffer says
        /// so; the same pixel of each stripe row; 128 is a gain of 1).
        /// </summary>
        public static void CopyStripesWithWhiteBalance(ExclusiveNativeSnapshootBuffer buffer, long[] topLines, IntPtr[] stripes, bool turbo)
        {
            Copy(buffer, topLines, stripes, turbo, GD.Memory.WhiteBalanceBuffer.Select((main, i) => GD.Production.UseWhiteBalanceShadowBuffer[i] ? GD.Memory.WhiteBalanceShadowBuffer[i] : main).ToArray());
        }

        /// <summary>
        /// Fills a stripe width pixels wide and height rows high with a test pattern: squares of
        /// size pixels (at least 1), alternately white and black, like a chess board.
        /// </summary>
        public static unsafe void FillStripe(IntPtr stripe, int width, int size, int height)
        {
            var pixels = (int*)stripe.ToPointer();
            size = Math.Max(1, size);
            for (int y = 0; y < height; y++)
            {
                for (int x = 0; x < width; x++)
                {
                    pixels[(long)y * width + x] = ((x / size + y / size) & 1) == 0 ? unchecked((int)0xFFFFFFFF) : unchecked((int)0xFF000000);
                }
            }
        }

        private static unsafe void Copy(ExclusiveNativeSnapshootBuffer buffer, long[] topLines, IntPtr[] stripes, bool turbo, ExclusiveNativeBuffer[] gains)
        {
            int cameras = stripes.Length;
            int stripeWidth = buffer.Width / cameras;
            int rows = GD.Settings.CameraStripeHeight_lines;
            byte* target = (byte*)buffer.MemoryPtr.ToPointer();
            for (int camera = 0; camera < cameras; camera++)
            {
                byte* source = (byte*)stripes[camera].ToPointer();
                ExclusiveNativeBuffer gain = gains != null && camera < gains.Length ? gains[camera] : null;
                byte* gainRow = gain != null ? (byte*)gain.MemoryPtr.ToPointer() : null;
                for (int row = 0; row < rows; row++)
                {
                    int sourceRow = turbo ? row / 2 : row;
                    byte* from = source + (long)sourceRow * stripeWidth * 4;
                    byte* to = target + buffer.ApplyOffset(topLines[camera], row) * buffer.Stride + (long)camera * stripeWidth * 4;
                    if (gainRow == null)
                    {
                        Buffer.MemoryCopy(from, to, stripeWidth * 4, stripeWidth * 4);
                        continue;
                    }
                    for (int i = 0; i < stripeWidth * 4; i++)
                    {
                        to[i] = (i & 3) == 3 || i >= gain.Stride ? from[i] : (byte)Math.Min(255, from[i] * gainRow[i] / 128);
                    }
                }
            }
        }
    }

    /// <summary>
    /// Grey morphology on the colour channels of a BGRA buffer, each channel on its own, over 3
    /// by 3 pixels: erosion takes the smallest value round a pixel, dilation the largest.
    /// </summary>
    public static class nqMorph
    {
        public static void ErodeRawRGBChannels(ExclusiveNativeBuffer source, ExclusiveNativeBuffer target)
        {
            Morph(source, target, false);
        }

        public static void DilateRawRGBChannels(ExclusiveNativeBuffer source, ExclusiveNativeBuffer target)
        {
            Morph(source, target, true);
        }

        /// <summary>
        /// The same on each of the red, green and blue buffers of source into those of target.
        /// </summary>
        public static void ErodeRawRGBChannels(nqRGBBuffers source, nqRGBBuffers target)
        {
            Morph(source.R, target.R, false);
            Morph(source.G, target.G, false);
            Morph(source.B, target.B, false);
        }

        public static void DilateRawRGBChannels(nqRGBBuffers source, nqRGBBuffers target)
        {
            Morph(source.R, target.R, true);
            Morph(source.G, target.G, true);
            Morph(source.B, target.B, true);
        }

        private static unsafe void Morph(ExclusiveNativeBuffer source, ExclusiveNativeBuffer target, bool dilate)
        {
            int width = source.ColumnsInUse;
            int height = source.RowsInUse;
            target.ColumnsInUse = width;
            target.RowsInUse = height;
            byte* from = (byte*)source.MemoryPtr.ToPointer();
            byte* to = (byte*)target.MemoryPtr.ToPointer();
            for (int y = 0; y < height; y++)
            {
                byte* targetRow = to + target.ApplyOffset(target.TopLine, y) * target.Stride;
                for (int x = 0; x < width; x++)
                {
                    for (int c = 0; c < 4; c++)
                    {
                        int value = dilate ? 0 : 255;
                        for (int dy = Math.Max(0, y - 1); dy <= Math.Min(height - 1, y + 1); dy++)
                        {
                            byte* row = from + source.ApplyOffset(source.TopLine, dy) * source.Stride;
                            for (int dx = Math.Max(0, x - 1); dx <= Math.Min(width - 1, x + 1); dx++)
                            {
                                value = dilate ? Math.Max(value, row[dx * 4 + c]) : Math.Min(value, row[dx * 4 + c]);
                            }
                        }
                        targetRow[x * 4 + c] = c == 3 ? (byte)0xFF : (byte)value;
                    }
                }
            }
        }
    }
}
