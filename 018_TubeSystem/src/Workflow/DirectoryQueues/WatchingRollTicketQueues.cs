using System;
using System.Collections.Generic;
using System.Linq;
using NLog;
using TubeSystem.Objects.Orders;

namespace TubeSystem.Workflow.DirectoryQueues
{
    /// <summary>
    /// The ticket system of one source: a watched queue per roll state below Root (the state
    /// folders of nqDirectory). A roll changes its state by moving from its queue to the queue of
    /// the new state.
    /// </summary>
    public abstract class WatchingRollTicketQueues : QLinkWatchingDirectories, IGetContainingQueue
    {
        private static Logger log = LogManager.GetCurrentClassLogger();

        private readonly List<QLinkWatchingDirectoryQueue> m_Queues = new List<QLinkWatchingDirectoryQueue>();

        protected WatchingRollTicketQueues(string rootPath) : base(rootPath)
        {
        }

        /// <summary>
        /// Raised when the tickets of one of the queues change, with that queue's hash code and
        /// its number of tickets.
        /// </summary>
        public event Action<int, int> FileWatcherChanged;

        /// <summary>
        /// The queues the user can pick from to browse their rolls.
        /// </summary>
        public abstract QLinkWatchingDirectoryQueue[] BrowsableQueues { get; }

        /// <summary>
        /// Every queue of the ticket system.
        /// </summary>
        public IEnumerable<QLinkWatchingDirectoryQueue> Queues => m_Queues;

        public bool Contains(RollTicket roll)
        {
            return roll != null && m_Queues.Any(q => q.Contains(roll));
        }

        public QLinkWatchingDirectoryQueue GetQueue(RollState state)
        {
            return m_Queues.FirstOrDefault(q => q.LinkedState == state);
        }

        /// <summary>
        /// Moves the roll from the queue that holds it to the target queue, which gives it the
        /// target's state. False when no queue holds the roll or the move fails; a roll already in
        /// the target stays there.
        /// </summary>
        public bool ChangeRollState(QLinkWatchingDirectoryQueue target, RollTicket roll)
        {
            if (target == null || roll == null)
                return false;

            QLinkWatchingDirectoryQueue source = m_Queues.FirstOrDefault(q => q.Contains(roll));
            if (source == null)
            {
                log.Warn("Roll {0} is in none of the queues of {1}", roll, Root);
                return false;
            }
            if (source == target)
                return true;

            try
            {
                // Written to the target first, so the ticket is never lost between the two.
                target.Enqueue(roll);
                source.Dequeue(roll);
                log.Info("Roll {0} moved from {1} to {2}", roll, source.LinkedState, target.LinkedState);
                return true;
            }
            catch (Exception ex)
            {
                log.Error(ex, "Roll {0} could not be moved from {1} to {2}", roll, source.LinkedState, target.LinkedState);
                return false;
            }
        }

        /// <summary>
        /// Creates the queue of a state in its folder below Root.
        /// </summary>
        protected QLinkWatchingDirectoryQueue AddQueue(RollState state)
        {
            var queue = new QLinkWatchingDirectoryQueue(Root, RollTicketExtensions.GetTicketSubfolder(state), state);
            queue.FileWatcherChanged += (hash, count) => FileWatcherChanged?.Invoke(hash, count);
            m_Queues.Add(queue);
            return queue;
        }

        /// <summary>
        /// Stops watching the folders.
        /// </summary>
        internal void StopWatching()
        {
            foreach (QLinkWatchingDirectoryQueue queue in m_Queues)
                queue.Dispose();
        }
    }
}
