using System;
using System.IO;
using System.Runtime.InteropServices;
using NLog;

namespace TubeInterop
{
    /// <summary>
    /// One file handle with the calls and results of the Win32 file API (CreateFile, ReadFile,
    /// WriteFile, SetFilePointerEx, FlushFileBuffers), done with managed file I/O. Calls return
    /// false on failure and leave the Win32 error code in LastError and in
    /// Marshal.GetLastWin32Error. Writes reach the operating system before they return, so other
    /// handles on the file see them at once, as with an unbuffered Win32 handle.
    /// </summary>
    public class KernelFile : IDisposable
    {
        private static Logger log = LogManager.GetCurrentClassLogger();

        private const int CopyChunkSize = 1 << 20;

        private FileStream stream;
        private OpenFileTable.Entry shareEntry;
        private bool canRead;
        private bool canWrite;
        private byte[] copyBuffer;

        /// <summary>
        /// Full path given to the last CreateFile, also when it failed; null before.
        /// </summary>
        public string FileName { get; private set; }

        /// <summary>
        /// Win32 error code of the last call on this instance, 0 after success (183,
        /// ERROR_ALREADY_EXISTS, when CREATE_ALWAYS or OPEN_ALWAYS found the file).
        /// </summary>
        public int LastError { get; private set; }

        /// <summary>
        /// Opens or creates the file as Win32 CreateFile does; an earlier handle of this instance
        /// is closed first. Returns false when the file cannot be opened, e.g. error 2 for a
        /// missing file with OPEN_EXISTING or 32 when the share modes of open handles forbid it.
        /// </summary>
        public bool CreateFile(string fileName, EFileAccess access, EFileShare share, ECreationDisposition creationDisposition, EFileAttributes attributes)
        {
            Close();

            var read = access.HasFlag(EFileAccess.GENERIC_READ);
            var write = access.HasFlag(EFileAccess.GENERIC_WRITE);

            FileMode mode;
            switch (creationDisposition)
            {
                case ECreationDisposition.CREATE_NEW:
                    mode = FileMode.CreateNew;
                    break;
                case ECreationDisposition.CREATE_ALWAYS:
                    mode = FileMode.Create;
                    break;
                case ECreationDisposition.OPEN_EXISTING:
                    mode = FileMode.Open;
                    break;
                case ECreationDisposition.OPEN_ALWAYS:
                    mode = FileMode.OpenOrCreate;
                    break;
                case ECreationDisposition.TRUNCATE_EXISTING:
                    mode = FileMode.Truncate;
                    break;
                default:
                    return Fail(Win32Error.ERROR_INVALID_PARAMETER);
            }

            // Creating or truncating needs write access, as in Win32.
            if (!write && (mode == FileMode.Create || mode == FileMode.CreateNew || mode == FileMode.Truncate))
            {
                return Fail(Win32Error.ERROR_ACCESS_DENIED);
            }

            string fullPath;
            try
            {
                fullPath = Path.GetFullPath(fileName);
            }
            catch (Exception e)
            {
                return Fail(Win32Error.FromException(e));
            }

            var fileShare = FileShare.None;
            if (share.HasFlag(EFileShare.FILE_SHARE_READ))
            {
                fileShare |= FileShare.Read;
            }

            if (share.HasFlag(EFileShare.FILE_SHARE_WRITE))
            {
                fileShare |= FileShare.Write;
            }

            if (share.HasFlag(EFileShare.FILE_SHARE_DELETE))
            {
                fileShare |= FileShare.Delete;
            }

            var options = FileOptions.None;
            if (attributes.HasFlag(EFileAttributes.FILE_FLAG_WRITE_THROUGH))
            {
                options |= FileOptions.WriteThrough;
            }

            if (attributes.HasFlag(EFileAttributes.FILE_FLAG_DELETE_ON_CLOSE))
            {
                options |= FileOptions.DeleteOnClose;
            }

            if (attributes.HasFlag(EFileAttributes.FILE_FLAG_SEQUENTIAL_SCAN))
            {
                options |= FileOptions.SequentialScan;
            }

            if (attributes.HasFlag(EFileAttributes.FILE_FLAG_RANDOM_ACCESS))
            {
                options |= FileOptions.RandomAccess;
            }

            FileName = fullPath;
            var entry = OpenFileTable.TryRegister(fullPath, read, write, share);
            if (entry == null)
            {
                return Fail(Win32Error.ERROR_SHARING_VIOLATION);
            }

            try
            {
                var existed = File.Exists(fullPath);
                // A handle without read or write rights (Win32 allows querying only) is opened for
                // reading, but reads and writes through it are refused.
                var fileAccess = write ? (read ? FileAccess.ReadWrite : FileAccess.Write) : FileAccess.Read;
                // Buffer size 1 switches the FileStream buffer off where the runtime allows it;
                // the rest is done by flushing after each write and re-seeking before each read.
                stream = new FileStream(fullPath, mode, fileAccess, fileShare, 1, options);
                shareEntry = entry;
                canRead = read;
                canWrite = write;

                var alreadyExists = existed && (mode == FileMode.Create || mode == FileMode.OpenOrCreate);
                return Succeed(alreadyExists ? Win32Error.ERROR_ALREADY_EXISTS : Win32Error.ERROR_SUCCESS);
            }
            catch (Exception e)
            {
                OpenFileTable.Unregister(entry);
                log.Debug(e, "CreateFile failed for {0}", fullPath);
                return Fail(Win32Error.FromException(e));
            }
        }

