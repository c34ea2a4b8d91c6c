using System;
using System.Drawing;

namespace Brilato.Core.ImageProcessing
{
    /// <summary>
    /// Finds the area of a traversing camera image that is best for registration: the part
    /// inside the margins is cut into grid elements, the mean gray value of each is taken, and
    /// the band of element columns (as wide as the search area allows, the middle third of it)
    /// whose elements vary most (the most structure to register on) is the best matching area.
    /// With DoOptimizeXPosition a band nearer the middle is taken when its structure is at most
    /// AllowedQualityLossPercentage below the best. The element means of the area are kept, and
    /// CheckSimilarity compares a later image's with them.
    /// </summary>
    public class AreaDetectAveraging
    {
        private int m_MarginLeft;
        private int m_MarginTop;
        private int m_MarginRight;
        private int m_MarginBottom;
        private Size m_Element = new Size(1, 1);
        private double[] m_ReferenceMeans;

        public bool DoOptimizeXPosition { get; set; }

        public double AllowedQualityLossPercentage { get; set; }

        public AreaDetectAveragingResult Result { get; private set; } = new AreaDetectAveragingResult();

        /// <summary>
        /// The margins of the image that are not searched, the grid element size and the image
        /// size; with reset the result of an earlier Run is forgotten.
        /// </summary>
        public void Initialize(int marginLeft, int marginTop, int marginRight, int marginBottom, Size elementSize, int imageWidth, int imageHeight, bool reset)
        {
            m_MarginLeft = Math.Max(0, marginLeft);
            m_MarginTop = Math.Max(0, marginTop);
            m_MarginRight = Math.Max(0, marginRight);
            m_MarginBottom = Math.Max(0, marginBottom);
            m_Element = new Size(Math.Max(1, elementSize.Width), Math.Max(1, elementSize.Height));
            ImageSize = new Size(imageWidth, imageHeight);
            if (reset)
            {
                Result = new AreaDetectAveragingResult();
                m_ReferenceMeans = null;
            }
        }

        public Size ImageSize { get; private set; }

        /// <summary>
        /// Finds the best matching area of the image (BGRA, stride bytes a row); mask (may be
        /// zero) marks with non-zero bytes the pixels not to use.
        /// </summary>
        public void Run(IntPtr image, IntPtr mask, int stride, int width, int height)
        {
            double[,] means = Means(image, mask, stride, width, height, out int columns, out int rows);
            if (columns == 0 || rows == 0)
            {
                Result = new AreaDetectAveragingResult();
                return;
            }

            int band = Math.Max(1, columns / 3);
            var quality = new double[columns - band + 1];
            int best = 0;
            for (int start = 0; start < quality.Length; start++)
            {
                quality[start] = Variance(means, start, band, rows);
                if (quality[start] > quality[best])
                {
                    best = start;
                }
            }
            if (DoOptimizeXPosition)
            {
                int middle = (quality.Length - 1) / 2;
                double needed = quality[best] * (1 - AllowedQualityLossPercentage / 100.0);
                for (int distance = 0; distance <= quality.Length; distance++)
                {
                    int candidate = quality[Math.Max(0, middle - distance)] >= needed ? Math.Max(0, middle - distance)
                        : quality[Math.Min(quality.Length - 1, middle + distance)] >= needed ? Math.Min(quality.Length - 1, middle + distance) : -1;
                    if (candidate >= 0)
                    {
                        best = candidate;
                        break;
                    }
                }
            }

            Result = new AreaDetectAveragingResult
            {
                BestMatchingArea = new MatchingArea(m_MarginLeft + best * m_Element.Width, m_MarginTop, band * m_Element.Width, rows * m_Element.Height),
                Quality = quality[best]
            };
            m_ReferenceMeans = Band(means, best, band, rows);
        }

