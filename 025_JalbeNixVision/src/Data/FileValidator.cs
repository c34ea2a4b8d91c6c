using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;

namespace JalbeNix.Vision.Data
{
    /// <summary>
    /// Helpers to strip bytes from settings files and keep a single backup copy in a "bak"
    /// subfolder.
    /// </summary>
    public static class FileValidator
    {
        /// <summary>
        /// XML characters list taken from http://www.w3.org/TR/REC-xml/#charsets
        /// </summary>
        static readonly List<byte> invalid = new List<byte>() {
            0x0,
            0x1,
            0x2,
            0x3,
            0x4,
            0x5,
            0x6,
            0x7,
            0x8,
            0xC,
            0xE,
            0xF,
            0x10,
            0x11,
            0x12,
            0x13,
            0x14,
            0x15,
            0x16,
            0x17,
            0x18,
            0x19,
            0x1A,
            0x1B,
            0x1C,
            0x1D,
            0x1E,
            0x1F,        
        };


        /// <summary>
        /// Loads a file and removes invalid characters.
        /// </summary>
        /// <param name="fileName">The file to load.</param>
        /// <param name="doOverWrite">Overwrites the file once updated, and
        /// makes a backup of the file.</param>
        /// <returns>true if validation passed, no characters where/need to
        ///     be removed, otherwise false.</returns>
        public static bool Validate(string fileName, bool doOverWrite = false) {
            // The whole file is read into memory; a missing file throws FileNotFoundException.
            var originalBytes = File.ReadAllBytes(fileName).ToList();

            // Tab, line feed, vertical tab, form feed and carriage return are kept; every byte of
            // 128 or above is dropped, so multi-byte UTF-8 text is removed as well.
            var newBytes = originalBytes.Where(x => !invalid.Contains(x)
                                                && x < 128)
                                        .ToArray();

            // Equal counts mean nothing was removed, since bytes are only ever filtered out.
            if (originalBytes.Count() == newBytes.Count()) return true;

            if (doOverWrite) {
                // The original is renamed with a timestamp before the cleaned bytes are written,
                // so the original content is kept. Two runs within the same second make the move
                // fail because the target already exists.
                MakeBackupWithTimestamp(fileName);
                File.WriteAllBytes(fileName, newBytes);
            }

            return false;
        }

        /// <summary>
        /// Method to check if a file exists, and does a recovery operation 
        ///   if it does not.
        /// </summary>
        /// <param name="fileName">The file to check.</param>
        /// <returns>flag indicating if the method succeeded.</returns>
        public static bool CheckFile(string fileName) {
            // A missing file is recovered from the backup folder; false only when neither file
            // exists.
            return File.Exists(fileName) || Restore(fileName);
        }

        /// <summary>
        /// Obtains backup file name.
        /// </summary>
        /// <param name="fileName">Name.</param>
        /// <returns>Backup file name.</returns>
        public static string ToBackupFileName(string fileName) {
            // e.g. "C:\cfg\cam.ini" gives "C:\cfg\bak\cam.ini".
            return Path.Combine(Path.GetDirectoryName(fileName), "bak", Path.GetFileName(fileName));
        }

        /// <summary>
        /// Restores a file that was likely deleted for corruption.
        /// </summary>
        /// <param name="fileName">
        /// The file that was deleted or corrupted.
        /// </param>
        /// <returns>
        /// true is the file was restored, otherwise false.
        /// </returns>
        public static bool Restore(string fileName) {
            string backup = ToBackupFileName(fileName);

            if (File.Exists(backup)) {
                // Overwrites whatever is at the target path.
                File.Copy(backup, fileName, true);
                return true;
            }

            return false;
        }

        /// <summary>
        /// Creates the backup folder if needed and replaces any earlier backup, so only the latest
        /// copy is kept.
        /// </summary>
        public static void Backup(string fileName) {
            string backup = ToBackupFileName(fileName);
            Directory.CreateDirectory(Path.GetDirectoryName(backup));

            File.Copy(fileName, backup, true);
        }

        /// <summary>
        /// e.g. "cam.ini" becomes "cam_20240101-120000.ini" in the same folder, using local time.
        /// </summary>
        public static void MakeBackupWithTimestamp(string fileName) {
            File.Move(fileName, Path.Combine(Path.GetDirectoryName(fileName),
                                             Path.GetFileNameWithoutExtension(fileName)
                                             + "_" + DateTime.Now.ToString("yyyyMMdd-HHmmss")
                                             + Path.GetExtension(fileName)));
        }
    }
}
