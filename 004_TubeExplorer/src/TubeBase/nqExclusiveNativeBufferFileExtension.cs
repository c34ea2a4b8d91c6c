using System;
using System.Runtime.InteropServices;
using Native;
using TubeRecorder.DefectFile;

namespace TubeBase
{
    /// <summary>
    /// Renders a defect file entry read by nqDefectFile into 4-byte BGRA buffers: the reference,
    /// the reference with the defect pixels marked, the defect image and the defect mask, all in
    /// reference coordinates and sized like the reference (ColumnsInUse, RowsInUse). Drawing the
    /// blobs walks them with GotoAndReadBlobHeader, so CurrentBlob is the last blob afterwards.
    /// </summary>
    public static class nqExclusiveNativeBufferFileExtension
    {
        private const int MaskColor = unchecked((int) 0xFFFF0000);
        private const int MaskPixel = unchecked((int) 0xFFFFFFFF);

        /// <summary>
        /// The loaded reference; black when no reference is loaded.
        /// </summary>
        public static void AsReferenceImageToBuffer(this DefectFileEntryData entry, ExclusiveNativeBuffer buffer)
        {
            CopyReference(entry, buffer);
        }

        /// <summary>
        /// The loaded reference with the defect pixels of every stored blob in opaque red.
        /// </summary>
        public static void AsReferenceWithMaskImageToBuffer(this DefectFileEntryData entry, ExclusiveNativeBuffer buffer)
        {
            CopyReference(entry, buffer);
            ForEachBlob(entry, blob => FillDefectPixels(blob, buffer, MaskColor));
        }

        /// <summary>
        /// The loaded reference with the live image where the defects are: first the stored
        /// defect areas (moved back by the registration offset RegX), then the live pixels of
        /// every stored blob.
        /// </summary>
        public static void AsDefectImageToBuffer(this DefectFileEntryData entry, ExclusiveNativeBuffer buffer)
        {
            CopyReference(entry, buffer);
            if (entry.IsReference)
            {
                return;
            }

            entry.DefectAreas.DrawTo(buffer, -entry.RegX, 0);
            ForEachBlob(entry, blob => buffer.ReconstructBgrDefectStream(blob.VisualDataStream, blob.Left, blob.Top, blob.Width, blob.Height, blob.NumberOfRleBlocks,
                entry.RegX, entry.RegY));
        }

        /// <summary>
        /// Transparent black with the defect pixels of every stored blob in opaque white.
        /// </summary>
        public static void AsDefectMaskToBgraBuffer(this DefectFileEntryData entry, ExclusiveNativeBuffer buffer)
        {
            SetUsedSize(entry, buffer);
            FillRows(buffer, buffer.ColumnsInUse, buffer.RowsInUse, 0);
            ForEachBlob(entry, blob => FillDefectPixels(blob, buffer, MaskPixel));
        }

        private static void SetUsedSize(DefectFileEntryData entry, ExclusiveNativeBuffer buffer)
        {
            buffer.ColumnsInUse = (int) entry.ReferenceColumnsInUse;
            buffer.RowsInUse = (int) entry.ReferenceRowsInUse;
        }

        /// <summary>
        /// Copies the loaded reference (1, 3 or 4 bytes per pixel) into the buffer as BGRA.
        /// </summary>
        private static unsafe void CopyReference(DefectFileEntryData entry, ExclusiveNativeBuffer buffer)
        {
            SetUsedSize(entry, buffer);
            var loaded = entry.ReferenceData != null && entry.LoadedReferenceNumber != uint.MaxValue;
            if (!loaded)
            {
                FillRows(buffer, buffer.ColumnsInUse, buffer.RowsInUse, unchecked((int) 0xFF000000));
                return;
            }

            var bytesPerPixel = entry.LoadedReferenceBytesPerPixel;
            if (bytesPerPixel != 1 && bytesPerPixel != 3 && bytesPerPixel != 4)
            {
                throw new NotSupportedException($"A reference with {bytesPerPixel} bytes per pixel can't be shown.");
            }

            var columns = Math.Min(entry.LoadedReferenceColumns, buffer.Width);
            var sourceStride = entry.LoadedReferenceColumns * bytesPerPixel;
            fixed (byte* reference = entry.ReferenceData)
            {
                for (var row = 0; row < entry.LoadedReferenceRows; row++)
                {
                    var target = NativeBufferAccess.PixelAddress(buffer, 0, row);
                    if (target == IntPtr.Zero)
                    {
                        break;
                    }

                    var source = reference + (long) row * sourceStride;
                    if (bytesPerPixel == 4)
                    {
                        Buffer.MemoryCopy(source, target.ToPointer(), (long) columns * 4, (long) columns * 4);
                        continue;
                    }

                    var pixel = (byte*) target.ToPointer();
                    for (var column = 0; column < columns; column++, pixel += 4, source += bytesPerPixel)
                    {
                        pixel[0] = source[0];
                        pixel[1] = bytesPerPixel == 1 ? source[0] : source[1];
                        pixel[2] = bytesPerPixel == 1 ? source[0] : source[2];
                        pixel[3] = 0xFF;
                    }
                }
            }

            buffer.ColumnsInUse = Math.Min(buffer.ColumnsInUse, entry.LoadedReferenceColumns);
            buffer.RowsInUse = Math.Min(buffer.RowsInUse, entry.LoadedReferenceRows);
        }

        private static unsafe void FillRows(ExclusiveNativeBuffer buffer, int columns, int rows, int value)
        {
            for (var row = 0; row < rows; row++)
            {
                var target = NativeBufferAccess.PixelAddress(buffer, 0, row);
                if (target == IntPtr.Zero)
                {
                    break;
                }

                var pixel = (int*) target.ToPointer();
                for (var column = 0; column < columns; column++)
                {
                    pixel[column] = value;
                }
            }
        }

        private static void ForEachBlob(DefectFileEntryData entry, Action<nqDefectFile.EntryData.Blob> draw)
        {
            if (entry.IsReference || entry.BlobsData == null)
            {
                return;
            }

            for (uint i = 0; i < entry.NumberOfStoredBlobs; i++)
            {
                entry.GotoAndReadBlobHeader(i);
                draw(entry.CurrentBlob);
            }
        }

        /// <summary>
        /// Sets the defect pixels of a blob, decoded from its run-length blocks (low 16 bits:
        /// pixels skipped, high 16 bits: run length, row by row through the blob box).
        /// </summary>
        private static unsafe void FillDefectPixels(nqDefectFile.EntryData.Blob blob, ExclusiveNativeBuffer buffer, int value)
        {
            if (!blob.DefectFlags.HasFlag(nqDefectBlobFlags.dbfHasDefectPixels) || blob.NumberOfRleBlocks <= 0)
            {
                return;
            }

            var runs = (uint*) blob.VisualDataStream.ToPointer();
            var width = blob.Width;
            var boxSize = (long) width * blob.Height;
            long position = 0;
            for (var block = 0; block < blob.NumberOfRleBlocks; block++)
            {
                position += runs[block] & 0xFFFF;
                var length = runs[block] >> 16;
                for (var i = 0; i < length && position < boxSize; i++, position++)
                {
                    var target = NativeBufferAccess.PixelAddress(buffer, blob.Left + (int) (position % width), blob.Top + (int) (position / width));
                    if (target != IntPtr.Zero)
                    {
                        *(int*) target.ToPointer() = value;
                    }
                }
            }
        }
    }
}
