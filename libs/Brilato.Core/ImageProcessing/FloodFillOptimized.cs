using System;
using System.Collections.Generic;
using System.Drawing;
using NLog;

namespace Brilato.Core.ImageProcessing
{
    /// <summary>
    /// Scan-line flood fill: marks the region of pixels connected to Seed (left, right, up, down)
    /// whose colour differs from the seed's by at most Threshold in every channel (alpha
    /// included). The result holds 255 for every filled pixel and 0 for the others (a colour
    /// result: opaque white and transparent black). With HandleTransparencyAsBackground all fully
    /// transparent pixels are alike whatever their colour, and never like an opaque pixel.
    /// </summary>
    public class FloodFillOptimized : ImageTask
    {
        private static Logger log = LogManager.GetCurrentClassLogger();

        public FloodFillOptimized(Point seed, byte threshold)
        {
            Seed = seed;
            Threshold = threshold;
        }

        public Point Seed { get; set; }

        public byte Threshold { get; set; }

        public bool HandleTransparencyAsBackground { get; set; }

        protected override void Process(ImagePointer source, ImagePointer result, Rectangle roi)
        {
            WriteMask(result, roi, Fill(source, roi));
        }

        /// <summary>
        /// The filled pixels of roi, one byte each (255 filled), row after row.
        /// </summary>
        protected unsafe byte[] Fill(ImagePointer source, Rectangle roi)
        {
            var filled = new byte[roi.Width * roi.Height];
            if (!roi.Contains(Seed))
            {
                log.Warn("Flood fill seed {0} lies outside {1}", Seed, roi);
                return filled;
            }

            int bytesPerPixel = source.BytesPerPixel;
            int seedColor = ReadArgb(source.GetLocationPointer(Seed), bytesPerPixel);
            bool seedTransparent = IsTransparent(seedColor, bytesPerPixel);

            bool Matches(int x, int y)
            {
                if (filled[(y - roi.Top) * roi.Width + x - roi.Left] != 0)
                    return false;
                int color = ReadArgb(source.GetLocationPointer(new Point(x, y)), bytesPerPixel);
                bool transparent = IsTransparent(color, bytesPerPixel);
                if (seedTransparent || transparent)
                    return seedTransparent && transparent;
                for (int shift = 0; shift < 32; shift += 8)
                {
                    if (Math.Abs(((color >> shift) & 0xFF) - ((seedColor >> shift) & 0xFF)) > Threshold)
                        return false;
                }
                return true;
            }

            var stack = new Stack<Point>();
            stack.Push(Seed);
            while (stack.Count > 0)
            {
                var point = stack.Pop();
                if (!Matches(point.X, point.Y))
                    continue;

                // The whole run of matching pixels on this row, then the runs above and below it.
                int left = point.X, right = point.X;
                while (left > roi.Left && Matches(left - 1, point.Y))
                    left--;
                while (right < roi.Right - 1 && Matches(right + 1, point.Y))
                    right++;
                for (int x = left; x <= right; x++)
                    filled[(point.Y - roi.Top) * roi.Width + x - roi.Left] = 255;

                foreach (int y in new[] { point.Y - 1, point.Y + 1 })
                {
                    if (y < roi.Top || y >= roi.Bottom)
                        continue;
                    bool inRun = false;
                    for (int x = left; x <= right; x++)
                    {
                        bool matches = Matches(x, y);
                        if (matches && !inRun)
                            stack.Push(new Point(x, y));
                        inRun = matches;
                    }
                }
            }

            return filled;
        }

        private bool IsTransparent(int argb, int bytesPerPixel)
        {
            return HandleTransparencyAsBackground && bytesPerPixel > 1 && Alpha(argb) == 0;
        }

        /// <summary>
        /// Writes the mask of roi into the result: 255 (opaque white) where filled, 0 elsewhere.
        /// </summary>
        protected unsafe void WriteMask(ImagePointer result, Rectangle roi, byte[] filled)
        {
            for (int y = roi.Top; y < roi.Bottom; y++)
            {
                byte* to = result.GetLocationPointer(new Point(roi.Left, y));
                for (int x = 0; x < roi.Width; x++)
                {
                    bool set = filled[(y - roi.Top) * roi.Width + x] != 0;
                    WriteArgb(to, result.BytesPerPixel, set ? -1 : 0);
                    to += result.BytesPerPixel;
                }
            }
        }
    }
}
