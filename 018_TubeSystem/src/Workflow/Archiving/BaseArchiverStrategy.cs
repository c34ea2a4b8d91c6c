using System;
using NLog;
using TubeSystem.Objects.Orders;

namespace TubeSystem.Workflow.Archiving
{
    /// <summary>
    /// Folder operations the archiving strategies share.
    /// </summary>
    abstract class BaseArchiverStrategy : IArchiverStrategy
    {
        private static Logger log = LogManager.GetCurrentClassLogger();

        protected readonly IDirectoryManager m_directoryManager;

        protected BaseArchiverStrategy(IDirectoryManager directoryManager)
        {
            m_directoryManager = directoryManager;
        }

        public abstract bool CanArchive(RollTicket roll, string destDirectory);

        public abstract bool Archive(RollTicket roll, string destDirectory);

        /// <summary>
        /// Copies the folder; a copy that fails is removed again.
        /// </summary>
        protected bool Copy(string sourceDirectory, string destDirectory)
        {
            var copy = new CopyArchiverStrategy(m_directoryManager);
            return copy.CanArchive(sourceDirectory, destDirectory) && copy.Archive(sourceDirectory, destDirectory);
        }

        /// <summary>
        /// Removes the folder if it exists; false when it stays.
        /// </summary>
        protected bool DeleteDirectory(string directory)
        {
            try
            {
                if (m_directoryManager.Exists(directory))
                {
                    m_directoryManager.Delete(directory);
                }
                return true;
            }
            catch (Exception e)
            {
                log.Warn(e, "Couldn't delete {0}.", directory);
                return false;
            }
        }
    }
}
