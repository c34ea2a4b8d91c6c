/*
 * Wraps KernelFile reads, writes and pointer moves so that each one either completes fully or
 * throws, naming the part of the file (the what argument) and the file in the message. Reads tell
 * a failed call, thrown as IOException with the Win32 error text, apart from a short read, thrown
 * as InvalidDataException. Writes treat both cases as IOException. Seek and Position share
 * SetFilePointerEx, and Position moves by zero to learn where the pointer is.
 */
using System;
using System.ComponentModel;
using System.IO;
using TubeInterop;

namespace TubeRecorder.DefectFile
{
    /// <summary>
    /// Whole-block reads and writes on a KernelFile that throw instead of returning false, for
    /// the defect and index file records.
    /// </summary>
    internal static class DefectFileIO
    {
        /// <summary>
        /// Reads exactly count bytes at the file pointer; a short read means the file ends inside
        /// a record and throws InvalidDataException.
        /// </summary>
        internal static void ReadExactly(KernelFile file, byte[] buffer, int count, string what)
        {
            if (!file.ReadFile(buffer, (uint) count, out var read))
            {
                throw new IOException($"Reading the {what} of '{file.FileName}' failed: {new Win32Exception(file.LastError).Message}");
            }

            // A successful call that returns fewer bytes means the file ended inside a record, for
            // example 100 of 256 bytes of a header.
            if (read != count)
            {
                throw new InvalidDataException($"The {what} of '{file.FileName}' is incomplete: {read} of {count} bytes.");
            }
        }

        /// <summary>
        /// Same checks for unmanaged memory; the caller must make sure buffer holds at least count
        /// bytes.
        /// </summary>
        internal static void ReadExactly(KernelFile file, IntPtr buffer, uint count, string what)
        {
            if (!file.ReadFile(buffer, count, out var read))
            {
                throw new IOException($"Reading the {what} of '{file.FileName}' failed: {new Win32Exception(file.LastError).Message}");
            }

            if (read != count)
            {
                throw new InvalidDataException($"The {what} of '{file.FileName}' is incomplete: {read} of {count} bytes.");
            }
        }

        internal static void WriteExactly(KernelFile file, byte[] buffer, int count, string what)
        {
            // A write that succeeds but stores fewer than count bytes is thrown as the same
            // IOException as a failed call.
            if (!file.WriteFile(buffer, (uint) count, out var written) || written != count)
            {
                throw new IOException($"Writing the {what} of '{file.FileName}' failed: {new Win32Exception(file.LastError).Message}");
            }
        }

        internal static void WriteExactly(KernelFile file, IntPtr buffer, uint count, string what)
        {
            if (!file.WriteFile(buffer, count, out var written) || written != count)
            {
                throw new IOException($"Writing the {what} of '{file.FileName}' failed: {new Win32Exception(file.LastError).Message}");
            }
        }

        internal static void Seek(KernelFile file, long position, MoveMethod method, string what)
        {
            if (!file.SetFilePointerEx(position, out _, method))
            {
                throw new IOException($"Moving to the {what} of '{file.FileName}' failed: {new Win32Exception(file.LastError).Message}");
            }
        }

        internal static long Position(KernelFile file)
        {
            // Moving zero bytes from FILE_CURRENT leaves the pointer where it is and returns its
            // absolute position.
            if (!file.SetFilePointerEx(0, out var position, MoveMethod.FILE_CURRENT))
            {
                throw new IOException($"The file pointer of '{file.FileName}' can't be read: {new Win32Exception(file.LastError).Message}");
            }

            return position;
        }
    }
}
