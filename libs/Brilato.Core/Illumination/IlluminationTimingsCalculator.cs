using System;

namespace Brilato.Core.Illumination
{
    /// <summary>
    /// Converts between the time spans of the illumination settings and the microsecond values
    /// the cameras and the FPGA take.
    /// </summary>
    public class IlluminationTimingsCalculator
    {
        private const double TicksPerMicrosecond = TimeSpan.TicksPerMillisecond / 1000.0;

        public static IlluminationTimingsCalculator Instance { get; } = new IlluminationTimingsCalculator();

        private IlluminationTimingsCalculator()
        {
        }

        /// <summary>
        /// Microseconds of timeSpan, fractions kept: a tick is 0.1 µs, so 102 ticks give 10.2.
        /// </summary>
        public double ToMicrons(TimeSpan timeSpan)
        {
            return timeSpan.Ticks / TicksPerMicrosecond;
        }

        /// <summary>
        /// Time span of the given microseconds, rounded to whole ticks (0.1 µs).
        /// </summary>
        public TimeSpan FromMicrons(double microns)
        {
            return TimeSpan.FromTicks((long)Math.Round(microns * TicksPerMicrosecond));
        }
    }
}
