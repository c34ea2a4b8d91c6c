using System;
using System.Collections.Generic;
using System.Drawing;
using System.Linq;

namespace Brilato.Core.ImageProcessing
{
    /// <summary>
    /// A set of pixels of an image, kept as runs: per row the pieces of consecutive pixels that
    /// belong to it (row, first column, length), rows top to bottom and runs left to right. The
    /// zone editor's magic wand gives its selection as a region, which an undo command then
    /// paints into the zone map.
    /// </summary>
    public class Region
    {
        private readonly List<Run> m_Runs;

        /// <summary>
        /// An empty region.
        /// </summary>
        public Region()
        {
            m_Runs = new List<Run>();
        }

        private Region(List<Run> runs)
        {
            m_Runs = runs;
        }

        /// <summary>
        /// The pixels of a width by height mask (one byte per pixel, rows packed) that are not
        /// zero, placed with the mask's top left corner at offset.
        /// </summary>
        public static Region FromMask(byte[] mask, int width, int height, Point offset)
        {
            if (mask == null)
                throw new ArgumentNullException(nameof(mask));
            if (mask.Length < width * height)
                throw new ArgumentException($"A mask of {mask.Length} bytes is smaller than {width} x {height}", nameof(mask));

            var runs = new List<Run>();
            for (int y = 0; y < height; y++)
            {
                int row = y * width;
                int x = 0;
                while (x < width)
                {
                    if (mask[row + x] == 0)
                    {
                        x++;
                        continue;
                    }

                    int start = x;
                    while (x < width && mask[row + x] != 0)
                        x++;
                    runs.Add(new Run(y + offset.Y, start + offset.X, x - start));
                }
            }

            return new Region(runs);
        }

        public bool IsEmpty => m_Runs.Count == 0;

        /// <summary>
        /// Number of pixels.
        /// </summary>
        public long Area => m_Runs.Sum(r => (long)r.Length);

        /// <summary>
        /// The smallest rectangle holding every pixel; empty for an empty region.
        /// </summary>
        public Rectangle Bounds
        {
            get
            {
                if (IsEmpty)
                    return Rectangle.Empty;
                int left = m_Runs.Min(r => r.X), right = m_Runs.Max(r => r.X + r.Length);
                int top = m_Runs.Min(r => r.Y), bottom = m_Runs.Max(r => r.Y) + 1;
                return Rectangle.FromLTRB(left, top, right, bottom);
            }
        }

        /// <summary>
        /// The same pixels moved by offset.
        /// </summary>
        public Region Offset(Point offset)
        {
            return new Region(m_Runs.Select(r => new Run(r.Y + offset.Y, r.X + offset.X, r.Length)).ToList());
        }

        /// <summary>
        /// Paints every pixel of the region with the brush (no smoothing, whole pixels).
        /// </summary>
        public void Fill(Graphics graphics, Brush brush)
        {
            foreach (Run run in m_Runs)
                graphics.FillRectangle(brush, run.X, run.Y, run.Length, 1);
        }

        public override string ToString()
        {
            return IsEmpty ? "empty region" : $"region of {Area} pixels in {Bounds}";
        }

        /// <summary>
        /// Length consecutive pixels of row Y from column X on.
        /// </summary>
        private struct Run
        {
            public Run(int y, int x, int length)
            {
                Y = y;
                X = x;
                Length = length;
            }

            public int Y { get; }
            public int X { get; }
            public int Length { get; }
        }
    }
}
