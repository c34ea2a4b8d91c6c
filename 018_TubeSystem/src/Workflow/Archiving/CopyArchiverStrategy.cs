/*
 * Copies a source directory to a destination through an injected directory manager. CanArchive is
 * meant to run before Archive: it rejects an identical or missing source and deletes any existing
 * destination, so Archive copies into a fresh location. Archive deletes the destination again if
 * the copy throws. Both methods log problems and return false instead of throwing.
 */
using NLog;
using System;
namespace TubeSystem.Workflow.Archiving
{
    class CopyArchiverStrategy
    {
        private IDirectoryManager m_directoryManager;
        private static Logger log = LogManager.GetCurrentClassLogger();

        public CopyArchiverStrategy(IDirectoryManager directoryManger)
        {
            m_directoryManager = directoryManger;
        }

        #region IArchiverStrategy Members

        public bool CanArchive(string sourceDirectory, string destDirectory)
        {
            // Plain string equality, so paths that differ only in case or a trailing separator are
            // not caught here.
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

            // CanArchive is not read-only: a true result means an existing destination has already
            // been deleted.
            if (m_directoryManager.Exists(destDirectory))
            {
                try
                {
                    m_directoryManager.Delete(destDirectory);
                }
                catch (Exception e)
                {
                    log.Warn(e, "Couldn't clean dest directory before copy.", destDirectory);
                    return false;
                }
            }

            return true;
        }

        public bool Archive(string sourceDirectory, string destDirectory)
        {
            try
            {
                m_directoryManager.Copy(sourceDirectory, destDirectory);
            }
            catch (Exception e)
            {
                log.Warn(e, "Can't copy {0} to directory {1}. Reverting...", sourceDirectory, destDirectory);
                try
                {
                    // Removes whatever part of the copy was written; a failure here is only
                    // logged, and the result stays false.
                    m_directoryManager.Delete(destDirectory);
                }
                catch (Exception ex)
                {
                    log.Warn(ex, "Couldn't clean dest directory after copy failed.", destDirectory);
                }

                return false;
            }

            return true;
        }

        #endregion
    }
}