        /// <summary>
        /// Reads up to numberOfBytesToRead bytes at the file pointer into unmanaged memory; at the
        /// end of the file it succeeds with fewer or zero bytes, as Win32 ReadFile does.
        /// </summary>
        public bool ReadFile(IntPtr buffer, uint numberOfBytesToRead, out uint numberOfBytesRead)
        {
            numberOfBytesRead = 0;
            if (!CheckOpen(canRead))
            {
                return false;
            }

            if ((buffer == IntPtr.Zero) && (numberOfBytesToRead > 0))
            {
                return Fail(Win32Error.ERROR_INVALID_PARAMETER);
            }

            try
            {
                DropReadBuffer();
                var chunk = GetCopyBuffer();
                while (numberOfBytesRead < numberOfBytesToRead)
                {
                    var wanted = (int) Math.Min(chunk.Length, numberOfBytesToRead - numberOfBytesRead);
                    var got = ReadFully(chunk, 0, wanted);
                    Marshal.Copy(chunk, 0, new IntPtr(buffer.ToInt64() + numberOfBytesRead), got);
                    numberOfBytesRead += (uint) got;
                    if (got < wanted)
                    {
                        break;
                    }
                }

                return Succeed(Win32Error.ERROR_SUCCESS);
            }
            catch (Exception e)
            {
                return Fail(Win32Error.FromException(e));
            }
        }

        /// <summary>
        /// Reads up to numberOfBytesToRead bytes at the file pointer into the start of buffer.
        /// </summary>
        public bool ReadFile(byte[] buffer, uint numberOfBytesToRead, out uint numberOfBytesRead)
        {
            numberOfBytesRead = 0;
            if (!CheckOpen(canRead))
            {
                return false;
            }

            if ((buffer == null) || (numberOfBytesToRead > buffer.Length))
            {
                return Fail(Win32Error.ERROR_INVALID_PARAMETER);
            }

            try
            {
                DropReadBuffer();
                numberOfBytesRead = (uint) ReadFully(buffer, 0, (int) numberOfBytesToRead);
                return Succeed(Win32Error.ERROR_SUCCESS);
            }
            catch (Exception e)
            {
                return Fail(Win32Error.FromException(e));
            }
        }

        /// <summary>
        /// Writes numberOfBytesToWrite bytes from unmanaged memory at the file pointer and hands
        /// them to the operating system before returning.
        /// </summary>
        public bool WriteFile(IntPtr buffer, uint numberOfBytesToWrite, out uint numberOfBytesWritten)
        {
            numberOfBytesWritten = 0;
            if (!CheckOpen(canWrite))
            {
                return false;
            }

            if ((buffer == IntPtr.Zero) && (numberOfBytesToWrite > 0))
            {
                return Fail(Win32Error.ERROR_INVALID_PARAMETER);
            }

            try
            {
                numberOfBytesWritten = CopyToStream(stream, buffer, numberOfBytesToWrite, GetCopyBuffer());
                stream.Flush();
                return Succeed(Win32Error.ERROR_SUCCESS);
            }
            catch (Exception e)
            {
                return Fail(Win32Error.FromException(e));
            }
        }

        /// <summary>
        /// Writes the first numberOfBytesToWrite bytes of buffer at the file pointer.
        /// </summary>
        public bool WriteFile(byte[] buffer, uint numberOfBytesToWrite, out uint numberOfBytesWritten)
        {
            numberOfBytesWritten = 0;
            if (!CheckOpen(canWrite))
            {
                return false;
            }

            if ((buffer == null) || (numberOfBytesToWrite > buffer.Length))
            {
                return Fail(Win32Error.ERROR_INVALID_PARAMETER);
            }

            try
            {
                stream.Write(buffer, 0, (int) numberOfBytesToWrite);
                stream.Flush();
                numberOfBytesWritten = numberOfBytesToWrite;
                return Succeed(Win32Error.ERROR_SUCCESS);
            }
            catch (Exception e)
            {
                return Fail(Win32Error.FromException(e));
            }
        }

