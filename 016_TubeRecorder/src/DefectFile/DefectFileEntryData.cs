using System;
using System.Collections.Generic;
using System.IO;
using System.Runtime.InteropServices;
using Native;
using TubeInterop;
using TubeSystem;

namespace TubeRecorder.DefectFile
{
    /// <summary>
    /// One entry of a defect file, as written or as last read: the entry header, for defect
    /// entries the defective lanes, the blob data and the defect areas, and the pixels of the
    /// reference last loaded.
    /// </summary>
    /// <remarks>
    /// On disk an entry is a FixedHeaderSize (128) byte header, little-endian: marker 0xE47D,
    /// version, type, header size (ushorts), entry number, reference entry number (uints),
    /// processed line, repeat number, custom repeat attributes, entry size (ulongs), data size,
    /// defect area size, reference columns and rows in use, reference width, height and bytes
    /// per pixel, used pixels (uints), registration quality (double), registration x and y
    /// (ints), total and stored blobs, defective, medium and large defective lane masks (uints),
    /// lane record count and size (ushorts), 8 bytes reserved. Then LaneRecordSize (24) bytes
    /// per defective lane, then the data: the reference pixels (rows in use x columns in use x
    /// bytes per pixel) or the blob records followed by the defect areas.
    /// </remarks>
    public class DefectFileEntryData
    {
        /// <summary>
        /// Size of the blob data buffer, the most blob data one entry can hold.
        /// </summary>
        private const int MaxSizeOfBlobsData = 124800000;

        private const ushort EntryMarker = 0xE47D;
        private const ushort CurrentVersion = 1;
        private const int FixedHeaderSize = 128;
        private const int LaneRecordSize = 24;

        /// <summary>
        /// Lane masks are 32 bits wide, so an entry has at most 32 lane records.
        /// </summary>
        private const int MaxLaneRecords = 32;

        /// <summary>
        /// Statistics of one defective lane of a defect entry.
        /// </summary>
        internal struct LaneRecord
        {
            public int RealLaneNumber;
            public uint NumberOfDefectivePixels;
            public uint ErrorDensityPercentMillions;
            public uint NumberOfDetectedBlobs;
            public uint NumberOfStoredBlobs;
            public uint Attributes;
        }

        private readonly bool withReferenceData;
        private LaneRecord[] lanes = new LaneRecord[0];
        private GCHandle blobsHandle;

        /// <summary>
        /// aWithBlobsData allocates the blob data buffer (MaxSizeOfBlobsData bytes), needed to
        /// write defect entries or read their data; aWithReferenceData lets the entry load
        /// reference pixels. Without either it only reads and writes entry headers.
        /// </summary>
        public DefectFileEntryData(bool aWithBlobsData, bool aWithReferenceData)
        {
            withReferenceData = aWithReferenceData;
            if (aWithBlobsData)
            {
                BlobsData = new byte[MaxSizeOfBlobsData];
            }

            CurrentLane = new nqDefectFile.EntryData.Lane(this);
            CurrentBlob = new nqDefectFile.EntryData.Blob(this);
            DefectAreas = new DefectFileEntryDefectAreas();
            LoadedReferenceNumber = uint.MaxValue;
        }

        ~DefectFileEntryData()
        {
            if (blobsHandle.IsAllocated)
            {
                blobsHandle.Free();
            }
        }

        /// <summary>
        /// Blob records of a defect entry, written into by the blob filters and read from the
        /// file; null when the entry was made without blob data.
        /// </summary>
        public byte[] BlobsData { get; }

        public ushort Version { get; private set; }

        public nqDefectFileEntryType Type { get; private set; }

        public bool IsReference => Type == nqDefectFileEntryType.dfeReference;

        /// <summary>
        /// Number of the entry in the file, from 0 in write order.
        /// </summary>
        public uint CurrentEntryNumber { get; private set; }

        /// <summary>
        /// Entry number of the reference this entry belongs to; a reference's own number.
        /// </summary>
        internal uint CurrentReferenceNumber { get; private set; }

        public ulong CurrentProcessedLine { get; private set; }

        public ulong CurrentRepeatNumber { get; private set; }

        /// <summary>
        /// For defect entries the web waste state (TubeSystem.WasteState) when the entry was made.
        /// </summary>
        public ulong CustomRepeatAttributes { get; private set; }

