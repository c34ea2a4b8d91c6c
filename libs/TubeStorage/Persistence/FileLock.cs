using System;
using System.IO;
using System.Threading;
using NLog;

namespace TubeStorage.Persistence
{
    /// <summary>
    /// Advisory lock on a file, shared by all processes that use <see cref="FileLock"/> on the
    /// same path. The file itself is not opened: the lock is held on a sidecar file
    /// <c>&lt;path&gt;.lock</c>, so the holder may read, replace and delete the locked file. The
    /// lock is tried once; <see cref="IsLocked"/> tells whether it was obtained. Disposing releases
    /// it and removes the sidecar file.
    /// </summary>
    /// <remarks>
    /// The sidecar is opened exclusively; on Windows that excludes every process and the file is
    /// deleted on close. Under Mono on Unix share modes only hold within one process, so the
    /// sidecar is also locked with a byte-range lock (fcntl) against other processes, and the
    /// holder deletes it before it lets go.
    /// </remarks>
    public sealed class FileLock : IDisposable
    {
        private static Logger log = LogManager.GetCurrentClassLogger();

        /// <summary>
        /// Ending appended to the locked path to name the sidecar file.
        /// </summary>
        internal const string LockExtension = ".lock";

        private static readonly bool IsUnix = Path.DirectorySeparatorChar == '/';

        private readonly string m_lockPath;
        private FileStream m_stream;

        /// <summary>
        /// Tries to lock <paramref name="path"/>.
        /// </summary>
        public FileLock(string path)
        {
            if (string.IsNullOrEmpty(path))
            {
                throw new ArgumentException("The path must not be empty.", nameof(path));
            }
            m_lockPath = Path.GetFullPath(path) + LockExtension;
            m_stream = TryAcquire(m_lockPath);
        }

        /// <summary>
        /// Tries to lock <paramref name="file"/>.
        /// </summary>
        public FileLock(FileInfo file) : this((file ?? throw new ArgumentNullException(nameof(file))).FullName)
        {
        }

        /// <summary>
        /// True while this instance holds the lock.
        /// </summary>
        public bool IsLocked => m_stream != null;

        /// <summary>
        /// Releases the lock if it is held.
        /// </summary>
        public void Dispose()
        {
            FileStream stream = Interlocked.Exchange(ref m_stream, null);
            if (stream == null)
            {
                return;
            }
            if (IsUnix)
            {
                // Removed while still locked, so no other process can lock this file afterwards
                // and believe it holds the lock on the path.
                try
                {
                    File.Delete(m_lockPath);
                }
                catch (Exception ex) when (ex is IOException || ex is UnauthorizedAccessException)
                {
                    log.Debug(ex, "Lock file {0} could not be removed", m_lockPath);
                }
            }
            stream.Dispose();
        }

        private static FileStream TryAcquire(string lockPath)
        {
            FileStream stream = null;
            try
            {
                // A failed contender must not delete the file on close under Unix, so the holder
                // removes it itself there (see Dispose).
                stream = new FileStream(lockPath, FileMode.OpenOrCreate, FileAccess.ReadWrite, FileShare.None, 1, IsUnix ? FileOptions.None : FileOptions.DeleteOnClose);
                if (IsUnix)
                {
                    stream.Lock(0, 1);
                    if (!File.Exists(lockPath))
                    {
                        // The previous holder removed the file between our open and our lock.
                        stream.Dispose();
                        return null;
                    }
                }
                return stream;
            }
            catch (Exception ex) when (ex is IOException || ex is UnauthorizedAccessException)
            {
                stream?.Dispose();
                log.Debug("{0} is not available: {1}", lockPath, ex.Message);
                return null;
            }
        }
    }
}
