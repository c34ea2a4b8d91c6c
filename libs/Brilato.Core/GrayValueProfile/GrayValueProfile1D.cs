using System;
using System.Collections.Generic;
using System.Drawing;
using System.Linq;
using System.Runtime.InteropServices;
using Native;
using TubeContracts.Enums;

namespace Brilato.Core.GrayValueProfile
{
    /// <summary>
    /// The gray values along one processing area, one value per pixel in the measuring direction,
    /// with the edges found in it. A processing area is a stack of parallel processing lines: with
    /// MeasurementOrientation.Vertical (vertical edges) the lines are the rows of the area and the
    /// profile runs along x; with Horizontal (horizontal edges) the lines are its columns and the
    /// profile runs along y. The evaluation mode says how the lines make one profile value.
    /// </summary>
    public class GrayValueProfile1D
    {
        private readonly List<GrayValueEdge> m_Edges = new List<GrayValueEdge>();

        public GrayValueProfile1D(double[] values)
        {
            Values = values ?? throw new ArgumentNullException(nameof(values));
        }

        /// <summary>
        /// The profile values, 0 (black) to 255 (white).
        /// </summary>
        public double[] Values { get; private set; }

        public int Length => Values.Length;

        /// <summary>
        /// The edges the last FindEdges found, in profile order.
        /// </summary>
        public IReadOnlyList<GrayValueEdge> Edges => m_Edges;

        /// <summary>
        /// The step an edge needed in the last FindEdges; 0 before.
        /// </summary>
        public int EdgeThreshold { get; private set; }

        /// <summary>
        /// The edge the measurement uses, marked when the profile is drawn; null for none.
        /// </summary>
        public GrayValueEdge SelectedEdge { get; set; }

        /// <summary>
        /// Reads the processing area <paramref name="area"/> (image pixels) of the image and makes
        /// its profile; pixels outside the image count as black. <paramref name="reverse"/> turns
        /// the profile round (for an image shown rotated by 180 degrees).
        /// </summary>
        public static GrayValueProfile1D FromImage(ExclusiveNativeBuffer image, Rectangle area, MeasurementOrientation orientation,
            GrayValueProfileEvaluationMode mode, GrayValueProfileChannelIndex channel, bool reverse)
        {
            byte[] pixels = ReadArea(image, area);
            return FromPixels(pixels, area.Width, area.Height, orientation, mode, channel, reverse);
        }

        /// <summary>
        /// Copies the area of the image as 4 bytes per pixel (B, G, R, A), row by row.
        /// </summary>
        public static byte[] ReadArea(ExclusiveNativeBuffer image, Rectangle area)
        {
            if (area.Width <= 0 || area.Height <= 0)
            {
                return new byte[0];
            }
            var pixels = new byte[area.Width * area.Height * 4];
            IntPtr buffer = Marshal.AllocHGlobal(pixels.Length);
            try
            {
                image.Lock();
                try
                {
                    image.GetRectangle(area, buffer);
                }
                finally
                {
                    image.Unlock();
                }
                Marshal.Copy(buffer, pixels, 0, pixels.Length);
            }
            finally
            {
                Marshal.FreeHGlobal(buffer);
            }
            return pixels;
        }

        /// <summary>
        /// The gray value of the pixel at byte offset <paramref name="index"/> of B, G, R, A pixels
        /// in the channel: gray is 0.299 R + 0.587 G + 0.114 B.
        /// </summary>
        public static double ChannelValue(byte[] pixels, int index, GrayValueProfileChannelIndex channel)
        {
            switch (channel)
            {
                case GrayValueProfileChannelIndex.Red:
                    return pixels[index + 2];
                case GrayValueProfileChannelIndex.Green:
                    return pixels[index + 1];
                case GrayValueProfileChannelIndex.Blue:
                    return pixels[index];
                default:
                    return 0.299 * pixels[index + 2] + 0.587 * pixels[index + 1] + 0.114 * pixels[index];
            }
        }

        /// <summary>
        /// Makes the profile of width × height pixels (B, G, R, A, row by row). Each profile value
        /// combines the processing lines at that position: CenterOnly takes the centre line,
        /// CenterWithAverageOfNeighbors the mean and CenterWithMedianOfNeighbors the median of the
        /// centre line and its two neighbours, AverageOfAll the mean of all lines.
        /// </summary>
        public static GrayValueProfile1D FromPixels(byte[] pixels, int width, int height, MeasurementOrientation orientation,
            GrayValueProfileEvaluationMode mode, GrayValueProfileChannelIndex channel, bool reverse)
        {
            bool alongX = orientation == MeasurementOrientation.Vertical;
            int length = alongX ? width : height;
            int lines = alongX ? height : width;
            var values = new double[Math.Max(0, length)];
            var across = new double[Math.Max(0, lines)];
            for (int p = 0; p < length; p++)
            {
                for (int l = 0; l < lines; l++)
                {
                    int x = alongX ? p : l;
                    int y = alongX ? l : p;
                    across[l] = ChannelValue(pixels, (y * width + x) * 4, channel);
                }
                values[p] = Combine(across, mode);
            }
            if (reverse)
            {
                Array.Reverse(values);
            }
            return new GrayValueProfile1D(values);
        }

