using System;

namespace JalbeNix.Controller.Timing
{
    /// <summary>
    /// The controller takes its flash and exposure times in microseconds; the settings keep them
    /// as time spans (a tick is 0.1 µs).
    /// </summary>
    public static class MicrosecondExtensions
    {
        private const double TicksPerMicrosecond = TimeSpan.TicksPerMillisecond / 1000.0;

        /// <summary>
        /// Microseconds of the time span, fractions kept: 102 ticks give 10.2.
        /// </summary>
        public static double ToMicrons(this TimeSpan timeSpan)
        {
            return timeSpan.Ticks / TicksPerMicrosecond;
        }

        /// <summary>
        /// Whole microseconds of the time span, rounded half to even: 24.5 µs gives 24.
        /// </summary>
        public static int ToRoundedMicrons(this TimeSpan timeSpan)
        {
            return (int)Math.Round(timeSpan.ToMicrons());
        }

        /// <summary>
        /// Time span of the microseconds, rounded to whole ticks.
        /// </summary>
        public static TimeSpan FromMicrons(this double microns)
        {
            return TimeSpan.FromTicks((long)Math.Round(microns * TicksPerMicrosecond));
        }
    }
}
