using System;
using System.ComponentModel;
using System.IO;
using System.Runtime.InteropServices;
using System.Text;
using Microsoft.Win32.SafeHandles;

namespace AuxiliaryFunctions.IO
{
    /// <summary>
    /// NTFS junctions (mount points) and symbolic links of folders.
    /// </summary>
    public static class JunctionPoint
    {
        private const uint FILE_READ_ATTRIBUTES = 0x80;
        private const uint FILE_SHARE_ALL = 7;
        private const uint OPEN_EXISTING = 3;
        private const uint FILE_FLAG_BACKUP_SEMANTICS = 0x02000000;
        private const uint FILE_FLAG_OPEN_REPARSE_POINT = 0x00200000;
        private const uint FSCTL_GET_REPARSE_POINT = 0x000900A8;
        private const int ERROR_NOT_A_REPARSE_POINT = 4390;
        private const int MAXIMUM_REPARSE_DATA_BUFFER_SIZE = 16 * 1024;
        private const uint IO_REPARSE_TAG_MOUNT_POINT = 0xA0000003;
        private const uint IO_REPARSE_TAG_SYMLINK = 0xA000000C;
        private const uint SYMLINK_FLAG_RELATIVE = 1;
        private const string NonInterpretedPrefix = @"\??\";

        /// <summary>
        /// The folder a junction or symbolic link points to, as the link stores it (for example
        /// D:\Orders for a junction made to D:\Orders); the path itself when it is no link or does
        /// not exist. Throws IOException when the link cannot be read.
        /// </summary>
        public static string GetTarget(string path)
        {
            if (Environment.OSVersion.Platform != PlatformID.Win32NT)
            {
                // Elsewhere only symbolic links exist.
                return SymbolicLink.GetTarget(path) ?? path;
            }

            var trimmed = path.TrimEnd(Path.DirectorySeparatorChar, Path.AltDirectorySeparatorChar);
            if (trimmed.Length == 0 || trimmed.EndsWith(":"))
            {
                return path;
            }

            var info = Directory.Exists(trimmed) ? (FileSystemInfo)new DirectoryInfo(trimmed) : new FileInfo(trimmed);
            if (!info.Exists || !info.Attributes.HasFlag(FileAttributes.ReparsePoint))
            {
                return path;
            }

            using (var handle = CreateFileW(trimmed, FILE_READ_ATTRIBUTES, FILE_SHARE_ALL, IntPtr.Zero, OPEN_EXISTING,
                       FILE_FLAG_BACKUP_SEMANTICS | FILE_FLAG_OPEN_REPARSE_POINT, IntPtr.Zero))
            {
                if (handle.IsInvalid)
                {
                    throw new IOException("Couldn't open " + path, new Win32Exception(Marshal.GetLastWin32Error()));
                }

                var buffer = new byte[MAXIMUM_REPARSE_DATA_BUFFER_SIZE];
                int returned;
                if (!DeviceIoControl(handle, FSCTL_GET_REPARSE_POINT, IntPtr.Zero, 0, buffer, buffer.Length, out returned, IntPtr.Zero))
                {
                    int error = Marshal.GetLastWin32Error();
                    if (error == ERROR_NOT_A_REPARSE_POINT)
                    {
                        return path;
                    }
                    throw new IOException("Couldn't read the reparse point " + path, new Win32Exception(error));
                }

                var target = ParseReparseData(buffer, returned);
                if (target == null)
                {
                    // Another kind of reparse point (a cloud placeholder, deduplicated file...).
                    return path;
                }

                return Path.IsPathRooted(target) ? target : Path.GetFullPath(Path.Combine(Path.GetDirectoryName(Path.GetFullPath(trimmed)), target));
            }
        }

        /// <summary>
        /// The target in a REPARSE_DATA_BUFFER of a junction or symbolic link: the substitute name
        /// without its \??\ prefix (\??\UNC\server\share becomes \\server\share), or the print name
        /// when there is no substitute name. Null for other reparse tags.
        /// </summary>
        private static string ParseReparseData(byte[] buffer, int length)
        {
            if (length < 16)
                return null;

            uint tag = BitConverter.ToUInt32(buffer, 0);
            int pathBuffer;
            bool relative = false;
            switch (tag)
            {
                case IO_REPARSE_TAG_MOUNT_POINT:
                    pathBuffer = 16;
                    break;
                case IO_REPARSE_TAG_SYMLINK:
                    pathBuffer = 20;
                    relative = (BitConverter.ToUInt32(buffer, 16) & SYMLINK_FLAG_RELATIVE) != 0;
                    break;
                default:
                    return null;
            }

            int substituteOffset = BitConverter.ToUInt16(buffer, 8);
            int substituteLength = BitConverter.ToUInt16(buffer, 10);
            int printOffset = BitConverter.ToUInt16(buffer, 12);
            int printLength = BitConverter.ToUInt16(buffer, 14);

            string name = substituteLength > 0
                ? Encoding.Unicode.GetString(buffer, pathBuffer + substituteOffset, substituteLength)
                : Encoding.Unicode.GetString(buffer, pathBuffer + printOffset, printLength);

            if (relative)
                return name;

            if (name.StartsWith(NonInterpretedPrefix + @"UNC\", StringComparison.OrdinalIgnoreCase))
                return @"\\" + name.Substring(NonInterpretedPrefix.Length + 4);

            if (name.StartsWith(NonInterpretedPrefix))
                return name.Substring(NonInterpretedPrefix.Length);

            return name;
        }

        [DllImport("kernel32.dll", CharSet = CharSet.Unicode, SetLastError = true)]
        private static extern SafeFileHandle CreateFileW(string name, uint access, uint share, IntPtr security, uint creation, uint flags, IntPtr template);

        [DllImport("kernel32.dll", SetLastError = true)]
        private static extern bool DeviceIoControl(SafeFileHandle device, uint ioControlCode, IntPtr inBuffer, int inBufferSize,
            [Out] byte[] outBuffer, int outBufferSize, out int bytesReturned, IntPtr overlapped);
    }
}
