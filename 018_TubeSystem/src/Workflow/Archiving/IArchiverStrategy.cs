using TubeSystem.Objects.Orders;

namespace TubeSystem.Workflow.Archiving
{
    /// <summary>
    /// One way of archiving a roll into a destination folder.
    /// </summary>
    interface IArchiverStrategy
    {
        bool CanArchive(RollTicket roll, string destDirectory);
        bool Archive(RollTicket roll, string destDirectory);
    }
}
