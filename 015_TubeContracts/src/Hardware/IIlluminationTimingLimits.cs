using System;

namespace TubeContracts.Hardware
{
    /// <summary>
    /// The flash durations the IO controller can give: from MinDuration to MaxDuration in steps
    /// of FlashDurationIncrementInMicrons.
    /// </summary>
    public interface IIlluminationTimingLimits
    {
        double FlashDurationIncrementInMicrons { get; }

        TimeSpan MinDuration { get; }

        TimeSpan MaxDuration { get; }
    }
}
