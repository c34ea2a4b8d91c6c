/*
 * Read-only placement values for the signal queue. Most distances carry a Repeats suffix, and
 * AlarmSignalDuration is a TimeSpan. CameraLineToRepeat turns a camera line number into a
 * fractional repeat value.
 */
using System;

namespace JalbeNix.Signaling.Interface
{
    public interface ISignalQueueSettings
    {
        int ImagesPerLane { get; }

        double RepeatHeight { get; }

        double LineHeight { get; }

        double LineHeightRepeats { get; }

        double RewinderSyncOffsetRepeats { get; }

        double DistanceToDefectRepeats { get; }

        double DistanceToTargetRepeats { get; }

        double WasteOffsetRepeats { get; }

        double HoldBeforeStopRepeats { get; }

        double SlowDownDistanceRepeats { get; }

        double FinalStopDistanceRepeats { get; }

        double SignalDurationRepeats { get; }

        TimeSpan AlarmSignalDuration { get; }

        double CameraLineToRepeat(long cameraLine);
    }
}
