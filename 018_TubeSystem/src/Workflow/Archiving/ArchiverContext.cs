using TubeSystem.Objects.Orders;

namespace TubeSystem.Workflow.Archiving
{
    /// <summary>
    /// Decides for one roll ticket whether and how it is archived.
    /// </summary>
    interface IArchiverContext
    {
        bool CanArchive(RollTicket ticket);
        bool Archive(RollTicket ticket);
    }

    /// <summary>
    /// Applies the archiving setting of the ticket's state: its time limit, its strategy and its
    /// destination folder.
    /// </summary>
    class ArchiverContext : IArchiverContext
    {
        private readonly ArchivingSettings m_settings;

        public ArchiverContext(ArchivingSettings settings)
        {
            m_settings = settings;
        }

        public bool CanArchive(RollTicket ticket)
        {
            var setting = m_settings[ticket.State];
            return setting.CanArchive(ticket) && setting.GetArchiver().CanArchive(ticket, setting.DestinationFolder);
        }

        public bool Archive(RollTicket ticket)
        {
            var setting = m_settings[ticket.State];
            return setting.GetArchiver().Archive(ticket, setting.DestinationFolder);
        }
    }
}
