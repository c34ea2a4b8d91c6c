/*
 * Contract for pairing signal types with an output strategy and IO layout, and for clearing them.
 */
using TubeContracts.Enums;

namespace JalbeNix.Signaling.Interface
{
    public interface ISignalOutput
    {
        void ResetAllOutputs();

        void RegisterStrategy(SignalTypes signalsToProcess, SignalOutputStrategies signalStrategy, IOStrategies usedIO);

        void UnregisterAllStrategies();
    }
}
