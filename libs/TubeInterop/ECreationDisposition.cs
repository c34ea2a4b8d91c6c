namespace TubeInterop
{
    /// <summary>
    /// What KernelFile.CreateFile does when the file exists or not, with the Win32
    /// dwCreationDisposition values.
    /// </summary>
    public enum ECreationDisposition : uint
    {
        /// <summary>
        /// Creates a new file; fails with ERROR_FILE_EXISTS if it exists.
        /// </summary>
        CREATE_NEW = 1,

        /// <summary>
        /// Creates a new file or truncates an existing one.
        /// </summary>
        CREATE_ALWAYS = 2,

        /// <summary>
        /// Opens an existing file; fails with ERROR_FILE_NOT_FOUND if it does not exist.
        /// </summary>
        OPEN_EXISTING = 3,

        /// <summary>
        /// Opens the file, creating it if it does not exist.
        /// </summary>
        OPEN_ALWAYS = 4,

        /// <summary>
        /// Opens an existing file and truncates it to zero bytes.
        /// </summary>
        TRUNCATE_EXISTING = 5
    }
}
