using System;
using System.ComponentModel;
using System.IO;
using NLog;
using TubeInterop;

namespace TubeRecorder.DefectFile.Index
{
    /// <summary>
    /// The index (.tdi) beside a defect file: one fixed-size record per entry with its number,
    /// type, reference and file position, so a reader can go straight to entry N. One instance
    /// is the writer, a shared reader of a live writer (it follows the writer's counters), a
    /// reader of a finished file, or an index kept in memory only (service mode).
    /// </summary>
    /// <remarks>
    /// Layout, little-endian: a HeaderSize (64) byte header (magic "TDI1", version, header size,
    /// entry size as ushorts, 2 bytes reserved, UTC creation time in ticks, maximum number of
    /// entries, 4 bytes reserved, total, reference and defect entry counts as ulongs, zero
    /// padding), then EntrySize (48) bytes per entry in entry order: entry number (uint), type,
    /// 2 bytes reserved (ushorts), reference entry number, defective lane mask (uints), position
    /// in the .tdf file, processed line, repeat number (ulongs), medium and large defective lane
    /// masks (uints).
    /// </remarks>
    public class nqDefectIndexFile : IDisposable
    {
        private static Logger log = LogManager.GetCurrentClassLogger();

        private const uint FileMagic = 0x31494454;
        private const ushort CurrentVersion = 1;
        private const int HeaderSize = 64;
        private const int EntrySize = 48;

        private enum IndexMode
        {
            Write,
            Shared,
            Read,
            Memory
        }

        /// <summary>
        /// Entry counts, shared by a writer and its shared readers.
        /// </summary>
        private sealed class Counters
        {
            public uint MaxNumberOfEntries;
            public ulong TotalEntries;
            public ulong ReferenceEntries;
            public ulong DefectEntries;
            public uint LastReferenceNumber = uint.MaxValue;
        }

        private readonly IndexMode mode;
        private readonly Counters counters;
        private readonly KernelFile file;
        private readonly string fileName;
        private ulong entriesSentRemote;
        private bool disposed;

        /// <summary>
        /// Service mode: the records taken over from the writer's remote streams, in entry order.
        /// </summary>
        private readonly MemoryStream remoteRecords;

        /// <summary>
        /// Serialises the seeks on the file: the writer appends on the recording thread while
        /// remote streams are copied from it on service threads.
        /// </summary>
        private readonly object fileLock = new object();

        /// <summary>
        /// Write mode: creates or truncates the .tdi file of aFileName in aFilePath and writes an
        /// empty header with the creation time of its defect file.
        /// </summary>
        public nqDefectIndexFile(string aFilePath, string aFileName, uint aMaxNumberOfEntries, DateTime aUtcTime)
        {
            mode = IndexMode.Write;
            counters = new Counters { MaxNumberOfEntries = aMaxNumberOfEntries };
            UtcTime = new DateTime((aUtcTime.Kind == DateTimeKind.Local ? aUtcTime.ToUniversalTime() : aUtcTime).Ticks, DateTimeKind.Utc);
            fileName = IndexFileName(aFilePath, aFileName);
            file = new KernelFile();
            if (!file.CreateFile(fileName, EFileAccess.GENERIC_READ | EFileAccess.GENERIC_WRITE, EFileShare.FILE_SHARE_READ, ECreationDisposition.CREATE_ALWAYS,
                    EFileAttributes.FILE_ATTRIBUTE_NORMAL))
            {
                throw new IOException($"Index file '{fileName}' can't be created: {new Win32Exception(file.LastError).Message}");
            }

            var header = HeaderToBytes();
            DefectFileIO.WriteExactly(file, header, header.Length, "index header");
            CurrentEntry = new DefectIndexEntryData(this, 0);
        }

        /// <summary>
        /// Read mode: opens the .tdi file beside file (a .tdf name or a bare name) in dir and reads
        /// its header; throws when it is missing, too short or not an index file.
        /// </summary>
        public nqDefectIndexFile(string dir, string file)
        {
            mode = IndexMode.Read;
            counters = new Counters();
            fileName = IndexFileName(dir, file);
            this.file = new KernelFile();
            if (!this.file.CreateFile(fileName, EFileAccess.GENERIC_READ, EFileShare.FILE_SHARE_READ | EFileShare.FILE_SHARE_WRITE, ECreationDisposition.OPEN_EXISTING,
                    EFileAttributes.FILE_ATTRIBUTE_NORMAL))
            {
                throw new ArgumentException($"Index file '{fileName}' can't be opened for Read: {new Win32Exception(this.file.LastError).Message}");
            }

            try
            {
                ReadHeader();
                this.file.GetFileSizeEx(out var length);
                if ((ulong) length < HeaderSize + counters.TotalEntries * EntrySize)
                {
                    throw new InvalidDataException($"Index file '{fileName}' counts {counters.TotalEntries} entries but holds only {length} bytes.");
                }
            }
            catch
            {
                this.file.Dispose();
                throw;
            }

            CurrentEntry = new DefectIndexEntryData(this, 0);
        }

