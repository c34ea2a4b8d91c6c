using System.Diagnostics;

namespace AuxiliaryFunctions.Convert
{
    /// <summary>
    /// Conversions of Stopwatch ticks (Stopwatch.GetTimestamp) to the units the timings are shown
    /// in.
    /// </summary>
    public static class Time
    {
        public static double FromTicksToMicroseconds(double ticks)
        {
            return ticks * 1000000.0 / Stopwatch.Frequency;
        }

        public static double FromTicksToMilliseconds(double ticks)
        {
            return ticks * 1000.0 / Stopwatch.Frequency;
        }

        /// <summary>
        /// The time from the timestamp startTicks to the timestamp endTicks.
        /// </summary>
        public static double FromTicksToMilliseconds(long startTicks, long endTicks)
        {
            return FromTicksToMilliseconds((double)(endTicks - startTicks));
        }
    }
}
