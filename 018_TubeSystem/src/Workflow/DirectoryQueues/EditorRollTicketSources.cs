using System.Linq;
using TubeContracts.Enums;
using TubeSystem.Objects.Orders;

namespace TubeSystem.Workflow.DirectoryQueues
{
    /// <summary>
    /// The sources of the workflow editor: the ticket systems of presses, one of which may be the
    /// local press, and plain folders.
    /// </summary>
    public class EditorRollTicketSources : RollTicketSources
    {
        public EditorRollTicketSources() : base(SourceKind.MailFileSystem, SourceKind.DirectoryQueue)
        {
        }

        public bool HasLocalPress => LocalPressSource != null;

        /// <summary>
        /// The ticket system of the local press, or null.
        /// </summary>
        public EditorRollTicketQueues LocalPress => (EditorRollTicketQueues)LocalPressSource?.Queue;

        /// <summary>
        /// The roll of the local press that has been pending longest, or null.
        /// </summary>
        public RollTicket GetFirstPending()
        {
            return LocalPress?.Pending.OrderBy(r => r.PendingTime).FirstOrDefault();
        }

        private RollTicketSource LocalPressSource => Sources.FirstOrDefault(s => s.Info.IsLocalPress && s.IsPress);
    }
}