        /// <summary>
        /// Service mode: an index held in memory for a defect file that is written elsewhere; it
        /// has no file and starts without entries.
        /// </summary>
        public nqDefectIndexFile(uint aMaxNumberOfEntries)
        {
            mode = IndexMode.Memory;
            counters = new Counters { MaxNumberOfEntries = aMaxNumberOfEntries };
            UtcTime = DateTime.UtcNow;
            remoteRecords = new MemoryStream();
            CurrentEntry = new DefectIndexEntryData(this, 0);
        }

        private nqDefectIndexFile(nqDefectIndexFile aWriter)
        {
            mode = IndexMode.Shared;
            counters = aWriter.counters;
            UtcTime = aWriter.UtcTime;
            fileName = aWriter.fileName;
            file = new KernelFile();
            if (!file.CreateFile(fileName, EFileAccess.GENERIC_READ, EFileShare.FILE_SHARE_READ | EFileShare.FILE_SHARE_WRITE, ECreationDisposition.OPEN_EXISTING,
                    EFileAttributes.FILE_ATTRIBUTE_NORMAL))
            {
                throw new IOException($"Index file '{fileName}' can't be opened for shared reading: {new Win32Exception(file.LastError).Message}");
            }

            CurrentEntry = new DefectIndexEntryData(this, 0);
        }

        /// <summary>
        /// Cursor over the entries for sequential reading (Update, Next), at entry 0 at first.
        /// </summary>
        public DefectIndexEntryData CurrentEntry { get; }

        /// <summary>
        /// Creation time of the defect file this index belongs to.
        /// </summary>
        private DateTime UtcTime { get; set; }

        public ulong TotalNumberOfEntries => counters.TotalEntries;

        public ulong NumberOfReferenceEntries => counters.ReferenceEntries;

        public ulong NumberOfDefectEntries => counters.DefectEntries;

        /// <summary>
        /// A reader of this index while it is written: its own read handle on the file, the
        /// counts of this instance.
        /// </summary>
        public nqDefectIndexFile CreateSharedReadOnlyInstance()
        {
            if (mode == IndexMode.Memory)
            {
                throw new InvalidOperationException("An index held in memory has no file to share.");
            }

            return new nqDefectIndexFile(this);
        }

        /// <summary>
        /// Moves the cursor to entry aIndex and reads it; returns a copy of it, or null when the
        /// index has no such entry (yet). Throws when the record can't be read.
        /// </summary>
        public DefectIndexEntryData GotoAndRead(ulong aIndex)
        {
            if (aIndex >= counters.TotalEntries)
            {
                return null;
            }

            CurrentEntry.Index = aIndex;
            CurrentEntry.Update();
            return CurrentEntry.Clone();
        }

        /// <summary>
        /// The first reference entry, null when there is none.
        /// </summary>
        public DefectIndexEntryData GetFirstReference()
        {
            for (ulong i = 0; i < counters.TotalEntries; i++)
            {
                var entry = ReadEntryAt(i);
                if (entry.IsReference)
                {
                    return entry;
                }
            }

            return null;
        }

        /// <summary>
        /// The last reference entry, found through the reference number of the last entry; null
        /// when there is none.
        /// </summary>
        public DefectIndexEntryData GetLastReference()
        {
            var total = counters.TotalEntries;
            if (total == 0)
            {
                return null;
            }

            var last = ReadEntryAt(total - 1);
            if (last.IsReference)
            {
                return last;
            }

            if (last.CurrentReferenceNumber < total)
            {
                var reference = ReadEntryAt(last.CurrentReferenceNumber);
                if (reference.IsReference)
                {
                    return reference;
                }
            }

            for (var i = total - 1; i > 0; i--)
            {
                var entry = ReadEntryAt(i - 1);
                if (entry.IsReference)
                {
                    return entry;
                }
            }

            return null;
        }

