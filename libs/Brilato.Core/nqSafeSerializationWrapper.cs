using System;
using System.IO;
using System.Runtime.ExceptionServices;
using NLog;
using TubeStorage.Xml;
using TubeSystem;

namespace Brilato.Core
{
    /// <summary>
    /// Reads a settings file of a job or configuration folder and, where that copy cannot be read,
    /// the copy in the folder's backup sub folder (nqDirectory.BackupSuffix), which is written
    /// alongside.
    /// </summary>
    public static class nqSafeSerializationWrapper
    {
        private static Logger log = LogManager.GetCurrentClassLogger();

        /// <summary>
        /// The object stored in directory\fileName, else in directory\Backup\fileName.
        /// </summary>
        /// <param name="maxSupportedVersion">Highest object version this software reads.</param>
        /// <param name="ctorArgs">Arguments of the constructor the object is created with; none:
        /// the parameterless one.</param>
        /// <exception cref="Exception">Neither copy can be read: the error of the main copy.</exception>
        public static T DeserializeFromFile<T>(string directory, string fileName, int maxSupportedVersion, params object[] ctorArgs)
        {
            string path = Path.Combine(directory, fileName);
            try
            {
                return CustomXmlDeserializer.DeserializeTypeFile<T>(path, maxSupportedVersion, ctorArgs);
            }
            catch (Exception mainError)
            {
                string backupPath = Path.Combine(directory, nqDirectory.BackupSuffix, fileName);
                try
                {
                    T result = CustomXmlDeserializer.DeserializeTypeFile<T>(backupPath, maxSupportedVersion, ctorArgs);
                    log.Warn(mainError, "{0} could not be read; its backup {1} was read instead.", path, backupPath);
                    return result;
                }
                catch (Exception backupError)
                {
                    log.Debug(backupError, "The backup {0} could not be read either.", backupPath);
                    ExceptionDispatchInfo.Capture(mainError).Throw();
                    throw;
                }
            }
        }
    }
}