        /// <summary>
        /// Bytes of the whole entry in the file.
        /// </summary>
        public ulong CurrentEntrySize { get; private set; }

        /// <summary>
        /// Bytes of the reference pixels, or of the blob records of a defect entry.
        /// </summary>
        public uint SizeOfStoredBlobsOrReferenceData { get; private set; }

        public int ReferenceAndDefectSize => (int) SizeOfStoredBlobsOrReferenceData;

        /// <summary>
        /// Bytes of the defect areas that follow the blob records.
        /// </summary>
        internal uint DefectAreasSize { get; private set; }

        /// <summary>
        /// Size of the reference: a reference entry's own, a defect entry's reference's.
        /// </summary>
        public uint ReferenceColumnsInUse { get; private set; }

        public uint ReferenceRowsInUse { get; private set; }

        public uint ReferenceWidth { get; private set; }

        public uint ReferenceHeight { get; private set; }

        internal uint ReferenceBytesPerPixel { get; private set; }

        public int AssociatedReferenceColumnsInUse => (int) ReferenceColumnsInUse;

        public int AssociatedReferenceRowsInUse => (int) ReferenceRowsInUse;

        internal uint TotalNumberOfUsedPixels { get; private set; }

        /// <summary>
        /// Registration quality: of the reference for reference entries, of the live image for
        /// defect entries.
        /// </summary>
        public double RegQuality { get; private set; }

        public int RegX { get; private set; }

        public int RegY { get; private set; }

        public uint TotalNumberOfBlobs { get; private set; }

        public uint NumberOfStoredBlobs { get; set; }

        /// <summary>
        /// Bit n set: lane index n had an inspection result above zero.
        /// </summary>
        public uint DefectiveLanes { get; private set; }

        public uint MediumDefectiveLanes { get; private set; }

        public uint LargeDefectiveLanes { get; private set; }

        public uint NumberOfDefectiveLanes => (uint) lanes.Length;

        /// <summary>
        /// Cursor over the defective lanes, moved by its SelectIndexedPosition.
        /// </summary>
        public nqDefectFile.EntryData.Lane CurrentLane { get; }

        /// <summary>
        /// The blob header read last by GotoAndReadBlobHeader.
        /// </summary>
        public nqDefectFile.EntryData.Blob CurrentBlob { get; }

        public DefectFileEntryDefectAreas DefectAreas { get; private set; }

        /// <summary>
        /// Pixels of the reference loaded by ReadReferenceData, LoadedReferenceRows rows of
        /// LoadedReferenceColumns * LoadedReferenceBytesPerPixel bytes.
        /// </summary>
        public byte[] ReferenceData { get; private set; }

        /// <summary>
        /// Entry number of the loaded reference, uint.MaxValue when none is loaded.
        /// </summary>
        public uint LoadedReferenceNumber { get; private set; }

        public int LoadedReferenceColumns { get; private set; }

        public int LoadedReferenceRows { get; private set; }

        public int LoadedReferenceBytesPerPixel { get; private set; }

        internal LaneRecord GetLaneRecord(int aIndex)
        {
            return lanes[aIndex];
        }

        /// <summary>
        /// Makes this a reference entry with the given values; the pixels follow with
        /// WriteReferenceHeaderAndData.
        /// </summary>
        public void SetReferenceData(uint aEntryIndex, nqDefectFileEntryType aType, ulong aCurrentProcessedLine, ulong aCurrentRepeatNumber, int aColumnsInUse, int aRowsInUse,
            double aRegQualityReference, int aDataSize, int aReferenceWidth, int aReferenceHeight, uint aTotalNumberOfUsedPixels)
        {
            Version = CurrentVersion;
            Type = aType;
            CurrentEntryNumber = aEntryIndex;
            CurrentReferenceNumber = aEntryIndex;
            CurrentProcessedLine = aCurrentProcessedLine;
            CurrentRepeatNumber = aCurrentRepeatNumber;
            CustomRepeatAttributes = 0;
            ReferenceColumnsInUse = (uint) aColumnsInUse;
            ReferenceRowsInUse = (uint) aRowsInUse;
            ReferenceWidth = (uint) aReferenceWidth;
            ReferenceHeight = (uint) aReferenceHeight;
            TotalNumberOfUsedPixels = aTotalNumberOfUsedPixels;
            RegQuality = aRegQualityReference;
            RegX = 0;
            RegY = 0;
            SizeOfStoredBlobsOrReferenceData = (uint) aDataSize;
            DefectAreasSize = 0;
            TotalNumberOfBlobs = 0;
            NumberOfStoredBlobs = 0;
            DefectiveLanes = 0;
            MediumDefectiveLanes = 0;
            LargeDefectiveLanes = 0;
            SetLanes(new LaneRecord[0]);
            DefectAreas = new DefectFileEntryDefectAreas();
        }

