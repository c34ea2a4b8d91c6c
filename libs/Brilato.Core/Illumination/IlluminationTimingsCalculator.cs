using System;
using TubeContracts.Hardware;

namespace Brilato.Core.Illumination
{
    /// <summary>
    /// Converts between the time spans of the illumination settings and the microsecond values
    /// the cameras and the FPGA take, and gives the flash durations the FPGA can send.
    /// </summary>
    public class IlluminationTimingsCalculator : IIlluminationTimingLimits
    {
        private const double TicksPerMicrosecond = TimeSpan.TicksPerMillisecond / 1000.0;

        /// <summary>
        /// The FPGA counts the flash time in units of 0.8 µs and takes bits 2 to 7 of the count
        /// (the low two bits name the camera): steps of 4 units, at most 252.
        /// </summary>
        public const double FpgaUnitsPerMicrosecond = 1.25;

        private const int FpgaStepUnits = 4;
        private const int FpgaMaximumUnits = 252;

        /// <summary>
        /// 3.2 µs.
        /// </summary>
        public double FlashDurationIncrementInMicrons => FpgaStepUnits / FpgaUnitsPerMicrosecond;

        public TimeSpan MinDuration => FromMicrons(FlashDurationIncrementInMicrons);

        /// <summary>
        /// 201.6 µs.
        /// </summary>
        public TimeSpan MaxDuration => FromMicrons(FpgaMaximumUnits / FpgaUnitsPerMicrosecond);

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
