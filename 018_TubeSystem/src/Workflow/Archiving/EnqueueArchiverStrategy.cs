using System.IO;
using TubeSystem.Objects.Orders;

namespace TubeSystem.Workflow.Archiving
{
    /// <summary>
    /// Hands the roll on by writing its ticket into the destination queue folder; the roll data
    /// stays where it is.
    /// </summary>
    class EnqueueArchiverStrategy : BaseArchiverStrategy
    {
        public EnqueueArchiverStrategy(IDirectoryManager directoryManager)
            : base(directoryManager)
        { }

        public override bool CanArchive(RollTicket roll, string destDirectory)
        {
            return !string.IsNullOrWhiteSpace(destDirectory) && m_directoryManager.Exists(destDirectory);
        }

        public override bool Archive(RollTicket roll, string destDirectory)
        {
            return roll.WriteToDirectory(roll.GetCorrectedItemFile(destDirectory), false);
        }
    }
}