        /// <summary>
        /// Moves the file pointer like Win32 SetFilePointerEx: a position past the end is allowed,
        /// a negative one fails with ERROR_NEGATIVE_SEEK. newFilePointer is the new position, 0
        /// when the call fails.
        /// </summary>
        public bool SetFilePointerEx(long distanceToMove, out long newFilePointer, MoveMethod moveMethod)
        {
            newFilePointer = 0;
            if (!CheckOpen(true))
            {
                return false;
            }

            try
            {
                long origin;
                switch (moveMethod)
                {
                    case MoveMethod.FILE_BEGIN:
                        origin = 0;
                        break;
                    case MoveMethod.FILE_CURRENT:
                        origin = stream.Position;
                        break;
                    case MoveMethod.FILE_END:
                        origin = stream.Length;
                        break;
                    default:
                        return Fail(Win32Error.ERROR_INVALID_PARAMETER);
                }

                var target = origin + distanceToMove;
                if (target < 0)
                {
                    return Fail(Win32Error.ERROR_NEGATIVE_SEEK);
                }

                newFilePointer = stream.Seek(target, SeekOrigin.Begin);
                return Succeed(Win32Error.ERROR_SUCCESS);
            }
            catch (Exception e)
            {
                return Fail(Win32Error.FromException(e));
            }
        }

        /// <summary>
        /// Writes the file's data through to the disk; as in Win32 the handle needs write access.
        /// </summary>
        public bool FlushFileBuffers()
        {
            if (!CheckOpen(canWrite))
            {
                return false;
            }

            try
            {
                stream.Flush(true);
                return Succeed(Win32Error.ERROR_SUCCESS);
            }
            catch (Exception e)
            {
                return Fail(Win32Error.FromException(e));
            }
        }

        /// <summary>
        /// Current length of the file in bytes.
        /// </summary>
        public bool GetFileSizeEx(out long fileSize)
        {
            fileSize = 0;
            if (!CheckOpen(true))
            {
                return false;
            }

            try
            {
                fileSize = stream.Length;
                return Succeed(Win32Error.ERROR_SUCCESS);
            }
            catch (Exception e)
            {
                return Fail(Win32Error.FromException(e));
            }
        }

        /// <summary>
        /// Closes the handle; further calls fail with ERROR_INVALID_HANDLE until CreateFile.
        /// </summary>
        public void Dispose()
        {
            Close();
            GC.SuppressFinalize(this);
        }

        ~KernelFile()
        {
            // The FileStream closes its own handle when it is finalized; only this process's share
            // entry is left to release.
            OpenFileTable.Unregister(shareEntry);
        }

        /// <summary>
        /// Copies length bytes from unmanaged memory to a stream through the managed chunk
        /// buffer; returns the bytes written.
        /// </summary>
        internal static uint CopyToStream(Stream target, IntPtr source, uint length, byte[] chunk)
        {
            uint written = 0;
            while (written < length)
            {
                var count = (int) Math.Min(chunk.Length, length - written);
                Marshal.Copy(new IntPtr(source.ToInt64() + written), chunk, 0, count);
                target.Write(chunk, 0, count);
                written += (uint) count;
            }

            return written;
        }

        internal static byte[] NewCopyBuffer(uint length)
        {
            return new byte[Math.Max(1, Math.Min(CopyChunkSize, length))];
        }

        private void Close()
        {
            if (stream != null)
            {
                try
                {
                    stream.Dispose();
                }
                catch (Exception e)
                {
                    log.Warn(e, "Closing {0} failed", FileName);
                }

                stream = null;
            }

            OpenFileTable.Unregister(shareEntry);
            shareEntry = null;
            canRead = canWrite = false;
        }

        private byte[] GetCopyBuffer()
        {
            return copyBuffer ?? (copyBuffer = new byte[CopyChunkSize]);
        }

        /// <summary>
        /// Seeking to the current position drops bytes a runtime may have read ahead, so data
        /// another handle wrote since is read from the file.
        /// </summary>
        private void DropReadBuffer()
        {
            stream.Seek(stream.Position, SeekOrigin.Begin);
        }

        private int ReadFully(byte[] buffer, int offset, int count)
        {
            var total = 0;
            while (total < count)
            {
                var got = stream.Read(buffer, offset + total, count - total);
                if (got <= 0)
                {
                    break;
                }

                total += got;
            }

            return total;
        }

        private bool CheckOpen(bool accessGranted)
        {
            if (stream == null)
            {
                return Fail(Win32Error.ERROR_INVALID_HANDLE);
            }

            if (!accessGranted)
            {
                return Fail(Win32Error.ERROR_ACCESS_DENIED);
            }

            return true;
        }

        private bool Succeed(int code)
        {
            LastError = code;
            Win32Error.Set(code);
            return true;
        }

        private bool Fail(int code)
        {
            LastError = code;
            Win32Error.Set(code);
            return false;
        }
    }
}
