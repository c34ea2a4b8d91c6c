using System;
using System.IO;
using Microsoft.Win32.SafeHandles;
using NLog;

namespace TubeInterop
{
    /// <summary>
    /// Win32 calls on raw handles, done with managed file I/O so they also run where there is no
    /// kernel32.dll. Failures return false and leave the Win32 error code in
    /// Marshal.GetLastWin32Error.
    /// </summary>
    public static class Kernel32
    {
        private static Logger log = LogManager.GetCurrentClassLogger();

        [ThreadStatic]
        private static byte[] copyBuffer;

        /// <summary>
        /// Writes nNumberOfBytesToWrite bytes from lpBuffer at the current position of the file
        /// behind hFile (e.g. a FileStream's SafeFileHandle.DangerousGetHandle()); the handle stays
        /// open and owned by its owner. Only synchronous writes are done: lpOverlapped must be
        /// IntPtr.Zero.
        /// </summary>
        public static bool WriteFile(IntPtr hFile, IntPtr lpBuffer, uint nNumberOfBytesToWrite, out uint lpNumberOfBytesWritten, IntPtr lpOverlapped)
        {
            lpNumberOfBytesWritten = 0;
            if ((hFile == IntPtr.Zero) || (hFile == new IntPtr(-1)))
            {
                Win32Error.Set(Win32Error.ERROR_INVALID_HANDLE);
                return false;
            }

            if (lpOverlapped != IntPtr.Zero)
            {
                Win32Error.Set(Win32Error.ERROR_NOT_SUPPORTED);
                return false;
            }

            if ((lpBuffer == IntPtr.Zero) && (nNumberOfBytesToWrite > 0))
            {
                Win32Error.Set(Win32Error.ERROR_INVALID_PARAMETER);
                return false;
            }

            try
            {
                if ((copyBuffer == null) || (copyBuffer.Length < Math.Min(nNumberOfBytesToWrite, 1 << 20)))
                {
                    copyBuffer = KernelFile.NewCopyBuffer(nNumberOfBytesToWrite);
                }

                // The wrapper does not own the handle, so disposing it leaves the file open.
                using (var handle = new SafeFileHandle(hFile, false))
                using (var stream = new FileStream(handle, FileAccess.Write, 1))
                {
                    lpNumberOfBytesWritten = KernelFile.CopyToStream(stream, lpBuffer, nNumberOfBytesToWrite, copyBuffer);
                    stream.Flush();
                }

                Win32Error.Set(Win32Error.ERROR_SUCCESS);
                return true;
            }
            catch (Exception e)
            {
                log.Debug(e, "WriteFile on handle {0} failed", hFile);
                Win32Error.Set(Win32Error.FromException(e));
                return false;
            }
        }
    }
}