        /// <summary>
        /// Makes this a defect entry. The reference size fields keep the values of the reference
        /// written last. Lanes with an inspection result above zero in any image (column lane + 1
        /// of aDefectImages, column 0 being the axis) become lane records: their summed result as
        /// defect pixels, its share of the lane's area in aLaneArea as density (percent times a
        /// million), the defective images as detected and, among the first
        /// aMaxImagesPerLane images, as stored blobs, and as attributes the lane's size class
        /// (low byte) and waste state (from bit 8).
        /// </summary>
        public void SetDefectData(int aMaxNoOfLanesForSIMDAlgorithms, int aMaxImagesPerLane, uint aEntryIndex, nqDefectFileEntryType aType, ulong aCurrentProcessedLine,
            ulong aCurrentRepeatNumber, int[,] aDefectImages, int[] aLaneArea, uint aReferenceEntryIndex, int aRegX, int aRegY, double aRegQualityDefect,
            uint aTotalNumberOfBlobs, uint aNumberOfStoredBlobs, int aSizeOfStoredBlobsData, DefectFileEntryDefectAreas aDefectAreas, WasteOperationControl aWasteStates,
            LaneDefectSizeClassification aSizes)
        {
            Version = CurrentVersion;
            Type = aType;
            CurrentEntryNumber = aEntryIndex;
            CurrentReferenceNumber = aReferenceEntryIndex;
            CurrentProcessedLine = aCurrentProcessedLine;
            CurrentRepeatNumber = aCurrentRepeatNumber;
            CustomRepeatAttributes = aWasteStates != null ? (ulong) aWasteStates.WebWasteState : 0;
            RegX = aRegX;
            RegY = aRegY;
            RegQuality = aRegQualityDefect;
            TotalNumberOfBlobs = aTotalNumberOfBlobs;
            NumberOfStoredBlobs = aNumberOfStoredBlobs;
            SizeOfStoredBlobsOrReferenceData = (uint) aSizeOfStoredBlobsData;
            DefectAreas = aDefectAreas ?? new DefectFileEntryDefectAreas();
            DefectAreasSize = (uint) DefectAreas.StorageSize;
            MediumDefectiveLanes = aSizes?.MediumDefectLanesMask ?? 0;
            LargeDefectiveLanes = aSizes?.LargeDefectLanesMask ?? 0;

            var records = new List<LaneRecord>();
            uint defectiveLanes = 0;
            if (aDefectImages != null)
            {
                var images = aDefectImages.GetLength(0);
                var laneCount = Math.Min(Math.Min(aMaxNoOfLanesForSIMDAlgorithms, MaxLaneRecords), aDefectImages.GetLength(1) - 1);
                for (var lane = 0; lane < laneCount; lane++)
                {
                    ulong pixels = 0;
                    uint detected = 0;
                    uint stored = 0;
                    for (var image = 0; image < images; image++)
                    {
                        var result = aDefectImages[image, lane + 1];
                        if (result > 0)
                        {
                            pixels += (ulong) result;
                            detected++;
                            if (image < aMaxImagesPerLane)
                            {
                                stored++;
                            }
                        }
                    }

                    if (detected == 0)
                    {
                        continue;
                    }

                    defectiveLanes |= 1u << lane;
                    var area = (aLaneArea != null && lane < aLaneArea.Length) ? aLaneArea[lane] : 0;
                    var density = area > 0 ? Math.Min(uint.MaxValue, pixels * 100000000UL / (ulong) area) : 0;

                    uint attributes = 0;
                    if (aSizes != null && lane < aSizes.Lanes.Length)
                    {
                        attributes |= (byte) (sbyte) aSizes.Lanes[lane];
                    }

                    if (aWasteStates != null)
                    {
                        attributes |= ((uint) aWasteStates[lane] & 0xFFFFFF) << 8;
                    }

                    records.Add(new LaneRecord
                    {
                        RealLaneNumber = lane + 1,
                        NumberOfDefectivePixels = (uint) Math.Min(uint.MaxValue, pixels),
                        ErrorDensityPercentMillions = (uint) density,
                        NumberOfDetectedBlobs = detected,
                        NumberOfStoredBlobs = stored,
                        Attributes = attributes
                    });
                }
            }

            DefectiveLanes = defectiveLanes;
            SetLanes(records.ToArray());
        }

