/*
 * Adds position-based removal and retrieval to the public queue, plus registration and removal of
 * consumer IDs.
 */
using JalbeNix.Signaling.Interface;
using JalbeNix.Signaling.Signals;

namespace JalbeNix.Signaling.Queue
{
    internal interface ISignalQueueInternal : ISignalQueue
    {
        void Remove(double to);

        void RemoveConsumed();

        InspectionSignal[] GetSignals(double to, uint consumer);

        uint RegisterConsumer();

        void UnregisterConsumer(uint flag);
    }
}
