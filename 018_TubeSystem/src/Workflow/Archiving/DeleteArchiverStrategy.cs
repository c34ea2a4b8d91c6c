/*
 * Archives a roll by deleting its directory and ignores the destination. A directory that is
 * already gone counts as success. Any other error returns false, so the ticket file is kept and
 * the roll is tried again on a later pass.
 */
using System;
using System.IO;

using NLog;

using TubeInterop;

using TubeStorage.Persistence;

using TubeSystem.Objects.Orders;

namespace TubeSystem.Workflow.Archiving
{
    class DeleteArchiverStrategy : BaseArchiverStrategy
    {
        private static Logger log = LogManager.GetCurrentClassLogger();

        public DeleteArchiverStrategy(IDirectoryManager directoryManger)
            : base(directoryManger)
        { }

        public override bool Archive(RollTicket roll, string destDirectory)
        {
            var sourceDirectory = roll.AbsoluteDirectory;

            try
            {
                m_directoryManager.Delete(sourceDirectory);
                return true;
            }
            catch (DirectoryNotFoundException e)
            {
                log.Info(e, "Directory {0} doesn't exist. Assuming it was already removed.!", sourceDirectory);
                return true;
            }
            catch (Exception e)
            {
                log.Error(e, "Unable to delete {0}. Will retry on next run!", sourceDirectory);
                return false;
            }
        }

        /// <summary>
        /// Deletion needs no preconditions, so it always reports ready.
        /// </summary>
        public override bool CanArchive(RollTicket roll, string destDirectory)
        {
            return true;
        }
    }
}
