using System;
using Native;

namespace nqEdgeDetect
{
    /// <summary>
    /// The work buffers of nqEdgeMath for one image size and search area (SetParams), kept so
    /// that every frame of the traversing camera reuses them.
    /// </summary>
    public class nqEdgeMathTemplate
    {
        public static nqEdgeMathTemplate Instance { get; } = new nqEdgeMathTemplate();

        private string m_Key;

        /// <summary>
        /// The shrunk gray image (log values), its horizontal and vertical log differences.
        /// </summary>
        public double[] MorphBuffers { get; private set; } = new double[0];
        public double[] ChannelBuffers { get; private set; } = new double[0];
        public double[] TempBuffer { get; private set; } = new double[0];

        /// <summary>
        /// Edge strength summed per shrunk column (Xsums) and row (Ysums).
        /// </summary>
        public double[] Xsums { get; private set; } = new double[0];
        public double[] Ysums { get; private set; } = new double[0];

        /// <summary>
        /// Log of every gray value 0 to 255.
        /// </summary>
        public double[] Lookup { get; } = new double[256];

        /// <summary>
        /// Weight of each shrunk column and row: 1 between the fractions from and to of the
        /// search area, falling off linearly to 0 at its edges.
        /// </summary>
        public double[] Weight_x { get; private set; } = new double[0];
        public double[] Weight_y { get; private set; } = new double[0];

        public nqEdgeMathTemplate()
        {
            for (int i = 0; i < Lookup.Length; i++)
            {
                Lookup[i] = Math.Log(i + 1);
            }
        }

        /// <summary>
        /// Sizes the buffers for an image of width by height pixels shrunk to at most size
        /// pixels across, searched inside the margins left, top, right and bottom.
        /// </summary>
        public void SetParams(int width, int height, int size, int left, int top, int right, int bottom, double from, double to)
        {
            string key = $"{width} {height} {size} {left} {top} {right} {bottom} {from} {to}";
            if (key == m_Key)
            {
                return;
            }
            m_Key = key;
            int factor = nqEdgeMath.ShrinkFactor(width - left - right, size);
            int columns = Math.Max(1, (width - left - right) / factor);
            int rows = Math.Max(1, (height - top - bottom) / factor);
            MorphBuffers = new double[columns * rows];
            ChannelBuffers = new double[columns * rows];
            TempBuffer = new double[columns * rows];
            Xsums = new double[columns];
            Ysums = new double[rows];
            Weight_x = Weights(columns, from, to);
            Weight_y = Weights(rows, from, to);
        }

        private static double[] Weights(int count, double from, double to)
        {
            var weights = new double[count];
            for (int i = 0; i < count; i++)
            {
                double f = (i + 0.5) / count;
                weights[i] = f < from ? f / from : f > to ? (1 - f) / (1 - to) : 1;
            }
            return weights;
        }
    }

    /// <summary>
    /// Finds where the image has the most structure: the gray image inside the margins is shrunk
    /// (mean of factor by factor pixels, so it is at most size pixels across), taken as the log
    /// of its gray values (so edges count by their contrast, not by the brightness), and the
    /// absolute differences of neighbours are summed per column and row, weighted to the middle
    /// of the search area. The result is the pixel position of the strongest column and row.
    /// </summary>
    public static class nqEdgeMath
    {
        internal static int ShrinkFactor(int width, int size)
        {
            return Math.Max(1, (width + size - 1) / Math.Max(1, size));
        }

        public static unsafe void MakeLogFromGrayscale2SSE2_DiffOfLogOfShrink_double(ExclusiveNativeBuffer image, double[] shrunk, double[] diffX, double[] diffY, int size,
            int left, int right, int top, int bottom, ref double maxAbsSum, double[] ySums, double[] xSums, double[] lookup, double[] weightX, double[] weightY,
            ref int resultX, ref int resultY)
        {
            int factor = ShrinkFactor(image.Width - left - right, size);
            int columns = xSums.Length;
            int rows = ySums.Length;
            byte* start = (byte*)image.MemoryPtr.ToPointer();
            for (int r = 0; r < rows; r++)
            {
                for (int c = 0; c < columns; c++)
                {
                    double sum = 0;
                    for (int y = 0; y < factor; y++)
                    {
                        byte* p = start + image.ApplyOffset(image.TopLine, top + r * factor + y) * image.Stride + (long)(left + c * factor) * image.BytesPerPixel;
                        for (int x = 0; x < factor; x++, p += image.BytesPerPixel)
                        {
                            sum += (p[0] + p[1] + p[2]) / 3;
                        }
                    }
                    shrunk[r * columns + c] = lookup[(int)(sum / (factor * factor))];
                }
            }

            Array.Clear(xSums, 0, columns);
            Array.Clear(ySums, 0, rows);
            for (int r = 0; r < rows; r++)
            {
                for (int c = 0; c < columns; c++)
                {
                    int i = r * columns + c;
                    diffX[i] = c + 1 < columns ? Math.Abs(shrunk[i + 1] - shrunk[i]) : 0;
                    diffY[i] = r + 1 < rows ? Math.Abs(shrunk[i + columns] - shrunk[i]) : 0;
                    xSums[c] += diffX[i] * weightY[r];
                    ySums[r] += diffY[i] * weightX[c];
                }
            }

            maxAbsSum = 0;
            int bestColumn = 0;
            for (int c = 0; c < columns; c++)
            {
                if (xSums[c] * weightX[c] > maxAbsSum)
                {
                    maxAbsSum = xSums[c] * weightX[c];
                    bestColumn = c;
                }
            }
            double bestRowSum = -1;
            int bestRow = 0;
            for (int r = 0; r < rows; r++)
            {
                if (ySums[r] * weightY[r] > bestRowSum)
                {
                    bestRowSum = ySums[r] * weightY[r];
                    bestRow = r;
                }
            }
            resultX = left + bestColumn * factor + factor / 2;
            resultY = top + bestRow * factor + factor / 2;
        }
    }
}
