using TubeContracts.Configuration;
using TubeContracts.Enums;

namespace TubeSystem.Workflow.DirectoryQueues
{
    /// <summary>
    /// One source of roll tickets with the queues that watch its folder: the ticket system of a
    /// press or of a rewinder, or a plain folder.
    /// </summary>
    public class RollTicketSource
    {
        public RollTicketSource(IRollTicketSourceInfo info)
        {
            Info = info;
            switch (info.SourceKind)
            {
                case SourceKind.MailFileSystem:
                    Queue = new EditorRollTicketQueues(info.UNCPath);
                    break;
                case SourceKind.RewindTicketSystem:
                    Queue = new RewinderRollTicketQueues(info.UNCPath);
                    break;
                default:
                    Queue = new QLinkWatchingDirectoryQueue(info.UNCPath, false, info.Name);
                    break;
            }
        }

        public IRollTicketSourceInfo Info { get; }

        /// <summary>
        /// The source is a press.
        /// </summary>
        public bool IsPress => Info.IsPress;

        /// <summary>
        /// The queues: an EditorRollTicketQueues, a RewinderRollTicketQueues or, for a plain
        /// folder, one QLinkWatchingDirectoryQueue.
        /// </summary>
        public IGetContainingQueue Queue { get; }

        public override string ToString()
        {
            return Info.ToString();
        }

        /// <summary>
        /// Stops watching the folders of the source.
        /// </summary>
        internal void StopWatching()
        {
            if (Queue is WatchingRollTicketQueues queues)
                queues.StopWatching();
            else
                ((QLinkWatchingDirectoryQueue)Queue).Dispose();
        }
    }
}