        /// <summary>
        /// Appends the record of a reference entry that starts at aFilePosition of the .tdf file;
        /// returns the bytes written.
        /// </summary>
        public long WriteReferenceEntry(ulong aCurrentProcessedLine, ulong aCurrentRepeatNumber, ulong aFilePosition)
        {
            var number = NextEntryNumber();
            var entry = new DefectIndexEntryData(this, number)
            {
                CurrentEntryNumber = number,
                Type = nqDefectFileEntryType.dfeReference,
                CurrentReferenceNumber = number,
                DefectFilmPosition = aFilePosition,
                currentProcessedLine = aCurrentProcessedLine,
                currentRepeatNumber = aCurrentRepeatNumber
            };

            var written = Append(entry);
            counters.LastReferenceNumber = number;
            counters.ReferenceEntries++;
            counters.TotalEntries++;
            return written;
        }

        /// <summary>
        /// Appends the record of a defect entry at aFilePosition; it points to the reference
        /// written last. Returns the bytes written.
        /// </summary>
        public long WriteDefectEntry(ulong aCurrentProcessedLine, ulong aCurrentRepeatNumber, ulong aFilePosition, uint aDefectiveLanes, uint aMediumDefectiveLanes,
            uint aLargeDefectiveLanes)
        {
            var number = NextEntryNumber();
            var entry = new DefectIndexEntryData(this, number)
            {
                CurrentEntryNumber = number,
                Type = nqDefectFileEntryType.dfeDefect,
                CurrentReferenceNumber = counters.LastReferenceNumber,
                DefectFilmPosition = aFilePosition,
                currentProcessedLine = aCurrentProcessedLine,
                currentRepeatNumber = aCurrentRepeatNumber,
                defectiveLanes = aDefectiveLanes,
                mediumDefectiveLanes = aMediumDefectiveLanes,
                largeDefectiveLanes = aLargeDefectiveLanes
            };

            var written = Append(entry);
            counters.DefectEntries++;
            counters.TotalEntries++;
            return written;
        }

        /// <summary>
        /// Rewrites the header with the current counts while writing goes on; returns the bytes
        /// written, 0 outside write mode or when the file can't be written (only logged).
        /// </summary>
        public uint UpdateHeader()
        {
            if (mode != IndexMode.Write || disposed)
            {
                return 0;
            }

            try
            {
                lock (fileLock)
                {
                    var position = DefectFileIO.Position(file);
                    DefectFileIO.Seek(file, 0, MoveMethod.FILE_BEGIN, "index header");
                    var header = HeaderToBytes();
                    DefectFileIO.WriteExactly(file, header, header.Length, "index header");
                    DefectFileIO.Seek(file, position, MoveMethod.FILE_BEGIN, "end of the index");
                    return (uint) header.Length;
                }
            }
            catch (Exception e)
            {
                log.Warn(e, "Index header of {0} could not be updated.", fileName);
                return 0;
            }
        }

        /// <summary>
        /// The header with the current counts and every entry record, for a remote reader that
        /// starts; the records sent count as sent for GetRemoteStreamOfNewData.
        /// </summary>
        public Stream GetRemoteStreamOfAllData()
        {
            var total = counters.TotalEntries;
            var stream = new MemoryStream();
            var header = HeaderToBytes();
            stream.Write(header, 0, header.Length);
            CopyEntries(0, total, stream);
            entriesSentRemote = total;
            stream.Position = 0;
            return stream;
        }

        /// <summary>
        /// The entry records written since the last remote stream, without header.
        /// </summary>
        public Stream GetRemoteStreamOfNewData()
        {
            var total = counters.TotalEntries;
            var stream = new MemoryStream();
            if (total > entriesSentRemote)
            {
                CopyEntries(entriesSentRemote, total, stream);
            }

            entriesSentRemote = Math.Max(entriesSentRemote, total);
            stream.Position = 0;
            return stream;
        }

