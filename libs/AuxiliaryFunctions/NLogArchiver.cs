using System;
using System.IO;
using System.Linq;
using NLog;
using NLog.Targets;

namespace AuxiliaryFunctions
{
    /// <summary>
    /// Moves the log files of the last session aside, so that each session writes a fresh log.
    /// </summary>
    public static class NLogArchiver
    {
        /// <summary>
        /// Name of the folder beside each log file that takes the older files.
        /// </summary>
        private const string ArchiveFolderName = "Archive";

        /// <summary>
        /// Each file of the configured file targets that exists is moved into the Archive folder
        /// beside it, its name stamped with its last write time; a file that can't be moved stays.
        /// </summary>
        public static void Archive()
        {
            var configuration = LogManager.Configuration;
            if (configuration == null)
            {
                return;
            }

            var logEvent = LogEventInfo.CreateNullEvent();
            foreach (var fileName in configuration.AllTargets.OfType<FileTarget>().Select(target => target.FileName?.Render(logEvent)).Where(name => !string.IsNullOrEmpty(name)).Distinct())
            {
                var file = new FileInfo(fileName);
                if (!file.Exists)
                {
                    continue;
                }

                try
                {
                    var archive = Directory.CreateDirectory(Path.Combine(file.DirectoryName, ArchiveFolderName));
                    var stamp = file.LastWriteTime.ToString("yyyy-MM-dd_HH-mm-ss");
                    file.MoveTo(Path.Combine(archive.FullName, $"{Path.GetFileNameWithoutExtension(file.Name)}_{stamp}{file.Extension}"));
                }
                catch (Exception)
                {
                    // The log of the last session then simply goes on.
                }
            }
        }
    }
}
