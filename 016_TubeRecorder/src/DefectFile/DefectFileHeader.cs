using System;
using System.IO;
using NLog;
using TubeInterop;

namespace TubeRecorder.DefectFile
{
    /// <summary>
    /// The .tdf header in memory: the writer updates its counters while writing and writes it at
    /// offset 0 when created, on UpdateHeaders and on close; readers load it with Read.
    /// </summary>
    public class DefectFileHeader
    {
        private static Logger log = LogManager.GetCurrentClassLogger();

        private DefectFileHeaderStruct header;

        public DefectFileHeader(uint aActiveLanes, uint aReferenceWidthInPixels, uint aReferenceHeightInPixels)
        {
            header.Magic = DefectFileHeaderStruct.FileMagic;
            header.Version = DefectFileHeaderStruct.CurrentVersion;
            header.HeaderSize = DefectFileHeaderStruct.FileHeaderSize;
            header.UtcTicks = 0;
            header.ActiveLanes = aActiveLanes;
            header.ReferenceWidth = aReferenceWidthInPixels;
            header.ReferenceHeight = aReferenceHeightInPixels;
        }

        /// <summary>
        /// A copy of the header fields.
        /// </summary>
        public DefectFileHeaderStruct Header => header;

        /// <summary>
        /// Bytes of the header on disk; the first entry starts here.
        /// </summary>
        public uint FileHeaderSize => header.HeaderSize;

        public DateTime UtcTime
        {
            get { return header.UtcTime; }
            set { header.UtcTime = value; }
        }

        public uint ActiveLanes => header.ActiveLanes;

        public uint ReferenceWidth => header.ReferenceWidth;

        public uint ReferenceHeight => header.ReferenceHeight;

        public ulong TotalEntries
        {
            get { return header.TotalEntries; }
            set { header.TotalEntries = value; }
        }

        public ulong ReferenceEntries
        {
            get { return header.ReferenceEntries; }
            set { header.ReferenceEntries = value; }
        }

        public ulong DefectEntries
        {
            get { return header.DefectEntries; }
            set { header.DefectEntries = value; }
        }

        public uint MaxReferenceSize
        {
            get { return header.MaxReferenceSize; }
            set { header.MaxReferenceSize = value; }
        }

        public uint MaxBlobSize
        {
            get { return header.MaxBlobSize; }
            set { header.MaxBlobSize = value; }
        }

        public uint MaxDefectAreaSize
        {
            get { return header.MaxDefectAreaSize; }
            set { header.MaxDefectAreaSize = value; }
        }

        public uint ReferenceEntryMaxColumns
        {
            get { return header.ReferenceEntryMaxColumns; }
            set { header.ReferenceEntryMaxColumns = value; }
        }

        public uint ReferenceEntryMaxRows
        {
            get { return header.ReferenceEntryMaxRows; }
            set { header.ReferenceEntryMaxRows = value; }
        }

        /// <summary>
        /// Bytes written to the file so far, header included: the position of the next entry.
        /// </summary>
        public ulong FileSize
        {
            get { return header.FileSize; }
            set { header.FileSize = value; }
        }

        public int RepeatCount
        {
            get { return header.RepeatCount; }
            set { header.RepeatCount = value; }
        }

        public int NotInspectedRepeatCount
        {
            get { return header.NotInspectedRepeatCount; }
            set { header.NotInspectedRepeatCount = value; }
        }

        /// <summary>
        /// Writes the header at the file pointer; returns its size, throws if it can't be written.
        /// </summary>
        public uint Write(KernelFile file)
        {
            var bytes = ToBytes();
            DefectFileIO.WriteExactly(file, bytes, bytes.Length, "defect file header");
            return (uint) bytes.Length;
        }

        /// <summary>
        /// Rewrites the header at offset 0 and puts the file pointer back where it was, so
        /// writing continues behind the last entry. Returns the bytes written, 0 when the file is
        /// not writable (e.g. already closed), which is only logged.
        /// </summary>
        public uint WriteAtBegin(KernelFile file)
        {
            try
            {
                var position = DefectFileIO.Position(file);
                DefectFileIO.Seek(file, 0, MoveMethod.FILE_BEGIN, "defect file header");
                var written = Write(file);
                DefectFileIO.Seek(file, position, MoveMethod.FILE_BEGIN, "end of the defect file");
                return written;
            }
            catch (Exception e)
            {
                log.Warn(e, "Defect file header could not be updated.");
                return 0;
            }
        }

