using System;

namespace TubeInterop
{
    /// <summary>
    /// Share mode for KernelFile.CreateFile, with the values of the Win32 dwShareMode flags; 0
    /// shares nothing.
    /// </summary>
    [Flags]
    public enum EFileShare : uint
    {
        FILE_SHARE_NONE = 0x00000000,
        FILE_SHARE_READ = 0x00000001,
        FILE_SHARE_WRITE = 0x00000002,
        FILE_SHARE_DELETE = 0x00000004
    }
}
