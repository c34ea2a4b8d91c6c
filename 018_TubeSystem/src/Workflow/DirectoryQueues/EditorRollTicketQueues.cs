using System.Threading.Tasks;
using TubeSystem.Objects.Orders;

namespace TubeSystem.Workflow.DirectoryQueues
{
    /// <summary>
    /// The ticket system of a press as the workflow editor sees it: rolls wait in Pending, the
    /// roll being inspected is in Production, and the editor seals, skips or deletes them.
    /// </summary>
    public class EditorRollTicketQueues : WatchingRollTicketQueues
    {
        public EditorRollTicketQueues(string rootPath) : base(rootPath)
        {
            CreateQueues();
        }

        public QLinkWatchingDirectoryQueue Pending { get; private set; }
        public QLinkWatchingDirectoryQueue Production { get; private set; }
        public QLinkWatchingDirectoryQueue Sealed { get; private set; }
        public QLinkWatchingDirectoryQueue Skipped { get; private set; }
        public QLinkWatchingDirectoryQueue Deleted { get; private set; }

        /// <summary>
        /// Production is left out: its roll is shown on its own.
        /// </summary>
        public override QLinkWatchingDirectoryQueue[] BrowsableQueues => new[] { Pending, Sealed, Skipped, Deleted };

        protected override void CreateQueues()
        {
            Pending = AddQueue(RollState.Pending);
            Production = AddQueue(RollState.Production);
            Sealed = AddQueue(RollState.Sealed);
            Skipped = AddQueue(RollState.Skipped);
            Deleted = AddQueue(RollState.Deleted);
        }

        /// <summary>
        /// The pending roll with the unique ID; waits briefly for it when the press is still
        /// moving it there. Null when it does not come.
        /// </summary>
        public Task<RollTicket> GetPendingRollAsync(string uniqueRollID)
        {
            return Pending.GetRollAsync(uniqueRollID);
        }

        /// <summary>
        /// Shows the progress of the roll in production: its roll ID and its repeat and defect
        /// counts as the inspection machine reports them. Nothing changes when Production does
        /// not hold the roll.
        /// </summary>
        public void UpdateCurrentProductionRoll(string uniqueRollID, string rollID, int repeatCounter, int defectiveRepeatCounter)
        {
            RollTicket roll = Production[uniqueRollID];
            if (roll == null)
                return;

            roll.RollID = rollID;
            roll.RepeatCounter = repeatCounter;
            roll.DefectCounter = defectiveRepeatCounter;
        }
    }
}