        /// <summary>
        /// Writes the reference entry set by SetReferenceData: its header, then aRowsInUse rows of
        /// aColumnsInUse pixels from aPointerToReference. Returns the bytes written.
        /// </summary>
        public long WriteReferenceHeaderAndData(KernelFile file, IntPtr aPointerToReference, int aColumnsInUse, int aRowsInUse, int aStride, int aBytesPerPixel)
        {
            var rowBytes = (long) aColumnsInUse * aBytesPerPixel;
            ReferenceBytesPerPixel = (uint) aBytesPerPixel;
            SizeOfStoredBlobsOrReferenceData = (uint) (rowBytes * aRowsInUse);
            CurrentEntrySize = (ulong) FixedHeaderSize + SizeOfStoredBlobsOrReferenceData;

            var header = HeaderToBytes();
            DefectFileIO.WriteExactly(file, header, header.Length, "reference entry header");
            if (rowBytes == aStride)
            {
                DefectFileIO.WriteExactly(file, aPointerToReference, SizeOfStoredBlobsOrReferenceData, "reference image");
            }
            else
            {
                for (var row = 0; row < aRowsInUse; row++)
                {
                    DefectFileIO.WriteExactly(file, new IntPtr(aPointerToReference.ToInt64() + (long) row * aStride), (uint) rowBytes, "reference image");
                }
            }

            return (long) CurrentEntrySize;
        }

        /// <summary>
        /// Writes the defect entry set by SetDefectData: its header and lane records, the blob
        /// records from aBlobsData, then the defect areas. Returns the bytes written.
        /// </summary>
        public uint WriteDefectHeaderAndData(KernelFile file, IntPtr aBlobsData, DefectFileEntryDefectAreas aDefectAreas)
        {
            DefectAreas = aDefectAreas ?? new DefectFileEntryDefectAreas();
            DefectAreasSize = (uint) DefectAreas.StorageSize;
            CurrentEntrySize = (ulong) FixedHeaderSize + (ulong) lanes.Length * LaneRecordSize + SizeOfStoredBlobsOrReferenceData + DefectAreasSize;

            var header = HeaderToBytes();
            DefectFileIO.WriteExactly(file, header, header.Length, "defect entry header");
            if (SizeOfStoredBlobsOrReferenceData > 0)
            {
                DefectFileIO.WriteExactly(file, aBlobsData, SizeOfStoredBlobsOrReferenceData, "blob data");
            }

            DefectAreas.Write(file);
            return (uint) CurrentEntrySize;
        }

