using TubeContracts.Enums;

namespace TubeSystem.Workflow.DirectoryQueues
{
    /// <summary>
    /// The sources of the rewinder: rewinder ticket systems and plain folders.
    /// </summary>
    public class RewinderRollTicketSources : RollTicketSources
    {
        public RewinderRollTicketSources() : base(SourceKind.RewindTicketSystem, SourceKind.DirectoryQueue)
        {
        }
    }
}