        /// <summary>
        /// One profile value of the values of the processing lines at a position.
        /// </summary>
        public static double Combine(double[] lines, GrayValueProfileEvaluationMode mode)
        {
            if (lines.Length == 0)
            {
                return 0;
            }
            int center = lines.Length / 2;
            switch (mode)
            {
                case GrayValueProfileEvaluationMode.CenterOnly:
                    return lines[center];
                case GrayValueProfileEvaluationMode.CenterWithAverageOfNeighbors:
                    return Neighborhood(lines, center).Average();
                case GrayValueProfileEvaluationMode.CenterWithMedianOfNeighbors:
                    double[] sorted = Neighborhood(lines, center).OrderBy(v => v).ToArray();
                    return sorted.Length % 2 == 1 ? sorted[sorted.Length / 2] : (sorted[sorted.Length / 2 - 1] + sorted[sorted.Length / 2]) / 2;
                default:
                    return lines.Average();
            }
        }

        private static IEnumerable<double> Neighborhood(double[] lines, int center)
        {
            for (int i = Math.Max(0, center - 1); i <= Math.Min(lines.Length - 1, center + 1); i++)
            {
                yield return lines[i];
            }
        }

        /// <summary>
        /// Smooths the profile: Gauss with the weights 1 4 6 4 1, Average with the mean of three
        /// neighbouring values; the ends repeat their last value.
        /// </summary>
        public void Filter(GrayValueProfileFilterType filterType)
        {
            double[] kernel;
            switch (filterType)
            {
                case GrayValueProfileFilterType.Gauss:
                    kernel = new[] { 1 / 16.0, 4 / 16.0, 6 / 16.0, 4 / 16.0, 1 / 16.0 };
                    break;
                case GrayValueProfileFilterType.Average:
                    kernel = new[] { 1 / 3.0, 1 / 3.0, 1 / 3.0 };
                    break;
                default:
                    return;
            }
            int half = kernel.Length / 2;
            var filtered = new double[Values.Length];
            for (int i = 0; i < Values.Length; i++)
            {
                double sum = 0;
                for (int k = 0; k < kernel.Length; k++)
                {
                    int j = Math.Max(0, Math.Min(Values.Length - 1, i + k - half));
                    sum += kernel[k] * Values[j];
                }
                filtered[i] = sum;
            }
            Values = filtered;
        }

        /// <summary>
        /// Finds the edges: runs of neighbouring differences of one sign that each change by at
        /// least <paramref name="minimumGradientPerEdgePixel"/> (at least 1) and together by at
        /// least <paramref name="edgeThreshold"/>. Centroid places an edge at the mean of its
        /// differences' positions weighted by their size; InflectionPoint at its steepest
        /// difference, refined by a parabola through it and its neighbours. Example: 0 0 100 200
        /// 200 has one rising edge of 200 at 2.0.
        /// </summary>
        public IReadOnlyList<GrayValueEdge> FindEdges(int edgeThreshold, int minimumGradientPerEdgePixel, GrayValueProfilePreciseEdgeDetectionMethod method)
        {
            m_Edges.Clear();
            EdgeThreshold = edgeThreshold;
            SelectedEdge = null;
            int minimumGradient = Math.Max(1, minimumGradientPerEdgePixel);
            int n = Values.Length - 1;
            int i = 0;
            while (i < n)
            {
                double g = Values[i + 1] - Values[i];
                if (Math.Abs(g) < minimumGradient)
                {
                    i++;
                    continue;
                }
                int sign = Math.Sign(g);
                int start = i;
                while (i < n)
                {
                    double d = Values[i + 1] - Values[i];
                    if (Math.Sign(d) != sign || Math.Abs(d) < minimumGradient)
                    {
                        break;
                    }
                    i++;
                }
                int end = i; // differences start .. end - 1
                double step = Math.Abs(Values[end] - Values[start]);
                if (step >= edgeThreshold)
                {
                    m_Edges.Add(new GrayValueEdge(EdgePosition(start, end, method), sign, step));
                }
            }
            return m_Edges;
        }

        private double Difference(int i)
        {
            return i >= 0 && i + 1 < Values.Length ? Math.Abs(Values[i + 1] - Values[i]) : 0;
        }

        private double EdgePosition(int start, int end, GrayValueProfilePreciseEdgeDetectionMethod method)
        {
            if (method == GrayValueProfilePreciseEdgeDetectionMethod.InflectionPoint)
            {
                int steepest = start;
                for (int k = start; k < end; k++)
                {
                    if (Difference(k) > Difference(steepest))
                    {
                        steepest = k;
                    }
                }
                double a = Difference(steepest - 1), b = Difference(steepest), c = Difference(steepest + 1);
                double denominator = a - 2 * b + c;
                double offset = denominator < 0 ? Math.Max(-0.5, Math.Min(0.5, (a - c) / (2 * denominator))) : 0;
                return steepest + 0.5 + offset;
            }

            double weighted = 0, total = 0;
            for (int k = start; k < end; k++)
            {
                weighted += (k + 0.5) * Difference(k);
                total += Difference(k);
            }
            return total > 0 ? weighted / total : (start + end) / 2.0;
        }

        /// <summary>
        /// The found edge nearest to <paramref name="position"/>, of that polarity when
        /// <paramref name="polarity"/> is not 0; the higher step wins between two as near; null
        /// when there is none.
        /// </summary>
        public GrayValueEdge NearestEdge(double position, int polarity)
        {
            return m_Edges.Where(e => polarity == 0 || e.Polarity == polarity)
                .OrderBy(e => Math.Abs(e.Position - position))
                .ThenByDescending(e => e.Step)
                .FirstOrDefault();
        }
    }
}
