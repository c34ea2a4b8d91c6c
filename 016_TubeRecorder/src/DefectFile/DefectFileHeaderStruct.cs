using System;

namespace TubeRecorder.DefectFile
{
    /// <summary>
    /// The header at the start of a .tdf file, FileHeaderSize (128) bytes little-endian in field
    /// order, zero-padded: Magic "TDF1", Version, HeaderSize, UTC creation time in ticks, lane
    /// count, reference size given at creation, entry counters, sizes of the latest entries,
    /// total file size and repeat counters.
    /// </summary>
    public struct DefectFileHeaderStruct
    {
        internal const uint FileMagic = 0x31464454;
        internal const ushort CurrentVersion = 1;
        internal const ushort FileHeaderSize = 128;

        public uint Magic;
        public ushort Version;
        public ushort HeaderSize;
        public long UtcTicks;
        public uint ActiveLanes;
        public uint ReferenceWidth;
        public uint ReferenceHeight;
        public ulong TotalEntries;
        public ulong ReferenceEntries;
        public ulong DefectEntries;
        public uint MaxReferenceSize;
        public uint MaxBlobSize;
        public uint MaxDefectAreaSize;
        public uint ReferenceEntryMaxColumns;
        public uint ReferenceEntryMaxRows;
        public ulong FileSize;
        public int RepeatCount;
        public int NotInspectedRepeatCount;

        /// <summary>
        /// A local time is converted; an unspecified one is taken as UTC.
        /// </summary>
        public DateTime UtcTime
        {
            get { return new DateTime(UtcTicks, DateTimeKind.Utc); }
            set { UtcTicks = (value.Kind == DateTimeKind.Local ? value.ToUniversalTime() : value).Ticks; }
        }
    }
}
