using TubeSystem.Objects.Orders;

namespace TubeSystem.Workflow.DirectoryQueues
{
    /// <summary>
    /// Roll tickets kept in one or more queues, each linked to a roll state.
    /// </summary>
    public interface IGetContainingQueue
    {
        /// <summary>
        /// True when one of the queues holds the roll (the same unique roll ID).
        /// </summary>
        bool Contains(RollTicket roll);

        /// <summary>
        /// The queue of the state, or null when there is none for it.
        /// </summary>
        QLinkWatchingDirectoryQueue GetQueue(RollState state);
    }
}
