/*
 * Gives, for each of the four lights (front, UV and two back lights), whether it is enabled and
 * its flash delay and duration, plus an exposure time offset. Through
 * IIlluminationTimingsCalculator it also converts between times and microns and returns valid or
 * nearest flash timings for raw input values.
 */
using System;

namespace TubeContracts.Hardware
{
    public interface IIlluminationSettings : IIlluminationTimingsCalculator
    {
        bool FrontLightEnabled { get; }
        TimeSpan FrontLightFlashDelay { get; }
        TimeSpan FrontLightFlashDuration { get; }

        bool UVLightEnabled { get; }
        TimeSpan UVLightFlashDelay { get; }
        TimeSpan UVLightFlashDuration { get; }

        bool BackLight1Enabled { get; }
        TimeSpan BackLight1FlashDelay { get; }
        TimeSpan BackLight1FlashDuration { get; }

        bool BackLight2Enabled { get; }
        TimeSpan BackLight2FlashDelay { get; }
        TimeSpan BackLight2FlashDuration { get; }

        TimeSpan ExposureTimeOffset { get; }
    }

    public interface IIlluminationTimingsCalculator
    {
        double ToMicrons(TimeSpan timeSpan);

        TimeSpan FromMicrons(double microns);

        TimeSpan GetValidInputDurations(uint inputValue);

        TimeSpan GetValidFlashDelay(int value);

        TimeSpan GetNearestFlashDuration(uint rounded);
    }
}