        /// <summary>
        /// Reads the entry header and lane records at the file pointer, which is left at the
        /// entry's data. Returns the bytes read; throws InvalidDataException when no valid entry
        /// header is there.
        /// </summary>
        public int ReadEntryHeaders(KernelFile file)
        {
            var header = new byte[FixedHeaderSize];
            DefectFileIO.ReadExactly(file, header, header.Length, "entry header");

            using (var reader = new BinaryReader(new MemoryStream(header)))
            {
                var marker = reader.ReadUInt16();
                var version = reader.ReadUInt16();
                var type = (nqDefectFileEntryType) reader.ReadUInt16();
                var headerSize = reader.ReadUInt16();
                if (marker != EntryMarker)
                {
                    throw new InvalidDataException($"No defect file entry at this position of '{file.FileName}'.");
                }

                if (version != CurrentVersion || headerSize != FixedHeaderSize)
                {
                    throw new InvalidDataException($"Defect file entry version {version} with a {headerSize} byte header in '{file.FileName}' is not known.");
                }

                if (type != nqDefectFileEntryType.dfeReference && type != nqDefectFileEntryType.dfeDefect)
                {
                    throw new InvalidDataException($"Defect file entry of unknown type {(ushort) type} in '{file.FileName}'.");
                }

                Version = version;
                Type = type;
                CurrentEntryNumber = reader.ReadUInt32();
                CurrentReferenceNumber = reader.ReadUInt32();
                CurrentProcessedLine = reader.ReadUInt64();
                CurrentRepeatNumber = reader.ReadUInt64();
                CustomRepeatAttributes = reader.ReadUInt64();
                CurrentEntrySize = reader.ReadUInt64();
                SizeOfStoredBlobsOrReferenceData = reader.ReadUInt32();
                DefectAreasSize = reader.ReadUInt32();
                ReferenceColumnsInUse = reader.ReadUInt32();
                ReferenceRowsInUse = reader.ReadUInt32();
                ReferenceWidth = reader.ReadUInt32();
                ReferenceHeight = reader.ReadUInt32();
                ReferenceBytesPerPixel = reader.ReadUInt32();
                TotalNumberOfUsedPixels = reader.ReadUInt32();
                RegQuality = reader.ReadDouble();
                RegX = reader.ReadInt32();
                RegY = reader.ReadInt32();
                TotalNumberOfBlobs = reader.ReadUInt32();
                NumberOfStoredBlobs = reader.ReadUInt32();
                DefectiveLanes = reader.ReadUInt32();
                MediumDefectiveLanes = reader.ReadUInt32();
                LargeDefectiveLanes = reader.ReadUInt32();
                var laneCount = reader.ReadUInt16();
                var laneRecordSize = reader.ReadUInt16();

                if (laneCount > MaxLaneRecords || (laneCount > 0 && laneRecordSize != LaneRecordSize) || (IsReference && laneCount > 0))
                {
                    throw new InvalidDataException($"Defect file entry {CurrentEntryNumber} of '{file.FileName}' has {laneCount} lane records of {laneRecordSize} bytes.");
                }

                if (IsReference
                    ? (DefectAreasSize != 0 || (ulong) ReferenceColumnsInUse * ReferenceRowsInUse * ReferenceBytesPerPixel != SizeOfStoredBlobsOrReferenceData)
                    : SizeOfStoredBlobsOrReferenceData > MaxSizeOfBlobsData)
                {
                    throw new InvalidDataException($"Defect file entry {CurrentEntryNumber} of '{file.FileName}' has an invalid data size {SizeOfStoredBlobsOrReferenceData}.");
                }

                if (CurrentEntrySize != (ulong) FixedHeaderSize + (ulong) laneCount * LaneRecordSize + SizeOfStoredBlobsOrReferenceData + DefectAreasSize)
                {
                    throw new InvalidDataException($"Defect file entry {CurrentEntryNumber} of '{file.FileName}' has the size {CurrentEntrySize}, which its parts do not add up to.");
                }

                var records = new LaneRecord[laneCount];
                if (laneCount > 0)
                {
                    var laneBytes = new byte[laneCount * LaneRecordSize];
                    DefectFileIO.ReadExactly(file, laneBytes, laneBytes.Length, "lane records");
                    using (var laneReader = new BinaryReader(new MemoryStream(laneBytes)))
                    {
                        for (var i = 0; i < laneCount; i++)
                        {
                            records[i].RealLaneNumber = laneReader.ReadInt32();
                            records[i].NumberOfDefectivePixels = laneReader.ReadUInt32();
                            records[i].ErrorDensityPercentMillions = laneReader.ReadUInt32();
                            records[i].NumberOfDetectedBlobs = laneReader.ReadUInt32();
                            records[i].NumberOfStoredBlobs = laneReader.ReadUInt32();
                            records[i].Attributes = laneReader.ReadUInt32();
                        }
                    }
                }

                SetLanes(records);
                DefectAreas = new DefectFileEntryDefectAreas();
                return FixedHeaderSize + laneCount * LaneRecordSize;
            }
        }

