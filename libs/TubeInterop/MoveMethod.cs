namespace TubeInterop
{
    /// <summary>
    /// Origin of KernelFile.SetFilePointerEx, with the Win32 dwMoveMethod values.
    /// </summary>
    public enum MoveMethod : uint
    {
        FILE_BEGIN = 0,
        FILE_CURRENT = 1,
        FILE_END = 2
    }
}
