using System;
using System.ComponentModel;
using System.IO;
using System.Runtime.InteropServices;
using System.Text;
using Microsoft.Win32.SafeHandles;

namespace AuxiliaryFunctions.IO
{
    /// <summary>
    /// NTFS junctions (mount points) and symbolic links of folders. Where there are no junctions
    /// (Mono on Linux) a junction is a symbolic link.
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

        /// <summary>
        /// Whether path is a junction (elsewhere: a symbolic link) to a folder.
        /// </summary>
        public static bool Exists(string path)
        {
            try
            {
                return File.GetAttributes(path.TrimEnd(Path.DirectorySeparatorChar, Path.AltDirectorySeparatorChar)).HasFlag(FileAttributes.ReparsePoint)
                    && GetTarget(path) != path;
            }
            catch (IOException)
            {
                return false;
            }
        }

        /// <summary>
        /// Removes the junction path, not the folder it points to; nothing when path does not
        /// exist. Throws IOException when path is no junction.
        /// </summary>
        public static void Delete(string path)
        {
            if (!Exists(path))
            {
                if (Directory.Exists(path) || File.Exists(path))
                    throw new IOException("Path is not a junction point: " + path);
                return;
            }
            // Removing the link removes only the link (a junction is an empty folder to Windows).
            if (Environment.OSVersion.Platform == PlatformID.Win32NT)
                Directory.Delete(path, false);
            else if (unlink(path.TrimEnd(Path.DirectorySeparatorChar)) != 0)
                throw new IOException("Couldn't remove the link " + path, new Win32Exception(Marshal.GetLastWin32Error()));
        }

        /// <summary>
        /// Makes junctionPoint a junction to the existing folder targetDir; on other systems a
        /// symbolic link. An existing junction or empty folder at junctionPoint is replaced only
        /// when overwrite is set, else IOException.
        /// </summary>
        public static void Create(string junctionPoint, string targetDir, bool overwrite)
        {
            targetDir = Path.GetFullPath(targetDir);
            if (!Directory.Exists(targetDir))
                throw new IOException("Target path does not exist or is not a directory: " + targetDir);
            if (Exists(junctionPoint) || Directory.Exists(junctionPoint))
            {
                if (!overwrite)
                    throw new IOException("Directory already exists and overwrite parameter is false: " + junctionPoint);
                if (Exists(junctionPoint))
                    Delete(junctionPoint);
                else
                    Directory.Delete(junctionPoint, false);
            }

            if (Environment.OSVersion.Platform != PlatformID.Win32NT)
            {
                if (symlink(targetDir, junctionPoint.TrimEnd(Path.DirectorySeparatorChar)) != 0)
                    throw new IOException("Couldn't create the link " + junctionPoint, new Win32Exception(Marshal.GetLastWin32Error()));
                return;
            }

            Directory.CreateDirectory(junctionPoint);
            // REPARSE_DATA_BUFFER of a mount point: tag, data length, reserved, the substitute name
            // "\??\target" and an empty print name, both null terminated.
            var name = Encoding.Unicode.GetBytes(NonInterpretedPrefix + targetDir);
            var buffer = new byte[8 + 8 + name.Length + 4];
            BitConverter.GetBytes(IO_REPARSE_TAG_MOUNT_POINT).CopyTo(buffer, 0);
            BitConverter.GetBytes((ushort)(8 + name.Length + 4)).CopyTo(buffer, 4);
            BitConverter.GetBytes((ushort)name.Length).CopyTo(buffer, 10);
            BitConverter.GetBytes((ushort)(name.Length + 2)).CopyTo(buffer, 12);
            name.CopyTo(buffer, 16);
            using (var handle = CreateFileW(junctionPoint, GENERIC_WRITE, FILE_SHARE_ALL, IntPtr.Zero, OPEN_EXISTING,
                       FILE_FLAG_BACKUP_SEMANTICS | FILE_FLAG_OPEN_REPARSE_POINT, IntPtr.Zero))
            {
                int returned;
                if (handle.IsInvalid || !DeviceIoControl(handle, FSCTL_SET_REPARSE_POINT, buffer, buffer.Length, null, 0, out returned, IntPtr.Zero))
                {
                    var error = new Win32Exception(Marshal.GetLastWin32Error());
                    handle.Dispose();
                    Directory.Delete(junctionPoint, false);
                    throw new IOException("Unable to create junction point " + junctionPoint, error);
                }
            }
        }

        private const uint GENERIC_WRITE = 0x40000000;
        private const uint FSCTL_SET_REPARSE_POINT = 0x000900A4;

        [DllImport("kernel32.dll", SetLastError = true)]
        private static extern bool DeviceIoControl(SafeFileHandle device, uint ioControlCode, byte[] inBuffer, int inBufferSize,
            byte[] outBuffer, int outBufferSize, out int bytesReturned, IntPtr overlapped);

        [DllImport("libc", SetLastError = true)]
        private static extern int symlink(string target, string linkPath);

        [DllImport("libc", SetLastError = true)]
        private static extern int unlink(string path);

        [DllImport("kernel32.dll", CharSet = CharSet.Unicode, SetLastError = true)]
        private static extern SafeFileHandle CreateFileW(string name, uint access, uint share, IntPtr security, uint creation, uint flags, IntPtr template);

        [DllImport("kernel32.dll", SetLastError = true)]
        private static extern bool DeviceIoControl(SafeFileHandle device, uint ioControlCode, IntPtr inBuffer, int inBufferSize,
            [Out] byte[] outBuffer, int outBufferSize, out int bytesReturned, IntPtr overlapped);
    }
}
