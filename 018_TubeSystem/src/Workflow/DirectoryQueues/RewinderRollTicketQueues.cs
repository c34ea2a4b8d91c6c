using TubeSystem.Objects.Orders;

namespace TubeSystem.Workflow.DirectoryQueues
{
    /// <summary>
    /// The ticket system as the rewinder sees it: sealed rolls wait to be rewound, rewound rolls
    /// are finished, and rolls can be deleted.
    /// </summary>
    public class RewinderRollTicketQueues : WatchingRollTicketQueues
    {
        public RewinderRollTicketQueues(string rootPath) : base(rootPath)
        {
            CreateQueues();
        }

        public QLinkWatchingDirectoryQueue Sealed { get; private set; }
        public QLinkWatchingDirectoryQueue Finished { get; private set; }
        public QLinkWatchingDirectoryQueue Deleted { get; private set; }

        public override QLinkWatchingDirectoryQueue[] BrowsableQueues => new[] { Sealed, Finished, Deleted };

        protected override void CreateQueues()
        {
            Sealed = AddQueue(RollState.Sealed);
            Finished = AddQueue(RollState.Finished);
            Deleted = AddQueue(RollState.Deleted);
        }
    }
}