        /// <summary>
        /// Service mode: replaces the entries with what <see cref="GetRemoteStreamOfAllData"/> of
        /// the writer sent (header and every record).
        /// </summary>
        public void ReadRemoteStreamOfAllData(Stream aData)
        {
            var header = new byte[HeaderSize];
            ReadRemoteBytes(aData, header, "index header", false);
            var sent = ParseHeader(header);
            RemoteMemoryMode().SetLength(0);
            UtcTime = sent.UtcTime;
            counters.TotalEntries = counters.ReferenceEntries = counters.DefectEntries = 0;
            counters.LastReferenceNumber = uint.MaxValue;
            ReadRemoteStreamOfNewData(aData);
            // The writer may add entries between taking the records and writing the header, so
            // the header may count more than the stream holds, never fewer.
            if (counters.TotalEntries > sent.TotalEntries || counters.ReferenceEntries > sent.ReferenceEntries)
            {
                throw new InvalidDataException($"The remote index header counts {sent.TotalEntries} entries ({sent.ReferenceEntries} references), the stream holds {counters.TotalEntries} ({counters.ReferenceEntries}).");
            }
        }

        /// <summary>
        /// Service mode: appends the records <see cref="GetRemoteStreamOfNewData"/> of the writer
        /// sent; each must be the next entry of this index.
        /// </summary>
        public void ReadRemoteStreamOfNewData(Stream aData)
        {
            var records = RemoteMemoryMode();
            var record = new byte[EntrySize];
            while (ReadRemoteBytes(aData, record, "index entry", true))
            {
                if (counters.TotalEntries >= counters.MaxNumberOfEntries)
                {
                    throw new Exception("Max number of entries for defect index file reached.");
                }

                var entry = new DefectIndexEntryData(this, counters.TotalEntries);
                entry.FromBytes(record);
                if (entry.CurrentEntryNumber != entry.Index ||
                    (entry.Type != nqDefectFileEntryType.dfeReference && entry.Type != nqDefectFileEntryType.dfeDefect))
                {
                    throw new InvalidDataException($"Remote index entry {entry.Index} is not the next entry (number {entry.CurrentEntryNumber}, type {(ushort) entry.Type}).");
                }

                records.Position = records.Length;
                records.Write(record, 0, record.Length);
                if (entry.IsReference)
                {
                    counters.LastReferenceNumber = entry.CurrentEntryNumber;
                    counters.ReferenceEntries++;
                }
                else
                {
                    counters.DefectEntries++;
                }

                counters.TotalEntries++;
            }
        }

        private MemoryStream RemoteMemoryMode()
        {
            if (mode != IndexMode.Memory)
            {
                throw new InvalidOperationException("Only an index held in memory takes over remote entries.");
            }

            return remoteRecords;
        }

        /// <summary>
        /// Fills aBuffer from aData; false when aData ends before it and aEndAllowed, otherwise
        /// throws when aData ends before aBuffer is full.
        /// </summary>
        private static bool ReadRemoteBytes(Stream aData, byte[] aBuffer, string aWhat, bool aEndAllowed)
        {
            var read = 0;
            while (read < aBuffer.Length)
            {
                var n = aData.Read(aBuffer, read, aBuffer.Length - read);
                if (n == 0)
                {
                    if (read == 0 && aEndAllowed)
                    {
                        return false;
                    }

                    throw new EndOfStreamException($"The remote {aWhat} ends after {read} of {aBuffer.Length} bytes.");
                }

                read += n;
            }

            return true;
        }

        /// <summary>
        /// The writer writes its final counts into the header before the file closes.
        /// </summary>
        public void Dispose()
        {
            if (disposed)
            {
                return;
            }

            UpdateHeader();
            file?.Dispose();
            disposed = true;
        }

        private static string IndexFileName(string aFilePath, string aFileName)
        {
            return Path.ChangeExtension(Path.Combine(aFilePath, aFileName), ".tdi");
        }

        private uint NextEntryNumber()
        {
            if (mode != IndexMode.Write)
            {
                throw new InvalidOperationException("Only the writing instance adds index entries.");
            }

            if (counters.TotalEntries >= counters.MaxNumberOfEntries)
            {
                throw new Exception("Max number of entries for defect index file reached.");
            }

            return (uint) counters.TotalEntries;
        }

        private long Append(DefectIndexEntryData entry)
        {
            var record = entry.ToBytes();
            lock (fileLock)
            {
                DefectFileIO.Seek(file, HeaderSize + (long) entry.CurrentEntryNumber * EntrySize, MoveMethod.FILE_BEGIN, "end of the index");
                DefectFileIO.WriteExactly(file, record, record.Length, "index entry");
            }

            return record.Length;
        }

        private DefectIndexEntryData ReadEntryAt(ulong aIndex)
        {
            var entry = new DefectIndexEntryData(this, aIndex);
            entry.Update();
            return entry;
        }

