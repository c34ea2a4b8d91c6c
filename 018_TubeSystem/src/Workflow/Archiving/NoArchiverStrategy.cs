/*
 * Strategy for disabled archiving: it never reports a roll ready and never archives, so tickets
 * stay where they are.
 */
using TubeSystem.Objects.Orders;

namespace TubeSystem.Workflow.Archiving
{
    class NoArchiverStrategy : IArchiverStrategy
    {
        public bool Archive(RollTicket roll, string destDirectory)
        {
            return false;
        }
        public bool CanArchive(RollTicket roll, string destDirectory)
        {
            return false;
        }
    }
}
