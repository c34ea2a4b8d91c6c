using System;
using System.IO;
using System.Reflection;
using System.Runtime.InteropServices;

namespace TubeInterop
{
    /// <summary>
    /// Win32 error codes the managed file calls report, and the way they are handed to
    /// Marshal.GetLastWin32Error as a P/Invoke of kernel32 would.
    /// </summary>
    internal static class Win32Error
    {
        internal const int ERROR_SUCCESS = 0;
        internal const int ERROR_FILE_NOT_FOUND = 2;
        internal const int ERROR_PATH_NOT_FOUND = 3;
        internal const int ERROR_ACCESS_DENIED = 5;
        internal const int ERROR_INVALID_HANDLE = 6;
        internal const int ERROR_GEN_FAILURE = 31;
        internal const int ERROR_SHARING_VIOLATION = 32;
        internal const int ERROR_NOT_SUPPORTED = 50;
        internal const int ERROR_FILE_EXISTS = 80;
        internal const int ERROR_INVALID_PARAMETER = 87;
        internal const int ERROR_DISK_FULL = 112;
        internal const int ERROR_NEGATIVE_SEEK = 131;
        internal const int ERROR_ALREADY_EXISTS = 183;
        internal const int ERROR_FILENAME_EXCED_RANGE = 206;

        /// <summary>
        /// The runtime's own setter of the last P/Invoke error (internal on .NET Framework and
        /// Mono, public under another name on newer runtimes); null when none is found, then only
        /// KernelFile.LastError carries the code.
        /// </summary>
        private static readonly Action<int> setLastWin32Error = FindSetter();

        private static Action<int> FindSetter()
        {
            foreach (var name in new[] { "SetLastWin32Error", "SetLastPInvokeError" })
            {
                var method = typeof(Marshal).GetMethod(name, BindingFlags.Static | BindingFlags.Public | BindingFlags.NonPublic, null, new[] { typeof(int) }, null);
                if (method != null)
                {
                    try
                    {
                        return (Action<int>) Delegate.CreateDelegate(typeof(Action<int>), method);
                    }
                    catch (ArgumentException)
                    {
                    }
                }
            }

            return null;
        }

        /// <summary>
        /// Makes the code visible to Marshal.GetLastWin32Error on the calling thread.
        /// </summary>
        internal static void Set(int code)
        {
            setLastWin32Error?.Invoke(code);
        }

        /// <summary>
        /// The Win32 code behind a managed I/O exception: an HRESULT of facility Win32
        /// (0x8007xxxx) gives its low word, otherwise the exception type decides.
        /// </summary>
        internal static int FromException(Exception e)
        {
            var hr = e.HResult;
            if ((hr & 0xFFFF0000) == 0x80070000)
            {
                return hr & 0xFFFF;
            }

            switch (e)
            {
                case FileNotFoundException _:
                    return ERROR_FILE_NOT_FOUND;
                case DirectoryNotFoundException _:
                    return ERROR_PATH_NOT_FOUND;
                case PathTooLongException _:
                    return ERROR_FILENAME_EXCED_RANGE;
                case UnauthorizedAccessException _:
                    return ERROR_ACCESS_DENIED;
                case ObjectDisposedException _:
                    return ERROR_INVALID_HANDLE;
                case ArgumentException _:
                    return ERROR_INVALID_PARAMETER;
                case NotSupportedException _:
                    return ERROR_NOT_SUPPORTED;
                default:
                    return ERROR_GEN_FAILURE;
            }
        }
    }
}
