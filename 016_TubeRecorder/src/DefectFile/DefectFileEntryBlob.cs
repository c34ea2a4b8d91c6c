/*
 * Reads and writes a fixed 22-byte blob header in unmanaged memory and exposes its fields as
 * properties. The layout is a ushort flag word, then three ints (defect pixels, RLE blocks, live
 * pixels), then four ushort bounding-box coordinates. ReadBlobHeader fills the fields from a
 * pointer and records where the visual data starts. WriteBlobHeader lays out the same fields in
 * the same order and returns the pointer just past them. Width, Height and VisualDataLength are
 * derived from the stored values.
 */
using System;

namespace TubeRecorder.DefectFile
{
    public class DefectFileEntryBlob
    {
        private DefectFileEntryData entryData;

        /// <summary>
        /// Sums to 2 + 3×4 + 4×2 = 22 bytes, which matches the offset ReadBlobHeader computes for
        /// visualDataOffset; any field added to the read/write methods must be added here too.
        /// </summary>
        public readonly int HeaderSize = 
            sizeof(ushort) +
            sizeof(int) +
            sizeof(int) +
            sizeof(int) +
            sizeof(short) + // aBlobLeft
            sizeof(short) + // aBlobTop
            sizeof(short) + // aBlobRight
            sizeof(short);   // aBlobBottom

        public nqDefectBlobFlags DefectFlags
        {
            get => defectFlags;
            internal set => defectFlags = value;
        }

        public ushort Left
        {
            get => blobLeft;
            internal set => blobLeft = value;
        }

        public ushort Top
        {
            get => blobTop;
            internal set => blobTop = value;
        }

        public ushort Right
        {
            get => blobRight;
            internal set => blobRight = value;
        }

        public ushort Bottom
        {
            get => blobBottom;
            internal set => blobBottom = value;
        }
        
        /// <summary>
        /// Bounds are inclusive, so Left 10 and Right 19 give a width of 10.
        /// </summary>
        public int Width => blobRight - blobLeft + 1;

        public int Height => blobBottom - blobTop + 1;

        public int NumberOfDefectPixels
        {
            get => numberOfDefectPixels;
            internal set => numberOfDefectPixels = value;
        }

        public int NumberOfLivePixels
        {
            get => numberOfLivePixels;
            internal set => numberOfLivePixels = value;
        }

        public int NumberOfRleBlocks
        {
            get => numberOfRleBlocks;
            internal set => numberOfRleBlocks = value;
        }

        public int VisualDataOffset
        {
            get => visualDataOffset;
            internal set => visualDataOffset = value;
        }

        /// <summary>
        /// Counts sizeof(int) per RLE block plus 3 per live pixel; 5 blocks and 100 live pixels
        /// give 20 + 300 = 320.
        /// </summary>
        public int VisualDataLength => numberOfRleBlocks * sizeof(int) + numberOfLivePixels * 3;

        private nqDefectBlobFlags defectFlags;
        private ushort blobLeft;
        private ushort blobTop;
        private ushort blobRight;
        private ushort blobBottom;
        private int numberOfDefectPixels;
        private int numberOfLivePixels;
        private int numberOfRleBlocks;
        private int visualDataOffset;

        public DefectFileEntryBlob(DefectFileEntryData aDefectFileEntryData)
        {
            entryData = aDefectFileEntryData;
        }

        public unsafe void ReadBlobHeader(IntPtr aWorkingArea)
        {
            ushort* p = (ushort*)aWorkingArea.ToPointer();

            // The read order here must match the write order in WriteBlobHeader field for field,
            // or every later value shifts.
            defectFlags = (nqDefectBlobFlags)(*p++);

            int* workIntPointer = (int*)p;

            numberOfDefectPixels = *workIntPointer++;
            numberOfRleBlocks = *workIntPointer++;
            numberOfLivePixels = *workIntPointer++;

            ushort* workUShortPointer = (ushort*)workIntPointer;

            blobLeft = *workUShortPointer++;
            blobTop = *workUShortPointer++;
            blobRight = *workUShortPointer++;
            blobBottom = *workUShortPointer++;

            // The pointer difference is the header length (22), so the visual data is taken to
            // begin directly after the header.
            visualDataOffset = (int)((ulong)workUShortPointer - (ulong)aWorkingArea.ToPointer());
        }

        public unsafe IntPtr WriteBlobHeader(IntPtr aWorkingArea)
        {
            ushort* p = (ushort*)aWorkingArea.ToPointer();

            *p++ = (ushort)defectFlags;

            int* workIntPointer = (int*)p;

            *workIntPointer++ = numberOfDefectPixels;
            *workIntPointer++ = numberOfRleBlocks;
            *workIntPointer++ = numberOfLivePixels;

            ushort* workUShortPointer = (ushort*)workIntPointer;

            *workUShortPointer++ = blobLeft;
            *workUShortPointer++ = blobTop;
            *workUShortPointer++ = blobRight;
            *workUShortPointer++ = blobBottom;

            // Returns the position after the header so the caller can continue writing there;
            // visualDataOffset itself is not written.
            return IntPtr.Add(aWorkingArea, HeaderSize);
        }
    }
}