        /// <summary>
        /// Reads record aIndex into aEntry; called by DefectIndexEntryData.Update.
        /// </summary>
        private void ReadRecord(DefectIndexEntryData aEntry)
        {
            if (file == null && remoteRecords == null)
            {
                throw new InvalidOperationException("The index held in memory has no entry " + aEntry.Index + ".");
            }

            if (aEntry.Index >= counters.TotalEntries)
            {
                throw new InvalidOperationException($"Index entry {aEntry.Index} is not available; the index holds {counters.TotalEntries}.");
            }

            var record = new byte[EntrySize];
            if (file == null)
            {
                remoteRecords.Position = (long) aEntry.Index * EntrySize;
                ReadRemoteBytes(remoteRecords, record, "index record", false);
                aEntry.FromBytes(record);
                return;
            }

            lock (fileLock)
            {
                var position = DefectFileIO.Position(file);
                DefectFileIO.Seek(file, HeaderSize + (long) aEntry.Index * EntrySize, MoveMethod.FILE_BEGIN, "index entry");
                DefectFileIO.ReadExactly(file, record, record.Length, "index entry");
                if (mode == IndexMode.Write)
                {
                    DefectFileIO.Seek(file, position, MoveMethod.FILE_BEGIN, "end of the index");
                }
            }

            aEntry.FromBytes(record);
            if (aEntry.CurrentEntryNumber != aEntry.Index ||
                (aEntry.Type != nqDefectFileEntryType.dfeReference && aEntry.Type != nqDefectFileEntryType.dfeDefect))
            {
                throw new InvalidDataException($"Index entry {aEntry.Index} of '{fileName}' is damaged (number {aEntry.CurrentEntryNumber}, type {(ushort) aEntry.Type}).");
            }
        }

        private void CopyEntries(ulong aFirst, ulong aEnd, Stream aTarget)
        {
            if (file == null || aEnd <= aFirst)
            {
                return;
            }

            var records = new byte[(aEnd - aFirst) * EntrySize];
            lock (fileLock)
            {
                var position = DefectFileIO.Position(file);
                DefectFileIO.Seek(file, HeaderSize + (long) aFirst * EntrySize, MoveMethod.FILE_BEGIN, "index entries");
                DefectFileIO.ReadExactly(file, records, records.Length, "index entries");
                DefectFileIO.Seek(file, position, MoveMethod.FILE_BEGIN, "end of the index");
            }

            aTarget.Write(records, 0, records.Length);
        }

        private void ReadHeader()
        {
            var header = new byte[HeaderSize];
            DefectFileIO.ReadExactly(file, header, header.Length, "index header");
            var read = ParseHeader(header);
            UtcTime = read.UtcTime;
            counters.MaxNumberOfEntries = read.MaxNumberOfEntries;
            counters.TotalEntries = read.TotalEntries;
            counters.ReferenceEntries = read.ReferenceEntries;
            counters.DefectEntries = read.DefectEntries;
        }

        /// <summary>
        /// The creation time and counts of a header; throws when it is not one of this layout or
        /// its counts disagree.
        /// </summary>
        private (DateTime UtcTime, uint MaxNumberOfEntries, ulong TotalEntries, ulong ReferenceEntries, ulong DefectEntries) ParseHeader(byte[] header)
        {
            (DateTime UtcTime, uint MaxNumberOfEntries, ulong TotalEntries, ulong ReferenceEntries, ulong DefectEntries) read;
            using (var reader = new BinaryReader(new MemoryStream(header)))
            {
                var magic = reader.ReadUInt32();
                var version = reader.ReadUInt16();
                var headerSize = reader.ReadUInt16();
                var entrySize = reader.ReadUInt16();
                reader.ReadUInt16();
                if (magic != FileMagic)
                {
                    throw new InvalidDataException($"'{fileName}' is not a defect index file.");
                }

                if (version != CurrentVersion || headerSize != HeaderSize || entrySize != EntrySize)
                {
                    throw new InvalidDataException($"'{fileName}' has index version {version} with {headerSize} and {entrySize} byte records, which is not known.");
                }

                read.UtcTime = new DateTime(reader.ReadInt64(), DateTimeKind.Utc);
                read.MaxNumberOfEntries = reader.ReadUInt32();
                reader.ReadUInt32();
                read.TotalEntries = reader.ReadUInt64();
                read.ReferenceEntries = reader.ReadUInt64();
                read.DefectEntries = reader.ReadUInt64();
            }

            if (read.ReferenceEntries + read.DefectEntries != read.TotalEntries)
            {
                throw new InvalidDataException($"The header of '{fileName}' counts {read.TotalEntries} entries, but {read.ReferenceEntries} references and {read.DefectEntries} defects.");
            }

            return read;
        }

