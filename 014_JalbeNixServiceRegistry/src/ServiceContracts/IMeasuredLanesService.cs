/*
 * Lane measurement that moves through start, reference and confirmation states and returns lane
 * positions; it raises an event when it needs a reference image.
 */
using JalbeNix.ServiceRegistry.Exceptions;

namespace JalbeNix.ServiceRegistry.ServiceContracts
{
    public enum LaneServiceState
    {
        WaitingForStart,
        WaitingForReference,
        WaitingForConfirmation,
        Confirmed,
        Canceled
    }

    public interface IMeasuredLanesService : IInitializableService
    {
        double[] GetLanes();
        LaneServiceState State { get; }
        int Fault { get; }
        void TriggerStartRequest(bool start);
        void SetTrimKnifes(bool useTrimKnives);
        event System.Action ReferenceImageRequested;
    }
}
