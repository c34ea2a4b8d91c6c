/*
 * Consumer that processes signals of its types up to a position. It is identified by ID and can be
 * reset.
 */
using JalbeNix.Signaling.Signals;
using TubeContracts.Enums;

namespace JalbeNix.Signaling.Processing
{
    internal interface ISignalStrategy
    {
        uint ConsumerID { get; }

        double LookBackRepeats { get; }

        SignalTypes ConsumingSignalTypes { get; }

        void ProcessSignals(double currentPosition, InspectionSignal[] signals);

        void Reset();
    }
}
