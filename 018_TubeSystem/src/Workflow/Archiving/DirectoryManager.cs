/*
 * Puts the three folder operations that archiving needs behind IDirectoryManager, with
 * DirectoryManager carrying them out on the real file system.
 */
using System.IO;

namespace TubeSystem.Workflow.Archiving
{
    /// <summary>
    /// Folder operations of the archiving strategies.
    /// </summary>
    interface IDirectoryManager
    {
        bool Exists(string directory);
        void Delete(string directory);
        void Copy(string sourceDirectory, string destDirectory);
    }

    /// <summary>
    /// Folder operations on the file system; Delete and Copy include all subfolders.
    /// </summary>
    class DirectoryManager : IDirectoryManager
    {
        public bool Exists(string directory)
        {
            return Directory.Exists(directory);
        }

        public void Delete(string directory)
        {
            // The true flag deletes files and subfolders too; without it a non-empty folder would
            // throw IOException.
            Directory.Delete(directory, true);
        }

        public void Copy(string sourceDirectory, string destDirectory)
        {
            // Creating the target first lets the copy start whether or not that folder exists.
            // Existing files there are overwritten, and each subfolder is copied by this same
            // method, recursively.
            Directory.CreateDirectory(destDirectory);
            foreach (var file in Directory.GetFiles(sourceDirectory))
            {
                File.Copy(file, Path.Combine(destDirectory, Path.GetFileName(file)), true);
            }
            foreach (var subDirectory in Directory.GetDirectories(sourceDirectory))
            {
                Copy(subDirectory, Path.Combine(destDirectory, Path.GetFileName(subDirectory)));
            }
        }
    }
}
