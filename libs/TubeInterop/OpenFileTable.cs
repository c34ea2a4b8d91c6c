using System;
using System.Collections.Generic;
using System.IO;

namespace TubeInterop
{
    /// <summary>
    /// The Win32 share check between the handles KernelFile holds in this process: a new open
    /// fails when it asks for an access an open handle does not share, or refuses to share an
    /// access an open handle has. FileStream alone does not check this on every runtime (Mono
    /// lets a reader that shares only reading open a file another handle writes).
    /// </summary>
    internal static class OpenFileTable
    {
        internal sealed class Entry
        {
            internal readonly string Path;
            internal readonly bool Read;
            internal readonly bool Write;
            internal readonly EFileShare Share;

            internal Entry(string path, bool read, bool write, EFileShare share)
            {
                Path = path;
                Read = read;
                Write = write;
                Share = share;
            }
        }

        private static readonly Dictionary<string, List<Entry>> openFiles =
            new Dictionary<string, List<Entry>>(System.IO.Path.DirectorySeparatorChar == '\\' ? StringComparer.OrdinalIgnoreCase : StringComparer.Ordinal);

        /// <summary>
        /// Registers an open; returns null, registering nothing, on a sharing violation.
        /// </summary>
        internal static Entry TryRegister(string fullPath, bool read, bool write, EFileShare share)
        {
            lock (openFiles)
            {
                if (!openFiles.TryGetValue(fullPath, out var handles))
                {
                    handles = new List<Entry>();
                }

                foreach (var other in handles)
                {
                    if ((read && !other.Share.HasFlag(EFileShare.FILE_SHARE_READ)) ||
                        (write && !other.Share.HasFlag(EFileShare.FILE_SHARE_WRITE)) ||
                        (other.Read && !share.HasFlag(EFileShare.FILE_SHARE_READ)) ||
                        (other.Write && !share.HasFlag(EFileShare.FILE_SHARE_WRITE)))
                    {
                        return null;
                    }
                }

                var entry = new Entry(fullPath, read, write, share);
                handles.Add(entry);
                openFiles[fullPath] = handles;
                return entry;
            }
        }

        internal static void Unregister(Entry entry)
        {
            if (entry == null)
            {
                return;
            }

            lock (openFiles)
            {
                if (openFiles.TryGetValue(entry.Path, out var handles))
                {
                    handles.Remove(entry);
                    if (handles.Count == 0)
                    {
                        openFiles.Remove(entry.Path);
                    }
                }
            }
        }
    }
}
