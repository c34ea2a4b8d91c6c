/*
 * Archives a roll by copying its directory into a folder named after the order ID below the
 * destination, then deleting the source. The ticket is reported archived once the copy succeeds.
 */
using System;
using System.IO;

using NLog;

using TubeInterop;

using TubeStorage.Persistence;
using TubeStorage.Xml;

using TubeSystem.Objects.Orders;

namespace TubeSystem.Workflow.Archiving
{
    class MoveArchiverStrategy : BaseArchiverStrategy
    {
        private static Logger log = LogManager.GetCurrentClassLogger();

        public MoveArchiverStrategy(IDirectoryManager directoryManager)
            : base(directoryManager)
        { }

        public override bool Archive(RollTicket roll, string destDir)
        {
            var sourceDirectory = roll.AbsoluteDirectory;
            // Example: destination D:\Archive, order Order12 and source folder ...\Roll7 give
            // D:\Archive\Order12\Roll7.
            var safeDestDirectory = Path.Combine(destDir, nqFile.MakeSafeFileName(roll.OrderID, null, '_'), Path.GetFileName(sourceDirectory));

            // The ticket is saved into the source folder with relative directory "." before
            // copying, so the copied folder carries a ticket that points to its own location.
            roll.RelativeDirectory = ".";
            roll.StoreTicket(Path.Combine(sourceDirectory, Path.GetFileName(sourceDirectory) + ".item"));              

            if (Copy(sourceDirectory, safeDestDirectory))
            {
                try
                {
                    m_directoryManager.Delete(sourceDirectory);
                }                
                catch (Exception e)
                {
                    log.Error(e, "Unable to delete {0} after archiving it. Please manually delete rest of folder!", sourceDirectory);
                }
                return true;
            }
            return false;
        }

        /// <summary>
        /// Refuses when the source equals the destination or the source is missing; otherwise the
        /// result depends on DeleteDirectory clearing the destination.
        /// </summary>
        public override bool CanArchive(RollTicket roll, string destDir)
        {
            var destDirectory = Path.Combine(destDir, nqFile.MakeSafeFileName(roll.OrderID, null, '_'), roll.FileNameWithoutExt);
            var sourceDirectory = roll.AbsoluteDirectory;

            if (sourceDirectory == destDirectory)
            {
                log.Info("Source and dest directory must not be the identical");
                return false;
            }

            if (!m_directoryManager.Exists(sourceDirectory))
            {
                log.Info("Source directory {0} doesn't exist.", sourceDirectory);
                return false;
            }

            return DeleteDirectory(destDirectory);
        }
    }
}