        /// <summary>
        /// Moves the file pointer past the data of the entry whose headers were just read; returns
        /// the bytes skipped.
        /// </summary>
        public int SkipBlob(KernelFile file)
        {
            var size = (long) SizeOfStoredBlobsOrReferenceData + DefectAreasSize;
            DefectFileIO.Seek(file, size, MoveMethod.FILE_CURRENT, "next defect file entry");
            return (int) size;
        }

        /// <summary>
        /// Reads the headers of the entry that starts at aPosition.
        /// </summary>
        public int ReadHeader(KernelFile file, ulong aPosition)
        {
            DefectFileIO.Seek(file, (long) aPosition, MoveMethod.FILE_BEGIN, "defect file entry");
            return ReadEntryHeaders(file);
        }

        /// <summary>
        /// Reads the blob records and defect areas of the defect entry whose headers were just
        /// read; the areas are also drawn into aDestination (live image positions) unless it is
        /// null. Throws InvalidDataException when the blob records do not match the header.
        /// </summary>
        public void ReadDefectData(KernelFile file, ExclusiveNativeBuffer aDestination)
        {
            if (IsReference)
            {
                throw new InvalidOperationException($"Entry {CurrentEntryNumber} is a reference entry and has no defect data.");
            }

            if (BlobsData == null)
            {
                throw new InvalidOperationException("This entry data was made without a blob data buffer.");
            }

            DefectFileIO.ReadExactly(file, BlobsData, (int) SizeOfStoredBlobsOrReferenceData, "blob data");
            var blobs = CountBlobRecords(SizeOfStoredBlobsOrReferenceData);
            if (blobs != NumberOfStoredBlobs)
            {
                throw new InvalidDataException($"Defect file entry {CurrentEntryNumber} of '{file.FileName}' holds {blobs} blob records instead of {NumberOfStoredBlobs}.");
            }

            var areas = new DefectFileEntryDefectAreas();
            areas.Read(file, DefectAreasSize);
            DefectAreas = areas;
            areas.DrawTo(aDestination, 0, 0);
        }

        /// <summary>
        /// Reads the pixels of the reference entry whose headers were just read; they stay loaded
        /// while other entry headers are read.
        /// </summary>
        public void ReadReferenceData(KernelFile file)
        {
            if (!IsReference)
            {
                throw new InvalidOperationException($"Entry {CurrentEntryNumber} is not a reference entry.");
            }

            if (!withReferenceData)
            {
                throw new InvalidOperationException("This entry data was made without reference data.");
            }

            var size = (int) SizeOfStoredBlobsOrReferenceData;
            if (ReferenceData == null || ReferenceData.Length < size)
            {
                ReferenceData = new byte[size];
            }

            LoadedReferenceNumber = uint.MaxValue;
            DefectFileIO.ReadExactly(file, ReferenceData, size, "reference image");
            LoadedReferenceNumber = CurrentEntryNumber;
            LoadedReferenceColumns = (int) ReferenceColumnsInUse;
            LoadedReferenceRows = (int) ReferenceRowsInUse;
            LoadedReferenceBytesPerPixel = (int) ReferenceBytesPerPixel;
        }

        /// <summary>
        /// Reads the header of blob aBlobIndex (from 0) of the loaded blob data into CurrentBlob.
        /// </summary>
        public void GotoAndReadBlobHeader(uint aBlobIndex)
        {
            if (BlobsData == null)
            {
                throw new InvalidOperationException("This entry data was made without a blob data buffer.");
            }

            if (IsReference || aBlobIndex >= NumberOfStoredBlobs)
            {
                throw new ArgumentOutOfRangeException(nameof(aBlobIndex), $"Entry {CurrentEntryNumber} has no blob {aBlobIndex}; it stores {(IsReference ? 0 : NumberOfStoredBlobs)}.");
            }

            if (!blobsHandle.IsAllocated)
            {
                // Pinned for the life of this object: VisualDataStream points into the array.
                blobsHandle = GCHandle.Alloc(BlobsData, GCHandleType.Pinned);
            }

            var start = blobsHandle.AddrOfPinnedObject();
            long offset = 0;
            for (uint i = 0; ; i++)
            {
                if (offset + CurrentBlob.HeaderSize > SizeOfStoredBlobsOrReferenceData)
                {
                    throw new InvalidDataException($"Blob {i} of entry {CurrentEntryNumber} lies outside its {SizeOfStoredBlobsOrReferenceData} bytes of blob data.");
                }

                var record = new IntPtr(start.ToInt64() + offset);
                CurrentBlob.ReadBlobHeader(record);
                var next = offset + CurrentBlob.HeaderSize + CurrentBlob.VisualDataLength;
                if (next > SizeOfStoredBlobsOrReferenceData)
                {
                    throw new InvalidDataException($"Blob {i} of entry {CurrentEntryNumber} runs past its {SizeOfStoredBlobsOrReferenceData} bytes of blob data.");
                }

                if (i == aBlobIndex)
                {
                    CurrentBlob.VisualDataStream = new IntPtr(record.ToInt64() + CurrentBlob.VisualDataOffset);
                    return;
                }

                offset = next;
            }
        }

