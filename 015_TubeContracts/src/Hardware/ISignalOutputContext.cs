/*
 * Holds the current and preset output strategies and maps a requested signal length in stripes to
 * the length actually used.
 */
namespace TubeContracts.Hardware
{
    public interface ISignalOutputContext
    {
        ISignalOutputStrategy CurrentStrategy { get; }
        ISignalOutputStrategy CurrentPresetStrategy { get; }

        int GetActualSignalDurationInStripes(int inputSignalDurationInStripes);
    }
}
