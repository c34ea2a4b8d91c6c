/*
 * Finds where a symbolic link of a file or folder points. It checks that the path exists and
 * carries the reparse point attribute, then reads the link: with readlink on Unix, and through a
 * file handle and GetFinalPathNameByHandleW elsewhere. It turns the answer into a full path. Both
 * readers return null on failure, and GetTarget passes that null on.
 */
using System;
using System.IO;
using System.Runtime.InteropServices;
using System.Text;

namespace AuxiliaryFunctions.IO
{
    /// <summary>
    /// Resolves symbolic links of files and folders.
    /// </summary>
    public static class SymbolicLink
    {
        /// <summary>
        /// The full path the link points to, or null when path is no symbolic link.
        /// </summary>
        public static string GetTarget(string path)
        {
            var info = Directory.Exists(path) ? (FileSystemInfo)new DirectoryInfo(path) : new FileInfo(path);
            if (!info.Exists || !info.Attributes.HasFlag(FileAttributes.ReparsePoint))
            {
                return null;
            }

            // Trailing separators are dropped so that the link itself is read and GetDirectoryName
            // yields its parent: "/a/b/link/" becomes "/a/b/link".
            var trimmed = path.TrimEnd(Path.DirectorySeparatorChar, Path.AltDirectorySeparatorChar);
            var target = Environment.OSVersion.Platform == PlatformID.Unix ? ReadLinkUnix(trimmed) : ReadLinkWindows(trimmed);
            if (target == null)
            {
                return null;
            }
            // A relative target is taken from the link's folder, so "/a/b/link" with target "../c"
            // gives "/a/c". An absolute target, such as the Windows reader returns, stands as it
            // is.
            return Path.GetFullPath(Path.Combine(Path.GetDirectoryName(Path.GetFullPath(trimmed)), target));
        }

        private static string ReadLinkUnix(string path)
        {
            var buffer = new byte[4096];
            var length = readlink(path, buffer, buffer.Length);
            // readlink adds no terminating zero, so only the returned byte count is decoded; a
            // negative count means failure.
            return length < 0 ? null : Encoding.UTF8.GetString(buffer, 0, (int)length);
        }

        private static string ReadLinkWindows(string path)
        {
            using (var handle = CreateFileW(path, 0, 7, IntPtr.Zero, 3, 0x02000000, IntPtr.Zero))
            {
                if (handle.IsInvalid)
                {
                    return null;
                }
                var buffer = new StringBuilder(1024);
                var length = GetFinalPathNameByHandleW(handle, buffer, buffer.Capacity, 0);
                // A length equal to the buffer's capacity or longer means the path did not fit, so
                // it is refused rather than cut.
                if (length == 0 || length >= buffer.Capacity)
                {
                    return null;
                }
                var result = buffer.ToString();
                // Removes the extended-length prefix: "\\?\UNC\server\share" becomes
                // "\\server\share", and "\\?\C:\x" becomes "C:\x".
                return result.StartsWith(@"\\?\UNC\") ? @"\\" + result.Substring(8) : result.StartsWith(@"\\?\") ? result.Substring(4) : result;
            }
        }

        [DllImport("libc", SetLastError = true)]
        private static extern long readlink(string path, byte[] buffer, long size);

        [DllImport("kernel32.dll", CharSet = CharSet.Unicode, SetLastError = true)]
        private static extern Microsoft.Win32.SafeHandles.SafeFileHandle CreateFileW(string name, uint access, uint share, IntPtr security, uint creation, uint flags, IntPtr template);

        [DllImport("kernel32.dll", CharSet = CharSet.Unicode, SetLastError = true)]
        private static extern int GetFinalPathNameByHandleW(Microsoft.Win32.SafeHandles.SafeFileHandle handle, StringBuilder path, int length, int flags);
    }
}
