/*
 * Records inspection results in a binary file made of a header followed by a sequence of entries,
 * each either a reference image or a defect record carrying serialized blob data, and keeps a
 * parallel index file holding each entry's byte position. A writer instance creates the file,
 * writes the header first, then appends entries while the shared header object tracks the running
 * file size, the entry counts and the size maxima; the header is rewritten at the start of the
 * file by UpdateHeaders or on dispose. A shared instance built from a writer reuses the writer's
 * header object and entry counters, so it can read entries that are still being appended. A read
 * instance opens a finished file and checks it entry by entry against the index before any use.
 * WriteEntry writes a new reference entry ahead of a defect entry whenever the reference line or
 * repeat changes, and reads go through the index: find the entry, seek to its position, read it,
 * then cross-check it against the index record.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Drawing;
using System.IO;
using System.Runtime.ExceptionServices;
using System.Runtime.InteropServices;
using NLog;
using JalbeNix.ServiceRegistry.ServiceContracts;
using TubeContracts.Configuration;
using TubeInterop;
using Native;
using TubeRecorder.DefectFile.Index;
using TubeSpeedAlgorithms;
using TubeSystem;
using TubeSystem.Objects.Orders;
using static JalbeNix.ServiceRegistry.ServiceExtensions;
using static TubeInterop.Kernel32;

namespace TubeRecorder.DefectFile
{


    public partial class nqDefectFile : IDisposable
    {
        private static Logger logger = LogManager.GetCurrentClassLogger();

        /// <summary>
        /// Passed to the native blob writers as their size limit for one blob's serialized data.
        /// </summary>
        private const int MaxSizeOfReferenceDataOrBlobsData = 124800000;

        /// <summary>
        /// The constructors set the mode: the creating constructor sets fmWrite, the copy
        /// constructor sets fmShared, the directory/file constructor sets fmRead, and the short
        /// constructor sets fmService.
        /// </summary>
        public enum nqDefectFileMode
        {
            fmRead,
            fmWrite,
            fmShared,
            fmService,

            // The QLink programs' names for the writer: the file it creates and reads back.
            open_for_read_write = fmWrite,
            Create = fmWrite
        }


        /// <summary>
        /// Only the writer and service constructors set these two limits, so they stay 0 in shared
        /// and read instances; WriteEntry hands them to SetDefectData.
        /// </summary>
        private readonly int nqConst_MaxNoOfLanesForSIMDAlgorithms;
        private readonly int nqConst_MaxImagesPerLane;



        public readonly nqDefectFileMode Mode;

        /// <summary>
        /// Guards Dispose so that the header write and the handle releases happen at most once.
        /// </summary>
        private bool disposed = false;

        private readonly string fileName;

        /// <summary>
        /// In a shared instance this is the same object as the writer's, so counts and FileSize
        /// read through it change as the writer appends. In service mode it is null.
        /// </summary>
        private readonly DefectFileHeader defectFileHeader;
        private readonly DefectEntriesData defectFileEntries;
        /// <summary>
        /// Reusable buffer for the entry being written or read. All the read methods overwrite it,
        /// and its BlobsData array is pinned as the native target for blob serialization.
        /// </summary>
        private readonly DefectFileEntryData defectFileEntry;
        private readonly uint referenceWidthInPixels;
        private readonly uint referenceHeightInPixels;
        /// <summary>
        /// Each defect file entry has a matching index record that stores its byte offset in the
        /// defect file, its type, its line and repeat, and its lane codes.
        /// </summary>
        protected readonly nqDefectIndexFile indexFile;
        /// <summary>
        /// Only the writer opens this handle. Shared, read and service instances open only
        /// defectFileReadOnly, and that difference is how Dispose and UpdateHeaders tell a writer
        /// from the other modes.
        /// </summary>
        private readonly KernelFile defectFileWritable;
        private readonly KernelFile defectFileReadOnly;

        public readonly string FilePath;

        public void Dispose()
        {
            Dispose(true);
            GC.SuppressFinalize(this);
        }

        /// <summary>
        /// In a writer, the header is rewritten at the start of the file before anything else, so
        /// the counts and maxima gathered while appending reach the disk. This step also runs when
        /// the finalizer calls with disposing false.
        /// </summary>
        protected virtual void Dispose(bool disposing)
        {
            if (!this.disposed)
            {
                // A writer is the only instance that holds the writable handle without a read
                // handle.
                if ((defectFileWritable != null) && (defectFileReadOnly == null))
                {
                    defectFileHeader.WriteAtBegin(defectFileWritable);
                }

                // If disposing equals true, dispose all managed 
                // and unmanaged resources.
                if (disposing)
                {
                    // Dispose managed resources.
                    if (defectFileWritable != null)
                    {
                        defectFileWritable.Dispose();
                    }

                    if (defectFileReadOnly != null)
                    {
                        defectFileReadOnly.Dispose();
                    }

                    if (indexFile != null)
                    {
                        indexFile.Dispose();
                    }
                }


                // Note disposing has been done.
                disposed = true;
            }
        }

        ~nqDefectFile()
        {
            Dispose(false);
        }

        public UInt32 NumberOfActiveLanes
        {
            get { return defectFileHeader.ActiveLanes; }
        }

        public UInt64 TotalNumberOfEntries
        {
            get { return defectFileHeader.TotalEntries; }
        }

        public UInt64 NumberOfReferenceEntries
        {
            get { return defectFileHeader.ReferenceEntries; }
        }

        public UInt64 NumberOfDefectEntries
        {
            get { return defectFileHeader.DefectEntries; }
        }

        public UInt32 MaxColumns
        {
            get { return defectFileHeader.ReferenceEntryMaxColumns; }
        }

        public UInt32 MaxRows
        {
            get { return defectFileHeader.ReferenceEntryMaxRows; }
        }

        public DefectFileHeader Header
        {
            get { return defectFileHeader; }
        }

        public DefectFileEntryData CurrentEntry
        {
            get { return defectFileEntry; }
        }

        /// <summary>
        /// Reference number of the reference data now held in CurrentEntry. The MaxValue start
        /// value makes the first ReadReferenceEntry always read from the file.
        /// </summary>
        private UInt32 LastReadReference = UInt32.MaxValue;

        /// <summary>
        /// The largest blob data size among all defect entries, as the header tracks it.
        /// </summary>
        public UInt32 MaxSizeOfStoredBlobsData
        {
            get { return defectFileHeader.MaxBlobSize; }
        }

        public UInt32 MaxSizeOfStoredReferenceData
        {
            get { return defectFileHeader.MaxReferenceSize; }
        }

        /// <summary>
        /// The header's running byte count. While writing, it is also the offset where the next
        /// entry will start.
        /// </summary>
        public UInt64 TotalSize
        {
            get { return defectFileHeader.FileSize; }
        }

        public string FileName
        {
            get { return fileName; }
        }

        public string RealFilePath
        {
            // Path.Combine gives back fileName unchanged when fileName is rooted. The result is
            // the directory part of the resolved full path.
            get { return Path.GetDirectoryName(Path.GetFullPath((Path.Combine(this.FilePath, this.FileName)))); }
        }

        /// <summary>
        /// Before any reference has been written the field is UInt64.MaxValue, and the unchecked
        /// cast keeps its low 32 bits, so this returns -1.
        /// </summary>
        public int LastReferenceRepeat => (int) currentReferenceRepeatNumber;

        /// <summary>
        /// Creates the writer. The file name always gets the .tdf extension, an existing file with
        /// that name is truncated, and the header is on disk before the first entry. The index file
        /// is created with the same UTC time as the header. Passing aUtcNow fixes that time instead
        /// of reading the clock.
        /// </summary>
        public nqDefectFile(int aNqConst_MaxNoOfLanesForSIMDAlgorithms, int aNqConst_MaxImagesPerLane, string aFilePath, string aFileName, UInt32 aMaxNumberOfEntries,
            UInt32 aNumberOfActiveLanes,
            UInt32 aReferenceEntryWidthInPixels, UInt32 aReferenceEntryHeightInPixels, DateTime? aUtcNow = null)
        {
            nqConst_MaxNoOfLanesForSIMDAlgorithms = aNqConst_MaxNoOfLanesForSIMDAlgorithms;
            nqConst_MaxImagesPerLane = aNqConst_MaxImagesPerLane;

            Mode = nqDefectFileMode.fmWrite;

            referenceWidthInPixels = aReferenceEntryWidthInPixels;
            referenceHeightInPixels = aReferenceEntryHeightInPixels;

            FilePath = aFilePath;
            fileName = Path.ChangeExtension(Path.Combine(aFilePath, aFileName), ".tdf");
            defectFileHeader = new DefectFileHeader(aNumberOfActiveLanes, aReferenceEntryWidthInPixels, aReferenceEntryHeightInPixels);
            defectFileEntries = new DefectEntriesData(aMaxNumberOfEntries);
            defectFileEntry = new DefectFileEntryData(true, true);
            defectFileHeader.UtcTime = aUtcNow ?? DateTime.UtcNow;

            defectFileWritable = new KernelFile();
            // FILE_SHARE_READ lets shared and read instances open the file while this handle
            // writes. Those instances in turn have to share write access, because this handle
            // already holds it.
            defectFileWritable.CreateFile(fileName, EFileAccess.GENERIC_READ | EFileAccess.GENERIC_WRITE, EFileShare.FILE_SHARE_READ, ECreationDisposition.CREATE_ALWAYS, EFileAttributes.FILE_ATTRIBUTE_NORMAL);

            // Adds the header's byte count to FileSize, so the first entry is placed directly
            // after the header.
            WriteHeader(defectFileWritable);

            indexFile = new nqDefectIndexFile(aFilePath, aFileName, aMaxNumberOfEntries, defectFileHeader.UtcTime);
        }

        /// <summary>
        /// Entry index of the last reference written. SetDefectData stores it in each following
        /// defect entry to link the defect to its reference.
        /// </summary>
        private uint currentIndexOfReferenceEntry;
        /// <summary>
        /// Line and repeat of the last reference written. The MaxValue start values make the first
        /// call to WriteReferenceEntry write a reference, unless that call passes MaxValue for
        /// both.
        /// </summary>
        private ulong currentReferenceProcessedLine = UInt64.MaxValue;
        private ulong currentReferenceRepeatNumber = UInt64.MaxValue;

        /// <summary>
        /// Opens a second, read-only view on a writer's file. The header object is shared and the
        /// entry counters are reached through the writer's DefectEntriesData, so sequential reads
        /// are bounded by the number of entries written so far. The SIMD and image-per-lane limits
        /// are not copied and stay 0.
        /// </summary>
        public nqDefectFile(nqDefectFile aReferenceInstance)
        {
            Mode = nqDefectFileMode.fmShared;
            FilePath = aReferenceInstance.FilePath;
            fileName = aReferenceInstance.fileName;
            defectFileHeader = aReferenceInstance.defectFileHeader;
            defectFileReadOnly = new KernelFile();
            // FILE_SHARE_WRITE is required here because the writer's handle already has write
            // access; without it the open would be refused.
            defectFileReadOnly.CreateFile(fileName, EFileAccess.GENERIC_READ, EFileShare.FILE_SHARE_READ | EFileShare.FILE_SHARE_WRITE, ECreationDisposition.OPEN_EXISTING,
                EFileAttributes.FILE_ATTRIBUTE_NORMAL);
            defectFileEntries = new DefectEntriesData(aReferenceInstance.defectFileEntries);
            indexFile = aReferenceInstance.indexFile.CreateSharedReadOnlyInstance();

            var dummy = 0L;
            // The file pointer is placed after the header so that ReadHeadersAndNext starts at the
            // first entry. The check compares the position actually reached with the header size.
            defectFileReadOnly.SetFilePointerEx(defectFileHeader.FileHeaderSize, out dummy, MoveMethod.FILE_BEGIN);
            if (dummy != defectFileHeader.FileHeaderSize)
            {
                throw new Exception("Defect file: can't reach position after the header - file has no entries or is corrupted.");
            }

            defectFileEntry = new DefectFileEntryData(true, true);
        }

        /// <summary>
        /// Reads only the header of a file, without validating it. If the file can't be opened, the
        /// header of a DefectFileHeader(0, 0, 0) is returned. If Read throws, the exception is
        /// swallowed and whatever state Read left is returned.
        /// </summary>
        public static DefectFileHeaderStruct ReadHeader(string fileName)
        {
            var defectFileHeader = new DefectFileHeader(0, 0, 0);
            var defectFileReadOnly = new KernelFile();
            if (defectFileReadOnly.CreateFile(fileName, EFileAccess.GENERIC_READ, EFileShare.FILE_SHARE_READ | EFileShare.FILE_SHARE_WRITE, ECreationDisposition.OPEN_EXISTING,
                EFileAttributes.FILE_ATTRIBUTE_NORMAL))
            {
                try
                {
                    defectFileHeader.Read(defectFileReadOnly);
                }
                catch
                {
                }
                finally
                {
                    defectFileReadOnly.Dispose();
                }
            }

            return defectFileHeader.Header;
        }

        /// <summary>
        /// Opens a finished file for reading and refuses it unless the header, the index file and a
        /// full scan of the entries all agree. Unlike the writer, it takes file exactly as given
        /// and adds no .tdf extension.
        /// </summary>
        public nqDefectFile(string dir, string file)
        {
            Mode = nqDefectFileMode.fmRead;
            FilePath = dir;
            fileName = Path.Combine(dir, file);
            defectFileHeader = new DefectFileHeader(0, 0, 0);
            defectFileReadOnly = new KernelFile();

            if (!defectFileReadOnly.CreateFile(fileName, EFileAccess.GENERIC_READ, EFileShare.FILE_SHARE_READ | EFileShare.FILE_SHARE_WRITE, ECreationDisposition.OPEN_EXISTING,
                EFileAttributes.FILE_ATTRIBUTE_NORMAL))
            {
                // Marshal.GetLastWin32Error must be read right after the failed CreateFile, before
                // another call can overwrite the error code.
                var lastError = new Win32Exception(Marshal.GetLastWin32Error()).Message;
                throw new ArgumentException($"File '{fileName}' can't be opened for Read: {lastError}");
            }

            // Returns the number of header bytes read. That count is the offset of the first
            // entry, where ScanEntries starts tracking positions.
            var readSize = ReadHeader(defectFileReadOnly);

            // Capacity equals the header's entry count, so MoveNext during the scan can step over
            // exactly that many entries.
            defectFileEntries = new DefectEntriesData((uint) defectFileHeader.TotalEntries);

            indexFile = new nqDefectIndexFile(dir, file);

            // The header's counts are first compared with the index file's own counts, before any
            // entry is read.
            if (indexFile.TotalNumberOfEntries != TotalNumberOfEntries)
            {
                throw new Exception($"Inconsistence detected during scan of defect file: total number {indexFile.TotalNumberOfEntries} of entries in index file does not mach expected number {TotalNumberOfEntries} in defect file.");
            }

            if (indexFile.NumberOfReferenceEntries != NumberOfReferenceEntries)
            {
                throw new Exception($"Inconsistence detected during scan of defect file: number {indexFile.NumberOfReferenceEntries} of reference entries in index file does not mach expected number {NumberOfReferenceEntries} of reference entries in defect file.");
            }

            if (indexFile.NumberOfDefectEntries != NumberOfDefectEntries)
            {
                throw new Exception($"Inconsistence detected during scan of defect file: number {indexFile.NumberOfDefectEntries} of defect entries in index file does not mach expected number {NumberOfDefectEntries} of defect entries in defect file.");
            }

            int maxSizeOfStoredBlobsData, maxSizeOfStoredReferenceData, referenceEntryMaxColumnsInUse, referenceEntryMaxRowsInUse;
            // Walks every entry, checks each against its index record, and recounts the entries
            // and the size maxima from what is actually stored. The checks below then compare
            // these results with the header's values.
            defectFileEntries.ScanEntries(defectFileReadOnly, readSize, indexFile, defectFileHeader.TotalEntries, out maxSizeOfStoredBlobsData, out maxSizeOfStoredReferenceData,
                out referenceEntryMaxColumnsInUse, out referenceEntryMaxRowsInUse);
            if (defectFileEntries.TotalNumberOfEntriesAvailable != defectFileHeader.TotalEntries)
            {
                throw new Exception($"Inconsistence detected during scan of defect file: total number {defectFileEntries.TotalNumberOfEntriesAvailable} of available entries does not mach expected number {defectFileHeader.TotalEntries}.");
            }

            if (defectFileEntries.NumberOfReferenceEntriesAvailable != defectFileHeader.ReferenceEntries)
            {
                throw new Exception($"Inconsistence detected during scan of defect file: number {defectFileEntries.NumberOfReferenceEntriesAvailable} of available reference entries does not mach expected number {defectFileHeader.ReferenceEntries}.");
            }

            if (defectFileEntries.NumberOfDefectEntriesAvailable != defectFileHeader.DefectEntries)
            {
                throw new Exception($"Inconsistence detected during scan of defect file: number {defectFileEntries.NumberOfDefectEntriesAvailable} of available defect entries does not mach expected number {defectFileHeader.DefectEntries}.");
            }

            if (maxSizeOfStoredBlobsData != defectFileHeader.MaxBlobSize)
            {
                throw new Exception($"Inconsistence detected during scan of defect file: maximum size {maxSizeOfStoredBlobsData} of stored blobs data for repeat does not mach expected number {defectFileHeader.MaxBlobSize}.");
            }

            if (maxSizeOfStoredReferenceData != defectFileHeader.MaxReferenceSize)
            {
                throw new Exception($"Inconsistence detected during scan of defect file: maximum size {maxSizeOfStoredReferenceData} of stored reference data for repeat does not mach expected number {defectFileHeader.MaxReferenceSize}.");
            }

            if (referenceEntryMaxColumnsInUse != defectFileHeader.ReferenceEntryMaxColumns)
            {
                throw new Exception($"Inconsistence detected during scan of defect file: maximum number of columns in use {referenceEntryMaxColumnsInUse} of stored reference for repeat does not mach expected number {defectFileHeader.ReferenceEntryMaxColumns}.");
            }

            if (referenceEntryMaxRowsInUse != defectFileHeader.ReferenceEntryMaxRows)
            {
                throw new Exception($"Inconsistence detected during scan of defect file: maximum number of rows in use {referenceEntryMaxRowsInUse} of stored reference for repeat does not mach expected number {defectFileHeader.ReferenceEntryMaxRows}.");
            }

            var dummy = 0L;
            // ScanEntries moved the file pointer to the end of the entries, so it is reset to the
            // first entry for sequential reads.
            defectFileReadOnly.SetFilePointerEx(defectFileHeader.FileHeaderSize, out dummy, MoveMethod.FILE_BEGIN);
            if (dummy != defectFileHeader.FileHeaderSize)
            {
                throw new Exception("Defect file: can't reach position after the header - file has no entries or is corrupted.");
            }

            defectFileEntry = new DefectFileEntryData(true, true);

            logger.Info("New defect file initialized from {0}", dir);
        }

        /// <summary>
        /// Service mode opens an existing file for reading only. It reads no header and leaves
        /// defectFileHeader null, and its index is built from the capacity alone.
        /// </summary>
        public nqDefectFile(int aNqConst_MaxNoOfLanesForSIMDAlgorithms, int aNqConst_MaxImagesPerLane, string aFilePath, string aFileName, UInt32 aMaxNumberOfEntries)
        {
            nqConst_MaxNoOfLanesForSIMDAlgorithms = aNqConst_MaxNoOfLanesForSIMDAlgorithms;
            nqConst_MaxImagesPerLane = aNqConst_MaxImagesPerLane;
            Mode = nqDefectFileMode.fmService;

            referenceWidthInPixels = 0;
            referenceHeightInPixels = 0;

            FilePath = aFilePath;
            fileName = Path.ChangeExtension(Path.Combine(aFilePath, aFileName), ".tdf");
            defectFileHeader = null;
            defectFileEntries = new DefectEntriesData(aMaxNumberOfEntries);
            defectFileEntry = new DefectFileEntryData(true, true);

            // Always true, so the file opens with both read and write sharing.
            var allowFullSharedAccessForDebugging = true;
            defectFileReadOnly = new KernelFile();
            defectFileReadOnly.CreateFile(fileName, EFileAccess.GENERIC_READ, allowFullSharedAccessForDebugging ? EFileShare.FILE_SHARE_READ | EFileShare.FILE_SHARE_WRITE : 0,
                ECreationDisposition.OPEN_EXISTING, EFileAttributes.FILE_ATTRIBUTE_NORMAL);

            indexFile = new nqDefectIndexFile(aMaxNumberOfEntries);
        }

        /// <summary>
        /// Adds the bytes written to FileSize, which keeps FileSize equal to the offset of the next
        /// write.
        /// </summary>
        private void WriteHeader(KernelFile file)
        {
            defectFileHeader.FileSize += defectFileHeader.Write(file);
        }

        /// <summary>
        /// Appends a reference entry only when the reference's line or repeat differs from the last
        /// one written, so repeated calls with the same reference write nothing and return 0. The
        /// stored width is the smaller of the used pixel count and the buffer's columns in use.
        /// Example: 100 rows, 2048 columns in use, aTotalNumberOfUsedPixels 2000 and 1 byte per
        /// pixel give 2000 columns and 200000 data bytes.
        /// </summary>
        private long WriteReferenceEntry(ulong aCurrentProcessedLine, ulong aCurrentRepeatNumber, double aRegQualityReference, ulong aReferenceProcessedLine, ulong aReferenceRepeatNumber,
            ExclusiveNativeBuffer aReference, uint aTotalNumberOfUsedPixels)
        {
            var bytesWrittenTotal = 0L;
            if ((currentReferenceProcessedLine != aReferenceProcessedLine) || (currentReferenceRepeatNumber != aReferenceRepeatNumber))
            {
                // The buffer is locked while its MemoryPtr is used for the write and is unlocked
                // once the data is on disk.
                aReference.Lock();
                var pointerToReference = aReference.MemoryPtr;
                var refWidthInPixels = aReference.Width;
                var refHeightInPixels = aReference.Height;

                var columnsInUse = Math.Min((int) aTotalNumberOfUsedPixels, aReference.ColumnsInUse);
                var rowsInUse = aReference.RowsInUse;
                var dataSize = rowsInUse * columnsInUse * aReference.BytesPerPixel;
                CurrentEntry.SetReferenceData(defectFileEntries.CurrentEntryIndex, nqDefectFileEntryType.dfeReference, aCurrentProcessedLine, aCurrentRepeatNumber, columnsInUse,
                    rowsInUse, aRegQualityReference, dataSize, refWidthInPixels, refHeightInPixels, aTotalNumberOfUsedPixels);
                // FileSize before the write is the offset where this entry starts; it goes to the
                // index file after the header counts have been updated.
                var filePosition = defectFileHeader.FileSize;
                //Write data to file
                var bytesWrittenLocation = CurrentEntry.WriteReferenceHeaderAndData(defectFileWritable, pointerToReference, columnsInUse, rowsInUse, aReference.Stride, aReference.BytesPerPixel);
                bytesWrittenTotal = bytesWrittenLocation;
                defectFileHeader.FileSize += (ulong) bytesWrittenTotal;
                aReference.Unlock();

                // Captured before MoveNext, so it is this reference's own entry number; the defect
                // entries written after it point back to this number.
                currentIndexOfReferenceEntry = defectFileEntries.CurrentEntryIndex;

                // The cursor and the counters each check the capacity and throw once it is
                // reached, which aborts the write after the bytes are already on disk.
                defectFileEntries.MoveNext();
                defectFileEntries.IncrementAvailableTotalEntries();
                defectFileEntries.IncrementAvailableReferenceEntries();

                // The maxima over all references, which the read constructor compares with the
                // maxima it finds by scanning.
                defectFileHeader.MaxReferenceSize = Math.Max(defectFileHeader.MaxReferenceSize, (uint) dataSize);
                defectFileHeader.ReferenceEntryMaxRows = Math.Max(defectFileHeader.ReferenceEntryMaxRows, (uint) rowsInUse);
                defectFileHeader.ReferenceEntryMaxColumns = Math.Max(defectFileHeader.ReferenceEntryMaxColumns, (uint) columnsInUse);

                defectFileHeader.TotalEntries++;
                defectFileHeader.ReferenceEntries++;

                // Remembered only after a successful write, so a failed write leaves the same
                // reference to be written again on the next call.
                currentReferenceProcessedLine = aReferenceProcessedLine;
                currentReferenceRepeatNumber = aReferenceRepeatNumber;

                indexFile.WriteReferenceEntry(aCurrentProcessedLine, aCurrentRepeatNumber, filePosition);
            }

            return bytesWrittenTotal;
        }

  


        /// <summary>
        /// Writes the reference first when needed, then the defect entry. The defect's file
        /// position is taken after the reference write, so it points at the defect entry itself.
        /// The return value adds the reference bytes, the defect bytes and the index bytes, while
        /// FileSize grows only by the bytes that went into this file.
        /// </summary>
        private long WriteEntry(int nqConst_MaxNoOfLanesForSIMDAlgorithms, int nqConst_MaxImagesPerLane, ulong aCurrentProcessedLine,
            ulong aCurrentRepeatNumber, int notInspectedRepeatCount, int[,] defectImages, int[] aLaneArea, int aRegX, int aRegY, double aRegQualityReference, double aRegQualityDefect,
            uint aTotalNumberOfBlobs, uint aNumberOfStoredBlobs, int aSizeOfStoredBlobsData, IntPtr aBlobsData,
            ulong aReferenceProcessedLine, ulong aReferenceRepeatNumber, ExclusiveNativeBuffer aReference, uint aTotalNumberOfUsedPixels, WasteOperationControl wasteStates,
            LaneDefectSizeClassification sizes, List<Rectangle> defectRects, ExclusiveNativeBuffer liveImage)
        {
            var referenceResult = WriteReferenceEntry(aCurrentProcessedLine, aCurrentRepeatNumber, aRegQualityReference, aReferenceProcessedLine, aReferenceRepeatNumber, aReference,
                aTotalNumberOfUsedPixels);

            // The defect areas are written with the entry, and their storage size feeds the
            // MaxDefectAreaSize maximum.
            var defectAreas = new DefectFileEntryDefectAreas(defectRects, liveImage);

            CurrentEntry.SetDefectData(nqConst_MaxNoOfLanesForSIMDAlgorithms, nqConst_MaxImagesPerLane, defectFileEntries.CurrentEntryIndex, nqDefectFileEntryType.dfeDefect,
                aCurrentProcessedLine,
                aCurrentRepeatNumber, defectImages, aLaneArea, currentIndexOfReferenceEntry, aRegX, aRegY,
                aRegQualityDefect,
                aTotalNumberOfBlobs, aNumberOfStoredBlobs, aSizeOfStoredBlobsData, defectAreas, wasteStates, sizes);
            var filePosition = defectFileHeader.FileSize;
            var bytesWrittenBlobData = CurrentEntry.WriteDefectHeaderAndData(defectFileWritable, aBlobsData, defectAreas);
            var totalByteWritten = referenceResult + bytesWrittenBlobData;
            defectFileHeader.FileSize += bytesWrittenBlobData;

            defectFileEntries.MoveNext();
            defectFileEntries.IncrementAvailableTotalEntries();
            defectFileEntries.IncrementAvailableDefectEntries();

            // The maxima over all defect entries, as for the reference sizes.
            defectFileHeader.MaxBlobSize = Math.Max(defectFileHeader.MaxBlobSize, (uint) aSizeOfStoredBlobsData);
            defectFileHeader.MaxDefectAreaSize = Math.Max(defectFileHeader.MaxDefectAreaSize, (uint) defectAreas.StorageSize);

            defectFileHeader.TotalEntries++;
            defectFileHeader.DefectEntries++;

            // The header keeps the repeat and the not-inspected count of the latest defect entry
            // only.
            defectFileHeader.RepeatCount = (int) aCurrentRepeatNumber;
            defectFileHeader.NotInspectedRepeatCount = notInspectedRepeatCount;


            return totalByteWritten + indexFile.WriteDefectEntry(aCurrentProcessedLine, aCurrentRepeatNumber, filePosition, CurrentEntry.DefectiveLanes,
                CurrentEntry.MediumDefectiveLanes, CurrentEntry.LargeDefectiveLanes);
        }

        private ulong ReadHeader(KernelFile file)
        {
            return defectFileHeader.Read(file);
        }

        /// <summary>
        /// Hook called before every index lookup; here it does nothing.
        /// </summary>
        protected virtual void UpdateIndexFile()
        {
        }

        /// <summary>
        /// The defect file is flushed first, so entry bytes are on disk before an index stream that
        /// refers to them is handed out. This needs the writable handle, which only a writer has.
        /// </summary>
        public Stream GetAllIndexData()
        {
            defectFileWritable.FlushFileBuffers();
            return indexFile.GetRemoteStreamOfAllData();
        }

        public Stream GetNewIndexData()
        {
            defectFileWritable.FlushFileBuffers();
            return indexFile.GetRemoteStreamOfNewData();
        }

        /// <summary>
        /// Reads the defect entry with the given index number into dest. It returns false if the
        /// index has no such entry, if the entry is a reference, or if anything throws. Exceptions
        /// are logged and never passed on.
        /// </summary>
        public bool ReadDefectEntry(ulong aReadIndex, ExclusiveNativeBuffer dest)
        {
            try
            {
                UpdateIndexFile();
                var indexEntry = indexFile.GotoAndRead(aReadIndex);
                if (indexEntry == null)
                {
                    logger.Warn("Inconsistence detected during scan of defect file: index entry for current defect entry with number {0} is not available.", aReadIndex);
                    return false;
                }

                if (indexEntry.IsReference)
                {
                    return false;
                }

                // The header is read at the position stored in the index. The consistency check
                // then gets that same position as the expected offset, so only the index record
                // and the header are compared.
                CurrentEntry.ReadHeader(defectFileReadOnly, indexEntry.DefectFilmPosition);
                CurrentEntry.ReadDefectData(defectFileReadOnly, dest);

                defectFileEntries.CheckEntryConsistency(indexEntry, CurrentEntry, aReadIndex, indexEntry.DefectFilmPosition);
                return true;
            }
            catch (Exception ex)
            {
                logger.Warn(ex, "Couldn't read defect file entry with index {0} from file {1}", aReadIndex, fileName);
                return false;
            }
        }

        /// <summary>
        /// Loads the reference for an entry into CurrentEntry. For a defect entry it follows the
        /// stored reference number to that reference's own index record. Nothing is read again when
        /// the reference number equals the last one read.
        /// </summary>
        public  bool ReadReferenceEntry(ulong aReadIndex)
        {
            try
            {
                UpdateIndexFile();
                var indexEntry = indexFile.GotoAndRead(aReadIndex);
                if (indexEntry == null)
                {
                    logger.Warn("Inconsistence detected during scan of defect file: index entry for current defect entry with number {0} is not available.", aReadIndex);
                    return false;
                }

                if (indexEntry.CurrentReferenceNumber == LastReadReference)
                {
                    return true;
                }

                // Set before the read, so the cache key already names this reference even if the
                // read below throws.
                LastReadReference = indexEntry.CurrentReferenceNumber;
                if (indexEntry.IsReference)
                {
                    CurrentEntry.ReadHeader(defectFileReadOnly, indexEntry.DefectFilmPosition);
                }
                else
                {
                    var referenceNumber = indexEntry.CurrentReferenceNumber;
                    indexEntry = indexFile.GotoAndRead(referenceNumber);
                    if (indexEntry == null)
                    {
                        logger.Warn("Inconsistence detected during scan of defect file: reference index entry {0} for current defect entry with number {1} is not available.", referenceNumber, aReadIndex);
                        return false;
                    }
                    CurrentEntry.ReadHeader(defectFileReadOnly, indexEntry.DefectFilmPosition);
                }

                CurrentEntry.ReadReferenceData(defectFileReadOnly);

                // The reference number is passed as the expected entry number, so the check's
                // final comparison holds only when the reference entry's own number equals its
                // CurrentReferenceNumber.
                defectFileEntries.CheckEntryConsistency(indexEntry, CurrentEntry, indexEntry.CurrentReferenceNumber, indexEntry.DefectFilmPosition);
                return true;
            }
            catch (Exception ex)
            {
                logger.Warn(ex, "Couldn't read defect file entry with index {0} from file {1}", aReadIndex, fileName);
                return false;
            }
        }

        /// <summary>
        /// False also when no index file exists.
        /// </summary>
        public bool HasReference => (this.indexFile != null) && (this.indexFile.NumberOfReferenceEntries != 0);

        /// <summary>
        /// Asks the index for its first reference record and reads it through ReadReferenceEntry,
        /// which brings the same caching and checks. Failures are logged at Info level and return
        /// false.
        /// </summary>
        public bool ReadFirstReference()
        {
            try
            {
                UpdateIndexFile();
                var indexEntry = indexFile.GetFirstReference();
                if (indexEntry == null)
                {
                    return false;
                }
                return ReadReferenceEntry(indexEntry.CurrentEntryNumber);
            }
            catch (Exception ex)
            {
                logger.Info(ex, "Couldn't read first reference");
                return false;
            }
        }

        /// <summary>
        /// Same as ReadFirstReference, but uses the last reference record in the index.
        /// </summary>
        public bool ReadLastReference()
        {
            try
            {
                UpdateIndexFile();
                var indexEntry = indexFile.GetLastReference();
                if (indexEntry == null)
                {
                    return false;
                }
                return ReadReferenceEntry(indexEntry.CurrentEntryNumber);
            }
            catch (Exception ex)
            {
                logger.Info(ex, "Couldn't read last reference");
                return false;
            }
        }

        /// <summary>
        /// Moves the entry cursor and the file pointer back to the first entry, so
        /// ReadHeadersAndNext walks the file from the start again.
        /// </summary>
        public void Rewind()
        {
            defectFileEntries._currentEntryIndex = 0;
            var dummy = 0L;
            defectFileReadOnly.SetFilePointerEx(defectFileHeader.FileHeaderSize, out dummy, MoveMethod.FILE_BEGIN);
        }

        /// <summary>
        /// Sequential read: it loads the next entry's headers, skips its blob data and advances the
        /// cursor. It returns false once the cursor reaches the number of available entries, which
        /// in a shared instance is the writer's current count.
        /// </summary>
        public bool ReadHeadersAndNext()
        {
            if (!defectFileEntries.CurrentIndexAvailable)
            {
                return false;
            }

            CurrentEntry.ReadEntryHeaders(defectFileReadOnly);
            CurrentEntry.SkipBlob(defectFileReadOnly);
            defectFileEntries.MoveNext();
            return true;
        }

        /// <summary>
        /// True only if every lane from laneMin to laneMax has WasteEnabled set and WastedLane
        /// clear. An empty range, where laneMin is greater than laneMax, also gives true. Example:
        /// lane 2 enabled and lane 3 enabled but already wasted give false.
        /// </summary>
        private static bool InWasteMode(int laneMin, int laneMax, WasteOperationControl waste)
        {
            if (waste == null)
            {
                return false;
            }

            for (var lane = laneMin; lane <= laneMax; lane++)
            {
                var laneWasteState = waste[lane];
                if (!laneWasteState.HasFlag(WasteState.WasteEnabled) || laneWasteState.HasFlag(WasteState.WastedLane))
                {
                    return false;
                }
            }

            return true;
        }

        /// <summary>
        /// A blob counts as waste when waste processing is on and all lanes covered by the blob's
        /// horizontal extent, mapped through the lane layout and the rotation width, are in waste
        /// mode.
        /// </summary>
        private static bool IsWaste(WasteOperationControl wasteStates, LaneSize[] laneConfig, int rotationWidth, bool wasteProcessingEnabled, nqBlobFilter blobFilter, int blobNumber)
        {
            if (!wasteProcessingEnabled)
            {
                return false;
            }

            blobFilter.GetBlobsBounds(blobNumber, out var left, out var upper, out var right, out var lower);
            LaneRange.Calculate(laneConfig, rotationWidth, left, right, out var laneMin, out var laneMax);
            return InWasteMode(laneMin, laneMax, wasteStates);
        }



        public uint UpdateHeaders()
        {
            if ((defectFileWritable != null) && (defectFileReadOnly == null))
            {
                return indexFile.UpdateHeader() + defectFileHeader.WriteAtBegin(defectFileWritable);
            }

            return 0;
        }

        /// <summary>
        /// The attribute lets catch blocks in this method also catch corrupted-state exceptions
        /// such as access violations from native code.
        /// </summary>
        [HandleProcessCorruptedStateExceptions]
        public unsafe long DefectFileCreateInspectionEntry(ulong aCurrentProcessedLine, ulong aCurrentRepeatNumber, int aNotInspectedRepeatCount, int aRegX, int aRegY,
            double aRegQualityReference, double aRegQualityDefect, ExclusiveNativeBuffer aReferenceBuffer, ulong aReferenceProcessedLine,
            ulong aReferenceRepeatNumber, 
            ExclusiveNativeSnapshootBuffer aLiveOriginal,
            ExclusiveNativeBuffer aFeatureMapByte,
            nqBlobFilter[] aBlobFilters, int[,] aInspectionResult, int[] aLaneAreas, uint aTotalNumberOfUsedPixels, WasteOperationControl wasteStates, LaneSize[] laneConfig,
            int rotationWidth, bool wasteProcessingEnabled, LaneDefectSizeClassification sizes)
        {
            // BlobsData is pinned so the native blob writers can fill it through a raw pointer
            // while serialization runs.
            fixed (byte* pinnedBlobsData = defectFileEntry.BlobsData)
            {
                var ptrCurrentBlobData = (IntPtr) pinnedBlobsData;
                uint lenTotal;

                int blobCountTotal, ignoredBlobs;
                List<Rectangle> defectAreas;

                BlobFilterResultsToMemory(aRegX, aRegY, aLiveOriginal, aFeatureMapByte, aBlobFilters, wasteStates, laneConfig, rotationWidth, wasteProcessingEnabled, 
                    out lenTotal, out blobCountTotal, out ignoredBlobs, ptrCurrentBlobData, aCurrentRepeatNumber, out defectAreas);
                var numberOfUsedBlobs = (uint) (blobCountTotal - ignoredBlobs);
                var totallyDefectiveBlobs = (uint) (blobCountTotal - ignoredBlobs);
                // An entry is written only when at least one blob survives the waste filtering and
                // serialization; otherwise nothing is written, not even a new reference, and 0 is
                // returned. Example: 5 blobs of which 2 are ignored give 3 stored blobs.
                if (totallyDefectiveBlobs > 0)
                {
                    return WriteEntry(nqConst_MaxNoOfLanesForSIMDAlgorithms, nqConst_MaxImagesPerLane, aCurrentProcessedLine, aCurrentRepeatNumber, aNotInspectedRepeatCount, aInspectionResult,
                        aLaneAreas, aRegX, aRegY, aRegQualityReference, aRegQualityDefect, numberOfUsedBlobs, totallyDefectiveBlobs, (int) lenTotal,
                        ptrCurrentBlobData,
                        aReferenceProcessedLine, aReferenceRepeatNumber, aReferenceBuffer, aTotalNumberOfUsedPixels, wasteStates, sizes, defectAreas, aLiveOriginal);
                }
            }

            return 0;
        }

        /// <summary>
        /// Serializes the blobs of every blob filter that has defects, one after another, starting
        /// at currentBlobDataPtr. It reports the total byte length, the blob count and the number
        /// of blobs skipped or left empty, and collects clipped rectangles for defect-area
        /// enhancement. Blob numbers are 1-based. Filters without defects add nothing to the blob
        /// count.
        /// </summary>
        [HandleProcessCorruptedStateExceptions]
        public static void BlobFilterResultsToMemory(int aRegX, int aRegY, ExclusiveNativeSnapshootBuffer aLiveOriginal, ExclusiveNativeBuffer aFeatureMapByte,
            nqBlobFilter[] aBlobFilters, WasteOperationControl wasteStates, LaneSize[] laneConfig, int rotationWidth, bool wasteProcessingEnabled,
            out uint memoryStreamLen, out int blobCountTotal, out int ignoredBlobs, IntPtr currentBlobDataPtr, ulong currentRepeatIndex, out List<Rectangle> defectAreas)
        {
            // Every serialized blob carries its position, defect pixels and live pixels. Each
            // filter's own flags are added to these flags.
            var defectFlags = nqDefectBlobFlags.dbfHasPosition | nqDefectBlobFlags.dbfHasDefectPixels | nqDefectBlobFlags.dbfHasLivePixels;
            memoryStreamLen = 0;
            ignoredBlobs = 0;
            blobCountTotal = 0;
            defectAreas = new List<Rectangle>();
            var algoSettings = Settings[SettingsType.settingsDefectViewEnhancementSettings] as IDefectViewEnhancementSettings;
            if ((algoSettings != null) && algoSettings.GenerateDebugDefectAreaImages && algoSettings.StoreDefectAreas)
            {
                // Debug output: the whole live image of this repeat, saved under the repeat
                // number.
                aLiveOriginal.ToBitmap().Save(Path.Combine(nqDirectory.PathDebugDefectAreas, $"{currentRepeatIndex}.png"));
            }

            var tooManyDefectAreas = false;
            for (var currentBlobFilterIndex = 0; currentBlobFilterIndex < aBlobFilters.Length; currentBlobFilterIndex++)
            {
                var currentBlobFilter = aBlobFilters[currentBlobFilterIndex];
                var currentFlag = (nqDefectBlobFlags) (ushort) ((ushort) defectFlags | (ushort) currentBlobFilter.DefectFlags);
                var defectAreasForFilterCount = 0;
                if (!currentBlobFilter.HasDefects)
                {
                    continue;
                }

                var blobCount = currentBlobFilter.GetBlobCount();
                for (var blobNumber = 1; blobNumber <= blobCount; blobNumber++)
                {
                    // Waste filtering runs only when a lane layout is given. A blob filtered out
                    // this way is counted as ignored and gets no data.
                    if ((laneConfig != null) && IsWaste(wasteStates, laneConfig, rotationWidth, wasteProcessingEnabled, currentBlobFilter, blobNumber))
                    {
                        ignoredBlobs++;
                        continue;
                    }

                    int len;
                    try
                    {
                        if (aLiveOriginal.IsCircular && aLiveOriginal != null)
                        {
                            // The ring-buffer variant also receives the registration offsets aRegX
                            // and aRegY; the exclusive-buffer variant gets neither.
                            len =
                            currentBlobFilter.WriteSingleDefectToMemoryStreamFromRingBuffer(currentBlobDataPtr, aLiveOriginal, aRegX, aRegY, (ushort) currentFlag, blobNumber,
                                MaxSizeOfReferenceDataOrBlobsData,
                                aFeatureMapByte);
                        }
                        else
                        {
                            len =
                            currentBlobFilter.WriteSingleDefectToMemoryStreamFromExclBuffer(currentBlobDataPtr, aLiveOriginal, 
                                (ushort)currentFlag, blobNumber,
                                MaxSizeOfReferenceDataOrBlobsData,
                                aFeatureMapByte);
                        }
                    }
                    catch (Exception e)
                    {
                        // Before rethrowing, the call parameters and a per-blob table of bounds
                        // and pixel counts are logged, so the failing serialization can be
                        // examined from the log.
                        logger.Error(e, "currentBlobDataPtr={0},aLiveOriginal={1},aRegX={2},aRegY={3},currentFlag={4},blobNumber={5},MaxSizeOfReferenceDataOrBlobsData={6},aFeatureMapByte={7},Live={8}, blobCount={9}", currentBlobDataPtr, aLiveOriginal, aRegX, aRegY,(ushort)currentFlag, blobNumber, MaxSizeOfReferenceDataOrBlobsData, aFeatureMapByte, aLiveOriginal.ToString(), currentBlobFilter.GetBlobCount());
                        logger.Error("Blob,i,L,T,R,B,Pixels");
                        var sumPixels = 0;
                        for (var i = 1; i <= currentBlobFilter.GetBlobCount(); i++)
                        {
                            currentBlobFilter.GetBlobsBounds(i, out var l, out var t, out var r, out var b);
                            var numP = currentBlobFilter.GetBlobsPixelCount(i);
                            logger.Error("Blob,{0},{1},{2},{3},{4},{5}", i, l, t, r, b, numP);
                            sumPixels += numP;
                        }

                        logger.Error("BlobCount={2}, OverallPixels={0}, SizeWithoutRLEBlockOverhead={1}", sumPixels, sumPixels * 3 + currentBlobFilter.GetBlobCount() * 22, currentBlobFilter.GetBlobCount());
                        throw;
                    }

                    if (len > 0)
                    {
                        if ((algoSettings != null) && algoSettings.StoreDefectAreas)
                        {
                            currentBlobFilter.GetBlobsBounds(blobNumber, out var l, out var t, out var r, out var b);
                            // The blob bounds are inclusive, so 1 is added to right and bottom.
                            // Example: l 10 and r 19 give a width of 10.
                            var rect = Rectangle.FromLTRB(l, t, r + 1, b + 1);

                            // GetEnhancedRect decides whether the blob gets an enhancement area,
                            // and each filter adds at most NumberOfBlobsToEnhancePerBlobFilter
                            // areas. Blobs beyond that limit set tooManyDefectAreas.
                            if (algoSettings.GetEnhancedRect(ref rect) && defectAreasForFilterCount < algoSettings.NumberOfBlobsToEnhancePerBlobFilter)
                            {
                                defectAreasForFilterCount++;
                                // Only the horizontal registration offset is applied; the
                                // rectangle is then clipped to the live image. Example: X of -5
                                // with width 20 becomes X 0 with width 15.
                                rect.Offset(aRegX, 0);
                                if (rect.X < 0)
                                {
                                    rect.Width += rect.X;
                                    rect.X = 0;
                                }

                                if (rect.Right > aLiveOriginal.ColumnsInUse)
                                {
                                    rect.Width = aLiveOriginal.ColumnsInUse - rect.X;
                                }

                                if (rect.Y < 0)
                                {
                                    rect.Height += rect.Y;
                                    rect.Y = 0;
                                }

                                if (rect.Bottom > aLiveOriginal.Height)
                                {
                                    rect.Height = aLiveOriginal.RowsInUse - rect.Y;
                                }

                                defectAreas.Add(rect);
                                if (algoSettings.GenerateDebugDefectAreaImages)
                                {
                                    var singleArea = new ExclusiveNativeBuffer(0, rect.Width, rect.Height, false);
                                    singleArea.ColumnsInUse = rect.Width;
                                    singleArea.RowsInUse = rect.Height;
                                    singleArea.Lock();
                                    aLiveOriginal.GetRectangle(rect, singleArea.MemoryPtr);
                                    singleArea.Unlock();
                                    singleArea.ToBitmap().Save(Path.Combine(nqDirectory.PathDebugDefectAreas, $"{currentRepeatIndex}.{currentBlobFilterIndex}.{blobNumber}.{rect.Left},{rect.Top},{rect.Width},{rect.Height}.png"));
                                }
                            }
                            else
                            {
                                tooManyDefectAreas = true;
                            }
                        }

                        // The pointer and the total move only by bytes actually written. A blob
                        // whose length is zero or negative is counted as ignored.
                        currentBlobDataPtr = currentBlobDataPtr + len;
                        memoryStreamLen = memoryStreamLen + (uint) len;
                    }
                    else
                    {
                        ignoredBlobs++;
                    }
                }

                blobCountTotal += blobCount;
            }

            // With suppression enabled, a single filter that exceeds its area limit removes the
            // enhancement areas of all filters for this entry.
            if (tooManyDefectAreas && algoSettings.SuppressEnhancementInCaseOfBiggerDefects && algoSettings.StoreDefectAreas)
            {
                defectAreas.Clear();
            }
        }

        /// <summary>
        /// Public wrapper that writes a reference without a defect entry. The byte count is
        /// dropped, and a reference equal to the last one written adds nothing.
        /// </summary>
        public void DefectFileCreateReferenceEntry(ulong aCurrentProcessedLine, ulong aCurrentRepeatNumber, double aRegQualityReference, ExclusiveNativeBuffer aReferenceBuffer,
            ulong aReferenceProcessedLine,
            ulong aReferenceRepeatNumber, uint aTotalNumberOfUsedPixels)
        {
            WriteReferenceEntry(aCurrentProcessedLine, aCurrentRepeatNumber, aRegQualityReference, aReferenceProcessedLine, aReferenceRepeatNumber, aReferenceBuffer,
                aTotalNumberOfUsedPixels);
        }

        /// <summary>
        /// Keeps the entry cursor and the available-entry counts. The owning instance points
        /// sharedObject at itself; a shared instance points it at the writer's object, so the
        /// counts are read live while its cursor stays its own.
        /// </summary>
        internal class DefectEntriesData
        {
            private readonly uint maxNumberOfEntries;
            private readonly bool isShared;
            private readonly DefectEntriesData sharedObject;

            internal DefectEntriesData(DefectEntriesData aSharedObject)
            {
                sharedObject = aSharedObject;
                isShared = true;
            }

            internal DefectEntriesData(uint aMaxNumberOfEntries)
            {
                maxNumberOfEntries = aMaxNumberOfEntries;
                sharedObject = this;
            }

            /// <summary>
            /// For a shared view, this is the number of entries written so far, which stops
            /// MoveNext at the writer's end; for the owner it is the capacity.
            /// </summary>
            internal UInt64 MaxNumberOfEntriesAvailable => isShared ? sharedObject._availableTotalNumberOfEntries : sharedObject.maxNumberOfEntries;

            internal UInt32 _currentEntryIndex = 0;

            UInt64 _availableTotalNumberOfEntries = 0;

            internal UInt64 TotalNumberOfEntriesAvailable
            {
                get { return sharedObject._availableTotalNumberOfEntries; }
            }

            UInt64 _availableNumberOfReferenceEntries = 0;

            internal UInt64 NumberOfReferenceEntriesAvailable
            {
                get { return sharedObject._availableNumberOfReferenceEntries; }
            }

            UInt64 _availableNumberOfDefectEntries = 0;

            internal UInt64 NumberOfDefectEntriesAvailable
            {
                get { return sharedObject._availableNumberOfDefectEntries; }
            }

            internal uint CurrentEntryIndex
            {
                get { return _currentEntryIndex; }
            }

            internal bool CurrentIndexAvailable
            {
                // A reading cursor is valid while it is below the number of entries counted as
                // available.
                get { return (_currentEntryIndex >= 0) && (_currentEntryIndex < TotalNumberOfEntriesAvailable); }
            }

            /// <summary>
            /// Reads all entries in order from the current file position and checks each one
            /// against the index record at the same ordinal. readSize follows each entry's byte
            /// offset, starting at the header size, and the method recounts the entries and the
            /// size maxima. The cursor ends back at the first entry.
            /// </summary>
            internal void ScanEntries(KernelFile file, UInt64 aHeaderSizeRead, nqDefectIndexFile indexFile, UInt64 totalNumberOfEntries,
                out int maxSizeOfStoredBlobsData, out int maxSizeOfStoredReferenceData, out int referenceEntryMaxColumnsInUse, out int referenceEntryMaxRowsInUse)
            {
                _availableTotalNumberOfEntries = 0;
                _availableNumberOfReferenceEntries = 0;
                _availableNumberOfDefectEntries = 0;

                maxSizeOfStoredBlobsData = maxSizeOfStoredReferenceData = referenceEntryMaxColumnsInUse = referenceEntryMaxRowsInUse = 0;

                var CurrentEntry = new DefectFileEntryData(false, false);

                var readSize = aHeaderSizeRead;
                MoveToFirst();
                UInt64 idx = 0;
                var indexFileEnd = false;
                // The index end is detected one step late: Next(false) runs after each entry, and
                // the next loop turn throws. Example: 3 expected entries and 2 index records make
                // the third turn throw with number 2.
                while (idx < totalNumberOfEntries)
                {
                    var r1 = CurrentEntry.ReadEntryHeaders(file);
                    var r2 = CurrentEntry.SkipBlob(file);
                    // The entry's start offset stays in readSize for the consistency check; the
                    // offset of the next entry is applied only at the end of the loop turn.
                    var totalReadSize = readSize + (uint) r1 + (uint) r2;

                    MoveNext();
                    if (indexFileEnd)
                    {
                        throw new Exception(string.Format("Inconsistence detected during scan of defect file: index entry for current defect entry with number {0} is not available.", idx));
                    }

                    // Update is called on the index's current record before that record is
                    // compared with the entry just read.
                    indexFile.CurrentEntry.Update();

                    CheckEntryConsistency(indexFile.CurrentEntry, CurrentEntry, idx, readSize);

                    _availableTotalNumberOfEntries++;
                    if (CurrentEntry.IsReference)
                    {
                        _availableNumberOfReferenceEntries++;
                        if (maxSizeOfStoredReferenceData < CurrentEntry.ReferenceAndDefectSize)
                        {
                            maxSizeOfStoredReferenceData = CurrentEntry.ReferenceAndDefectSize;
                        }

                        if (referenceEntryMaxColumnsInUse < CurrentEntry.AssociatedReferenceColumnsInUse)
                        {
                            referenceEntryMaxColumnsInUse = CurrentEntry.AssociatedReferenceColumnsInUse;
                        }

                        if (referenceEntryMaxRowsInUse < CurrentEntry.AssociatedReferenceRowsInUse)
                        {
                            referenceEntryMaxRowsInUse = CurrentEntry.AssociatedReferenceRowsInUse;
                        }
                    }
                    else
                    {
                        _availableNumberOfDefectEntries++;
                        if (maxSizeOfStoredBlobsData < CurrentEntry.ReferenceAndDefectSize)
                        {
                            maxSizeOfStoredBlobsData = CurrentEntry.ReferenceAndDefectSize;
                        }
                    }

                    idx++;
                    readSize = totalReadSize;

                    indexFileEnd = !indexFile.CurrentEntry.Next(false);
                }

                MoveToFirst();
            }

            /// <summary>
            /// Throws on the first difference in entry number, type, file position, processed line
            /// or repeat. Defective-lane codes are compared only for entries of version 1 or
            /// higher. Finally, the entry's own number must equal the expected ordinal idx.
            /// </summary>
            internal void CheckEntryConsistency(nqDefectIndexFile.DefectIndexEntryData indexFileEntry, DefectFileEntryData CurrentEntry, ulong idx, ulong readSize)
            {
                if (indexFileEntry.CurrentEntryNumber != CurrentEntry.CurrentEntryNumber)
                {
                    throw new Exception($"Inconsistence detected during scan of defect file: index entry has index {indexFileEntry.CurrentEntryNumber} but defect entry has index {CurrentEntry.CurrentEntryNumber} for entry with number {idx}.");
                }

                if (indexFileEntry.Type != CurrentEntry.Type)
                {
                    throw new Exception($"Inconsistence detected during scan of defect file: index entry has type {indexFileEntry.Type} but defect entry has type {CurrentEntry.Type} for entry with number {idx}.");
                }

                if (indexFileEntry.DefectFilmPosition != readSize)
                {
                    throw new Exception($"Inconsistence detected during scan of defect file: index entry references position {indexFileEntry.DefectFilmPosition} but defect entry has position {readSize} for entry with number {idx}.");
                }

                if (indexFileEntry.currentProcessedLine != CurrentEntry.CurrentProcessedLine)
                {
                    throw new Exception($"Inconsistence detected during scan of defect file: index entry references processed line {indexFileEntry.currentProcessedLine} but defect entry references processed line {CurrentEntry.CurrentProcessedLine} for entry with number {idx}.");
                }

                if (indexFileEntry.currentRepeatNumber != CurrentEntry.CurrentRepeatNumber)
                {
                    throw new Exception($"Inconsistence detected during scan of defect file: index entry references processed repeat {indexFileEntry.currentRepeatNumber} but defect entry references processed repeat {CurrentEntry.CurrentRepeatNumber} for entry with number {idx}.");
                }

                if ((CurrentEntry.Version >= 1) && (indexFileEntry.defectiveLanes != CurrentEntry.DefectiveLanes))
                {
                    throw new Exception($"Inconsistence detected during scan of defect file: index entry has defective lanes code {indexFileEntry.defectiveLanes} but defect has defective lanes code {CurrentEntry.DefectiveLanes} for entry with number {idx}.");
                }

                if (CurrentEntry.CurrentEntryNumber != idx)
                {
                    throw new Exception("Inconsistence detected during scan of defect file: entry number does not mach expected number.");
                }
            }

            internal void MoveToFirst()
            {
                _currentEntryIndex = 0;
            }

            /// <summary>
            /// Throws when the cursor has already reached the limit, so the largest reachable index
            /// equals MaxNumberOfEntriesAvailable.
            /// </summary>
            internal void MoveNext()
            {
                if (_currentEntryIndex >= MaxNumberOfEntriesAvailable)
                {
                    throw new Exception("Max number of entries for defect file reached.");
                }

                _currentEntryIndex++;
            }

            /// <summary>
            /// Checked against this object's own capacity, which is set only when it was built with
            /// a maximum.
            /// </summary>
            internal void IncrementAvailableTotalEntries()
            {
                if (_availableTotalNumberOfEntries >= maxNumberOfEntries)
                {
                    throw new Exception("Max number of entries for defect file reached.");
                }

                _availableTotalNumberOfEntries++;
            }

            /// <summary>
            /// Reference and defect entries share one capacity, so the two counts are checked
            /// together.
            /// </summary>
            internal void IncrementAvailableReferenceEntries()
            {
                if ((_availableNumberOfReferenceEntries + _availableNumberOfDefectEntries) >= maxNumberOfEntries)
                {
                    throw new Exception("Max number of reference entries for defect file reached.");
                }

                _availableNumberOfReferenceEntries++;
            }

            internal void IncrementAvailableDefectEntries()
            {
                if ((_availableNumberOfReferenceEntries + _availableNumberOfDefectEntries) >= maxNumberOfEntries)
                {
                    throw new Exception("Max number of reference defect for defect file reached.");
                }

                _availableNumberOfDefectEntries++;
            }
        }
    }
}