        private byte[] HeaderToBytes()
        {
            var bytes = new byte[HeaderSize];
            using (var writer = new BinaryWriter(new MemoryStream(bytes)))
            {
                writer.Write(FileMagic);
                writer.Write(CurrentVersion);
                writer.Write((ushort) HeaderSize);
                writer.Write((ushort) EntrySize);
                writer.Write((ushort) 0);
                writer.Write(UtcTime.Ticks);
                writer.Write(counters.MaxNumberOfEntries);
                writer.Write(0u);
                writer.Write(counters.TotalEntries);
                writer.Write(counters.ReferenceEntries);
                writer.Write(counters.DefectEntries);
            }

            return bytes;
        }

        /// <summary>
        /// One index record; as CurrentEntry it is a cursor that Update reads at Index and Next
        /// moves on.
        /// </summary>
        public class DefectIndexEntryData
        {
            private readonly nqDefectIndexFile owner;

            public ulong currentProcessedLine;
            public ulong currentRepeatNumber;
            public uint defectiveLanes;
            public uint mediumDefectiveLanes;
            public uint largeDefectiveLanes;

            internal DefectIndexEntryData(nqDefectIndexFile aOwner, ulong aIndex)
            {
                owner = aOwner;
                Index = aIndex;
            }

            /// <summary>
            /// Position of the record in the index (the entry number it should hold).
            /// </summary>
            internal ulong Index { get; set; }

            public uint CurrentEntryNumber { get; internal set; }

            public nqDefectFileEntryType Type { get; internal set; }

            public bool IsReference => Type == nqDefectFileEntryType.dfeReference;

            /// <summary>
            /// Entry number of the entry's reference; a reference's own number.
            /// </summary>
            public uint CurrentReferenceNumber { get; internal set; }

            /// <summary>
            /// Byte position of the entry in the .tdf file.
            /// </summary>
            public ulong DefectFilmPosition { get; internal set; }

            /// <summary>
            /// Reads the record at Index; throws when it is not (yet) in the index or damaged.
            /// </summary>
            public void Update()
            {
                owner.ReadRecord(this);
            }

            /// <summary>
            /// Moves to the next record, reading it with aUpdate; false when the index has no
            /// record there (yet), so nothing was read.
            /// </summary>
            public bool Next(bool aUpdate)
            {
                Index++;
                if (Index >= owner.TotalNumberOfEntries)
                {
                    return false;
                }

                if (aUpdate)
                {
                    Update();
                }

                return true;
            }

            internal DefectIndexEntryData Clone()
            {
                return (DefectIndexEntryData) MemberwiseClone();
            }

            internal byte[] ToBytes()
            {
                var bytes = new byte[EntrySize];
                using (var writer = new BinaryWriter(new MemoryStream(bytes)))
                {
                    writer.Write(CurrentEntryNumber);
                    writer.Write((ushort) Type);
                    writer.Write((ushort) 0);
                    writer.Write(CurrentReferenceNumber);
                    writer.Write(defectiveLanes);
                    writer.Write(DefectFilmPosition);
                    writer.Write(currentProcessedLine);
                    writer.Write(currentRepeatNumber);
                    writer.Write(mediumDefectiveLanes);
                    writer.Write(largeDefectiveLanes);
                }

                return bytes;
            }

            internal void FromBytes(byte[] bytes)
            {
                using (var reader = new BinaryReader(new MemoryStream(bytes)))
                {
                    CurrentEntryNumber = reader.ReadUInt32();
                    Type = (nqDefectFileEntryType) reader.ReadUInt16();
                    reader.ReadUInt16();
                    CurrentReferenceNumber = reader.ReadUInt32();
                    defectiveLanes = reader.ReadUInt32();
                    DefectFilmPosition = reader.ReadUInt64();
                    currentProcessedLine = reader.ReadUInt64();
                    currentRepeatNumber = reader.ReadUInt64();
                    mediumDefectiveLanes = reader.ReadUInt32();
                    largeDefectiveLanes = reader.ReadUInt32();
                }
            }
        }
    }
}
