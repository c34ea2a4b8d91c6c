namespace Brilato.Core.GrayValueProfile
{
    /// <summary>
    /// An edge found in a gray value profile: where the gray values step up or down by at least the
    /// edge threshold.
    /// </summary>
    public class GrayValueEdge
    {
        public GrayValueEdge(double position, int polarity, double step)
        {
            Position = position;
            Polarity = polarity;
            Step = step;
        }

        /// <summary>
        /// Sub-pixel position along the profile, in profile samples: an edge between samples 4 and
        /// 5 lies at 4.5.
        /// </summary>
        public double Position { get; }

        /// <summary>
        /// +1 where the gray values rise along the profile (dark to light), -1 where they fall.
        /// </summary>
        public int Polarity { get; }

        /// <summary>
        /// Height of the step in gray values, always positive.
        /// </summary>
        public double Step { get; }

        public override string ToString()
        {
            return string.Format(System.Globalization.CultureInfo.InvariantCulture, "{0:0.00} ({1}{2:0})", Position, Polarity > 0 ? "+" : "-", Step);
        }
    }
}
