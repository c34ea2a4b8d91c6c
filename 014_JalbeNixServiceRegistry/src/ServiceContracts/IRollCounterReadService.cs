/*
 * Roll counters for images and repeats (total, defective, not inspected) and the current repeat
 * index; GetCounter picks a counter by the currentRoll flag.
 */
using JalbeNix.ServiceRegistry.Exceptions;
using TubeContracts.Inspection.RollCounter;

namespace JalbeNix.ServiceRegistry.ServiceContracts
{
    public interface IRollCounterReadService : IRollCounterWrite
    {
        int DefectiveImageCount { get; }
        int DefectiveRepeatCount { get; }
        int ImageCount { get; }
        int NotInspectedImageCount { get; }
        int NotInspectedRepeats { get; }
        int RepeatCount { get; }
        int RepeatIndex { get; }

        IRollCounterRead GetCounter(bool currentRoll);
    }
}
