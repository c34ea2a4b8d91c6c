/*
 * Maps an archiving setting to its strategy, decides whether a roll ticket is old enough to
 * archive, and writes tickets back to disk. The strategies are shared static instances, so every
 * setting with the same mode gets the same object. A ticket's age is measured from the time stamp
 * that belongs to its current state.
 */
using System;
using System.IO;

using NLog;

using TubeInterop;

using TubeStorage.Xml;

using TubeSystem.Objects.Orders;

namespace TubeSystem.Workflow.Archiving
{
    public static class ArchivingSettingExtensions
    {
        private static IArchiverStrategy s_move = new MoveArchiverStrategy(new DirectoryManager());
        private static IArchiverStrategy s_enqueue = new EnqueueArchiverStrategy(new DirectoryManager());
        private static IArchiverStrategy s_delete = new DeleteArchiverStrategy(new DirectoryManager());
        private static IArchiverStrategy s_none = new NoArchiverStrategy();

        /// <summary>
        /// Any mode not listed here, None included, yields the strategy that never archives.
        /// </summary>
        internal static IArchiverStrategy GetArchiver(this ArchivingSetting me)
        {
            switch (me.Mode)
            {
                case ArchivingMode.Delete:
                    return s_delete;
                case ArchivingMode.Move:
                    return s_move;
                case ArchivingMode.Enqueue:
                    return s_enqueue;
                case ArchivingMode.None:
                default:
                    return s_none;
            }
        }

        public static bool CanArchive(this ArchivingSetting me, RollTicket ticket)
        {
            // Example: ArchiveAfterSeconds 86400 and a ticket finished 25 hours ago give 90000
            // elapsed seconds, so it may be archived; UInt32.MaxValue disables archiving at any
            // age.
            var elapsedTime = DateTime.Now.Subtract(ticket.GetRollTime());

            return me.ArchiveAfterSeconds != UInt32.MaxValue && elapsedTime.TotalSeconds > me.ArchiveAfterSeconds;
        }

        public static DateTime GetRollTime(this RollTicket ticket)
        {
            switch (ticket.State)
            {
                case RollState.Deleted:
                    return ticket.DeletedTime;
                case RollState.Finished:
                    return ticket.FinishedTime;
                case RollState.Pending:
                    return ticket.PendingTime;
                case RollState.Sealed:
                    return ticket.SealedTime;
                case RollState.Skipped:
                    return ticket.SkippedTime;
                case RollState.Archived:
                    return ticket.ArchivedTime;
                // The elapsed time from MaxValue is negative, so CanArchive returns false for such
                // a ticket.
                default:
                    return System.DateTime.MaxValue; // Just in case we are called with ticket.State == None.
            }
        }

        public static void StoreTicket(this RollTicket ticket, string fileName)
        {
            // The ticket is written with version 1 and root RollTicket, which matches the version
            // TicketArchiver reads back; WriteThrough makes the write bypass the system cache.
            var xDoc = CustomXmlSerializer.Serialize(ticket, 1, "RollTicket", nqTubeScanVersion.TubeScanAssemblyVersion);
            CustomXmlSerializer.WriteToFile(xDoc, fileName, FileOptions.WriteThrough);
        }
    }
}
