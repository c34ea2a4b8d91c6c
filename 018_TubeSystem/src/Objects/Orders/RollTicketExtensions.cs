/*
 * Maps roll states to localized display names and to ticket queue folders, and writes roll tickets
 * as XML files. Each write serializes the roll under the root name RollTicket with version 1 and
 * the assembly version, using write-through file options. ArchiveToDataDirectory writes the
 * ticket's .item file into the roll's own directory and only logs failures. WriteToDirectory
 * writes under a file lock and, when the lock fails, saves an .error copy and throws.
 */
using System;
using System.IO;
using NLog;
using TubeResources;
using TubeStorage.Persistence;
using TubeStorage.Xml;

namespace TubeSystem.Objects.Orders
{
    public static class RollTicketExtensions
    {

        /// <summary>
        /// Used only by ArchiveToDataDirectory to report swallowed failures.
        /// </summary>
        static NLog.Logger log = LogManager.GetCurrentClassLogger();

        /// <summary>
        /// None and any unlisted value share the None text.
        /// </summary>
        public static string GetLocalizedStateName(RollState state)
        {
            switch (state)
            {
                case RollState.InProduction:
                    return UserMessages.ROLL_STATE_PRODUCTION;
                case RollState.Pending:
                    return UserMessages.ROLL_STATE_PENDING;
                case RollState.Sealed:
                    return UserMessages.ROLL_STATE_SEALED;
                case RollState.Skipped:
                    return UserMessages.ROLL_STATE_SKIPPED;
                case RollState.Deleted:
                    return UserMessages.ROLL_STATE_DELETED;
                case RollState.Finished:
                    return UserMessages.ROLL_STATE_FINISHED;
                case RollState.Archived:
                    return UserMessages.ROLL_STATE_ARCHIVED;
                case RollState.None:
                default:
                    return UserMessages.ROLL_STATE_NONE;
            }
        }

        /// <summary>
        /// Archived, None and unlisted states have no queue folder and yield null, which callers
        /// must handle.
        /// </summary>
        public static string GetTicketSubfolder(RollState state)
        {
            switch (state)
            {
                case RollState.InProduction:
                    return nqDirectory.PathTicketQueueProduction;
                case RollState.Pending:
                    return nqDirectory.PathTicketQueuePending;
                case RollState.Sealed:
                    return nqDirectory.PathTicketQueueSealed;
                case RollState.Skipped:
                    return nqDirectory.PathTicketQueueSkipped;
                case RollState.Deleted:
                    return nqDirectory.PathTicketQueueDeleted;
                case RollState.Finished:
                    return nqDirectory.PathTicketQueueFinished;
                case RollState.None:
                case RollState.Archived:
                default:
                    return null;
            }
        }

        /// <summary>
        /// The target file is built before the try block, so an error while building the path
        /// propagates. Any error while deleting the old file or writing is logged as a warning and
        /// not rethrown.
        /// </summary>
        public static void ArchiveToDataDirectory(this IRollTicket roll)
        {
            var file = roll.GetCorrectedItemFile(roll.AbsoluteDirectory);
            try
            {
                if (file.Exists)
                {
                    file.Delete();
                }
                CustomXmlSerializer.WriteToFile(CustomXmlSerializer.Serialize(roll, 1, "RollTicket", nqTubeScanVersion.TubeScanAssemblyVersion), file.FullName, FileOptions.WriteThrough);
            }
            catch (Exception ex)
            {
                log.Warn(ex, "Could not archive roll ticket to data directory");
            }
        }

        /// <summary>
        /// Writes the roll ticket to the target file using a file lock.
        /// </summary>
        /// <param name="roll">The roll.</param>
        /// <param name="targetFile">The target file.</param>
        /// <param name="ignoreLock">if set to <c>true</c> [ignore lock].</param>
        /// <returns>true if the write lock could be applied and the file was written.</returns>
        /// <exception cref="System.IO.IOException">The target file could not be locked.</exception>
        public static bool WriteToDirectory(this IRollTicket roll, FileInfo targetFile, bool ignoreLock)
        {
            // The lock is released when the using block ends, after the write or after the
            // exception below.
            using (var rollLock = new FileLock(targetFile))
            {
                // The non-short-circuit | still evaluates IsLocked; with ignoreLock true the file
                // is written whether or not the lock was obtained.
                if (rollLock.IsLocked | ignoreLock)
                {
                    CustomXmlSerializer.WriteToFile(CustomXmlSerializer.Serialize(roll, 1, "RollTicket", nqTubeScanVersion.TubeScanAssemblyVersion), targetFile.FullName, FileOptions.WriteThrough);
                    return true;
                }
                else
                {
                    // The content is kept beside the target with its extension changed, so R1.item
                    // becomes R1.error. The method then throws, so it never returns false.
                    CustomXmlSerializer.WriteToFile(CustomXmlSerializer.Serialize(roll, 1, "RollTicket", nqTubeScanVersion.TubeScanAssemblyVersion), System.IO.Path.ChangeExtension(targetFile.FullName, ".error"), FileOptions.WriteThrough);
                    throw new IOException($"Could not lock for roll with name: {roll}");
                }
            }
        }

        /// <summary>
        /// The root, the corrected name and .item are combined, so name R1 gives R1.item inside
        /// root.
        /// </summary>
        public static FileInfo GetCorrectedItemFile(this IRollTicket roll, string root)
        {
            return new FileInfo(System.IO.Path.Combine(root, roll.CorrectedFileNameWithoutExt) + ".item");
        }
    }
}
