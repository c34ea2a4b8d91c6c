using System;

namespace TubeInterop
{
    /// <summary>
    /// File attributes and flags for KernelFile.CreateFile, with the Win32 dwFlagsAndAttributes
    /// values; the flags are mapped to the matching FileOptions.
    /// </summary>
    [Flags]
    public enum EFileAttributes : uint
    {
        FILE_ATTRIBUTE_NORMAL = 0x00000080,
        FILE_FLAG_DELETE_ON_CLOSE = 0x04000000,
        FILE_FLAG_SEQUENTIAL_SCAN = 0x08000000,
        FILE_FLAG_RANDOM_ACCESS = 0x10000000,
        FILE_FLAG_WRITE_THROUGH = 0x80000000
    }
}
