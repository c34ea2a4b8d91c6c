namespace Brilato.Core.ImageProcessing
{
    /// <summary>
    /// Dilation and erosion of a mask (one byte per pixel, 0 not set, else set, rows packed) with
    /// a square of size by size pixels centred on each pixel, done as a row and a column pass.
    /// Near the border only the part of the square inside the mask counts.
    /// </summary>
    internal static class BinaryMorphology
    {
        /// <summary>
        /// A pixel is set when any pixel of its square is.
        /// </summary>
        public static unsafe void Dilate(byte* mask, byte* scratch, int width, int height, int size)
        {
            Pass(mask, scratch, width, height, size / 2, false);
        }

        /// <summary>
        /// A pixel stays set only when all pixels of its square are.
        /// </summary>
        public static unsafe void Erode(byte* mask, byte* scratch, int width, int height, int size)
        {
            Pass(mask, scratch, width, height, size / 2, true);
        }

        private static unsafe void Pass(byte* mask, byte* scratch, int width, int height, int radius, bool all)
        {
            if (radius < 1)
                return;

            // Rows: mask into scratch, counting the set pixels in the sliding window.
            for (int y = 0; y < height; y++)
                Window(mask + (long)y * width, scratch + (long)y * width, width, 1, radius, all);

            // Columns: scratch back into mask.
            for (int x = 0; x < width; x++)
                Window(scratch + x, mask + x, height, width, radius, all);
        }

        private static unsafe void Window(byte* from, byte* to, int count, int step, int radius, bool all)
        {
            int set = 0;
            for (int i = 0; i < radius && i < count; i++)
                set += from[(long)i * step] != 0 ? 1 : 0;

            for (int i = 0; i < count; i++)
            {
                int enter = i + radius, leave = i - radius - 1;
                if (enter < count)
                    set += from[(long)enter * step] != 0 ? 1 : 0;
                if (leave >= 0)
                    set -= from[(long)leave * step] != 0 ? 1 : 0;

                int inside = System.Math.Min(count - 1, i + radius) - System.Math.Max(0, i - radius) + 1;
                to[(long)i * step] = (byte)((all ? set == inside : set > 0) ? 255 : 0);
            }
        }
    }
}