        /// <summary>
        /// Correlation (-1 to 1) of the element means of the best matching area in this image
        /// (its first patternHeight rows) with those of the image Run found it in; NaN when there
        /// is no area yet or either is flat.
        /// </summary>
        public double CheckSimilarity(IntPtr image, int stride, int width, int height, int patternHeight)
        {
            if (m_ReferenceMeans == null)
            {
                return double.NaN;
            }
            double[,] means = Means(image, IntPtr.Zero, stride, width, Math.Min(height, m_MarginTop + patternHeight + m_MarginBottom), out int columns, out int rows);
            MatchingArea area = Result.BestMatchingArea;
            int first = (area.X - m_MarginLeft) / m_Element.Width;
            int band = area.Width / m_Element.Width;
            if (first + band > columns || rows == 0)
            {
                return double.NaN;
            }
            double[] current = Band(means, first, band, rows);
            int n = Math.Min(current.Length, m_ReferenceMeans.Length);
            double ma = 0, mb = 0;
            for (int i = 0; i < n; i++)
            {
                ma += current[i];
                mb += m_ReferenceMeans[i];
            }
            ma /= n;
            mb /= n;
            double ab = 0, aa = 0, bb = 0;
            for (int i = 0; i < n; i++)
            {
                ab += (current[i] - ma) * (m_ReferenceMeans[i] - mb);
                aa += (current[i] - ma) * (current[i] - ma);
                bb += (m_ReferenceMeans[i] - mb) * (m_ReferenceMeans[i] - mb);
            }
            return aa == 0 || bb == 0 ? double.NaN : ab / Math.Sqrt(aa * bb);
        }

        private unsafe double[,] Means(IntPtr image, IntPtr mask, int stride, int width, int height, out int columns, out int rows)
        {
            columns = Math.Max(0, (width - m_MarginLeft - m_MarginRight) / m_Element.Width);
            rows = Math.Max(0, (height - m_MarginTop - m_MarginBottom) / m_Element.Height);
            var means = new double[columns, rows];
            byte* pixels = (byte*)image.ToPointer();
            byte* masked = mask == IntPtr.Zero ? null : (byte*)mask.ToPointer();
            for (int c = 0; c < columns; c++)
            {
                for (int r = 0; r < rows; r++)
                {
                    double sum = 0;
                    int count = 0;
                    for (int y = 0; y < m_Element.Height; y++)
                    {
                        long row = (long)(m_MarginTop + r * m_Element.Height + y) * stride;
                        for (int x = 0; x < m_Element.Width; x++)
                        {
                            long i = row + (m_MarginLeft + c * m_Element.Width + x) * 4L;
                            if (masked != null && masked[i] != 0)
                            {
                                continue;
                            }
                            sum += (pixels[i] + pixels[i + 1] + pixels[i + 2]) / 3.0;
                            count++;
                        }
                    }
                    means[c, r] = count > 0 ? sum / count : 0;
                }
            }
            return means;
        }

        private static double Variance(double[,] means, int first, int band, int rows)
        {
            double[] values = Band(means, first, band, rows);
            double mean = 0;
            foreach (double v in values) mean += v;
            mean /= values.Length;
            double variance = 0;
            foreach (double v in values) variance += (v - mean) * (v - mean);
            return variance / values.Length;
        }

        private static double[] Band(double[,] means, int first, int band, int rows)
        {
            var values = new double[band * rows];
            for (int c = 0; c < band; c++)
            {
                for (int r = 0; r < rows; r++)
                {
                    values[c * rows + r] = means[first + c, r];
                }
            }
            return values;
        }
    }

    public class AreaDetectAveragingResult
    {
        public MatchingArea BestMatchingArea { get; set; }

        /// <summary>
        /// Variance of the element means of the best matching area.
        /// </summary>
        public double Quality { get; set; }
    }

    /// <summary>
    /// An area of an image in pixels.
    /// </summary>
    public struct MatchingArea
    {
        public MatchingArea(int x, int y, int width, int height)
        {
            X = x;
            Y = y;
            Width = width;
            Height = height;
        }

        public int X { get; }
        public int Y { get; }
        public int Width { get; }
        public int Height { get; }

        public int MidX() => X + Width / 2;
    }
}