        /// <summary>
        /// Reads the header at the file pointer (the file start) and returns the bytes it took;
        /// throws InvalidDataException for a file that is not a defect file of a known version or
        /// is shorter than the size its header counts.
        /// </summary>
        public ulong Read(KernelFile file)
        {
            var bytes = new byte[DefectFileHeaderStruct.FileHeaderSize];
            DefectFileIO.ReadExactly(file, bytes, bytes.Length, "defect file header");

            DefectFileHeaderStruct read;
            using (var reader = new BinaryReader(new MemoryStream(bytes)))
            {
                read.Magic = reader.ReadUInt32();
                read.Version = reader.ReadUInt16();
                read.HeaderSize = reader.ReadUInt16();
                read.UtcTicks = reader.ReadInt64();
                read.ActiveLanes = reader.ReadUInt32();
                read.ReferenceWidth = reader.ReadUInt32();
                read.ReferenceHeight = reader.ReadUInt32();
                read.TotalEntries = reader.ReadUInt64();
                read.ReferenceEntries = reader.ReadUInt64();
                read.DefectEntries = reader.ReadUInt64();
                read.MaxReferenceSize = reader.ReadUInt32();
                read.MaxBlobSize = reader.ReadUInt32();
                read.MaxDefectAreaSize = reader.ReadUInt32();
                read.ReferenceEntryMaxColumns = reader.ReadUInt32();
                read.ReferenceEntryMaxRows = reader.ReadUInt32();
                read.FileSize = reader.ReadUInt64();
                read.RepeatCount = reader.ReadInt32();
                read.NotInspectedRepeatCount = reader.ReadInt32();
            }

            if (read.Magic != DefectFileHeaderStruct.FileMagic)
            {
                throw new InvalidDataException($"'{file.FileName}' is not a defect file.");
            }

            if (read.Version != DefectFileHeaderStruct.CurrentVersion || read.HeaderSize != DefectFileHeaderStruct.FileHeaderSize)
            {
                throw new InvalidDataException($"'{file.FileName}' has defect file version {read.Version} with a {read.HeaderSize} byte header, which is not known.");
            }

            if (read.ReferenceEntries + read.DefectEntries != read.TotalEntries)
            {
                throw new InvalidDataException($"The header of '{file.FileName}' counts {read.TotalEntries} entries, but {read.ReferenceEntries} references and {read.DefectEntries} defects.");
            }

            // A file shorter than the bytes its header counts has lost entries at its end.
            if (file.GetFileSizeEx(out var length) && (ulong) length < read.FileSize)
            {
                throw new InvalidDataException($"'{file.FileName}' holds {length} bytes, less than the {read.FileSize} its header counts; it is truncated.");
            }

            header = read;
            return (ulong) bytes.Length;
        }

        private byte[] ToBytes()
        {
            var bytes = new byte[DefectFileHeaderStruct.FileHeaderSize];
            using (var writer = new BinaryWriter(new MemoryStream(bytes)))
            {
                writer.Write(header.Magic);
                writer.Write(header.Version);
                writer.Write(header.HeaderSize);
                writer.Write(header.UtcTicks);
                writer.Write(header.ActiveLanes);
                writer.Write(header.ReferenceWidth);
                writer.Write(header.ReferenceHeight);
                writer.Write(header.TotalEntries);
                writer.Write(header.ReferenceEntries);
                writer.Write(header.DefectEntries);
                writer.Write(header.MaxReferenceSize);
                writer.Write(header.MaxBlobSize);
                writer.Write(header.MaxDefectAreaSize);
                writer.Write(header.ReferenceEntryMaxColumns);
                writer.Write(header.ReferenceEntryMaxRows);
                writer.Write(header.FileSize);
                writer.Write(header.RepeatCount);
                writer.Write(header.NotInspectedRepeatCount);
            }

            return bytes;
        }
    }
}
