using System;

namespace TubeInterop
{
    /// <summary>
    /// Access rights for KernelFile.CreateFile, with the values of the Win32 dwDesiredAccess
    /// flags.
    /// </summary>
    [Flags]
    public enum EFileAccess : uint
    {
        GENERIC_READ = 0x80000000,
        GENERIC_WRITE = 0x40000000
    }
}