        /// <summary>
        /// Blob records in the first aSize bytes of BlobsData; throws when they do not fill it
        /// exactly.
        /// </summary>
        private uint CountBlobRecords(uint aSize)
        {
            const int headerSize = TubeSpeedAlgorithms.nqBlobFilter.BlobHeaderSize;
            uint count = 0;
            long offset = 0;
            while (offset < aSize)
            {
                if (offset + headerSize > aSize)
                {
                    throw new InvalidDataException($"Blob data of entry {CurrentEntryNumber} ends inside a blob header.");
                }

                var blocks = BitConverter.ToInt32(BlobsData, (int) offset + 6);
                var livePixels = BitConverter.ToInt32(BlobsData, (int) offset + 10);
                if (blocks < 0 || livePixels < 0)
                {
                    throw new InvalidDataException($"Blob {count} of entry {CurrentEntryNumber} has {blocks} blocks and {livePixels} live pixels.");
                }

                offset += headerSize + (long) blocks * sizeof(int) + (long) livePixels * 3;
                count++;
            }

            if (offset != aSize)
            {
                throw new InvalidDataException($"Blob data of entry {CurrentEntryNumber} runs past its {aSize} bytes.");
            }

            return count;
        }

        private void SetLanes(LaneRecord[] aLanes)
        {
            lanes = aLanes;
            CurrentLane.Reset();
        }

        private byte[] HeaderToBytes()
        {
            var bytes = new byte[FixedHeaderSize + lanes.Length * LaneRecordSize];
            using (var writer = new BinaryWriter(new MemoryStream(bytes)))
            {
                writer.Write(EntryMarker);
                writer.Write(Version);
                writer.Write((ushort) Type);
                writer.Write((ushort) FixedHeaderSize);
                writer.Write(CurrentEntryNumber);
                writer.Write(CurrentReferenceNumber);
                writer.Write(CurrentProcessedLine);
                writer.Write(CurrentRepeatNumber);
                writer.Write(CustomRepeatAttributes);
                writer.Write(CurrentEntrySize);
                writer.Write(SizeOfStoredBlobsOrReferenceData);
                writer.Write(DefectAreasSize);
                writer.Write(ReferenceColumnsInUse);
                writer.Write(ReferenceRowsInUse);
                writer.Write(ReferenceWidth);
                writer.Write(ReferenceHeight);
                writer.Write(ReferenceBytesPerPixel);
                writer.Write(TotalNumberOfUsedPixels);
                writer.Write(RegQuality);
                writer.Write(RegX);
                writer.Write(RegY);
                writer.Write(TotalNumberOfBlobs);
                writer.Write(NumberOfStoredBlobs);
                writer.Write(DefectiveLanes);
                writer.Write(MediumDefectiveLanes);
                writer.Write(LargeDefectiveLanes);
                writer.Write((ushort) lanes.Length);
                writer.Write((ushort) LaneRecordSize);
                writer.Write(0L);

                foreach (var lane in lanes)
                {
                    writer.Write(lane.RealLaneNumber);
                    writer.Write(lane.NumberOfDefectivePixels);
                    writer.Write(lane.ErrorDensityPercentMillions);
                    writer.Write(lane.NumberOfDetectedBlobs);
                    writer.Write(lane.NumberOfStoredBlobs);
                    writer.Write(lane.Attributes);
                }
            }

            return bytes;
        }
    }
}
