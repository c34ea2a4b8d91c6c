using System;
using System.Diagnostics;
using System.Collections.Generic;
using System.Drawing;
using Native;
using NLog;

namespace TubeSpeedAlgorithms
{
    /// <summary>
    /// Finds the blobs (8-connected groups of defect pixels) of a feature map, keeps those that
    /// pass its size filters and writes single blobs as defect records. Blob numbers run from 1
    /// to GetBlobCount() in the order the blobs are met scanning the map row by row.
    /// </summary>
    public class nqBlobFilter : IDisposable
    {
        private static Logger log = LogManager.GetCurrentClassLogger();

        /// <summary>
        /// Record flag bits (TubeRecorder's nqDefectBlobFlags uses the same values): the bounds
        /// are valid, run-length blocks of the defect pixels follow the header, and one B, G, R
        /// triple of the live image per defect pixel follows the blocks.
        /// </summary>
        public const ushort BlobHasPosition = 0x0001;
        public const ushort BlobHasDefectPixels = 0x0002;
        public const ushort BlobHasLivePixels = 0x0004;

        /// <summary>
        /// Bytes of a record header: flags, defect pixel count, block count, live pixel count and
        /// the four bounds, packed.
        /// </summary>
        public const int BlobHeaderSize = sizeof(ushort) + 3 * sizeof(int) + 4 * sizeof(ushort);

        private const int MaxRunLength = 0xFFFF;

        /// <summary>
        /// One horizontal run of defect pixels, columns X0..X1 inclusive.
        /// </summary>
        private struct Run
        {
            public int Row;
            public int X0;
            public int X1;
        }

        private sealed class Blob
        {
            public int Left = int.MaxValue;
            public int Top = int.MaxValue;
            public int Right = int.MinValue;
            public int Bottom = int.MinValue;
            public int PixelCount;
            public readonly List<Run> Runs = new List<Run>();

            public int Width => Right - Left + 1;
            public int Height => Bottom - Top + 1;
        }

        private readonly int maxWidth;
        private readonly int maxHeight;
        private readonly int minBlobPixels;
        private List<Blob> blobs = new List<Blob>();
        private int[] rowBuffer = new int[0];
        private bool disposed;

        /// <summary>
        /// A filter for feature maps of at most aMaxWidth by aMaxHeight pixels (larger maps are
        /// looked at only that far); blobs of fewer than aMinBlobPixels pixels are dropped.
        /// </summary>
        public nqBlobFilter(int aMaxWidth, int aMaxHeight, int aMinBlobPixels)
        {
            maxWidth = Math.Max(0, aMaxWidth);
            maxHeight = Math.Max(0, aMaxHeight);
            minBlobPixels = Math.Max(1, aMinBlobPixels);
        }

        /// <summary>
        /// Flags of this filter that every record it writes carries besides those passed in.
        /// </summary>
        public ushort DefectFlags { get; set; }

        /// <summary>
        /// A blob is kept when it is at least this wide or this high (both with
        /// CoupledSizeFiltering).
        /// </summary>
        public int MinBlobWidth { get; set; }

        public int MinBlobHeight { get; set; }

        public bool CoupledSizeFiltering { get; set; }

        /// <summary>
        /// With the area sub-filter a kept blob must also fill MinAreaDensityInPercent of a
        /// MinAreaWidth by MinAreaHeight area with its pixels, e.g. 12 x 12 at 50 % needs 72.
        /// </summary>
        public bool AreaSubFilterEnabled { get; set; }

        public int MinAreaWidth { get; set; }

        public int MinAreaHeight { get; set; }

        /// <summary>
        /// Blobs no wider than MinBlobExclusionWidth and no higher than MinBlobExclusionHeight
        /// are noise and dropped before any other check.
        /// </summary>
        public int MinBlobExclusionWidth { get; set; }

        public int MinBlobExclusionHeight { get; set; }

        /// <summary>
        /// A splash (a blob at least MinBlobSplashWidth wide and MinBlobSplashHeight high that
        /// fills MinAreaDensityInPercent of its box) is kept even when it is below the minimum
        /// blob size.
        /// </summary>
        public int MinBlobSplashWidth { get; set; }

        public int MinBlobSplashHeight { get; set; }

        /// <summary>
        /// Stopwatch ticks of the steps of the last Process.
        /// </summary>
        public nqBlobFilterTiming Timing { get; } = new nqBlobFilterTiming();

        public int MinAreaDensityInPercent { get; set; }

        public bool HasDefects => blobs.Count > 0;

        public int GetBlobCount()
        {
            return blobs.Count;
        }

        /// <summary>
        /// Inclusive bounds of blob aBlobNumber (from 1).
        /// </summary>
        public void GetBlobsBounds(int aBlobNumber, out int aLeft, out int aTop, out int aRight, out int aBottom)
        {
            var blob = GetBlob(aBlobNumber);
            aLeft = blob.Left;
            aTop = blob.Top;
            aRight = blob.Right;
            aBottom = blob.Bottom;
        }

        public int GetBlobsPixelCount(int aBlobNumber)
        {
            return GetBlob(aBlobNumber).PixelCount;
        }

        /// <summary>
        /// Finds the blobs of the used part of aFeatureMap, replacing earlier results: a pixel is
        /// a defect pixel when its blue, green or red byte is not zero. Returns the blobs kept.
        /// </summary>
        public int Process(ExclusiveNativeBuffer aFeatureMap)
        {
            return Process(aFeatureMap, 0x00FFFFFF);
        }

        /// <summary>
        /// As Process, a pixel being a defect pixel when one of the bits of aPixelMask is set in it
        /// (e.g. 0x000000FF: the blue byte only).
        /// </summary>
        public unsafe int Process(ExclusiveNativeBuffer aFeatureMap, uint aPixelMask)
        {
            if (aFeatureMap == null)
            {
                throw new ArgumentNullException(nameof(aFeatureMap));
            }

            CheckNotDisposed();
            long start = Stopwatch.GetTimestamp();
            var width = Math.Min(aFeatureMap.ColumnsInUse, maxWidth);
            var height = Math.Min(aFeatureMap.RowsInUse, maxHeight);

            var runs = new List<Run>();
            var parent = new List<int>();
            if (rowBuffer.Length < width)
            {
                rowBuffer = new int[width];
            }

            var previousRowStart = 0;
            var previousRowEnd = 0;
            fixed (int* row = rowBuffer)
            {
                for (var y = 0; y < height; y++)
                {
                    aFeatureMap.GetRectangle(new Rectangle(0, y, width, 1), (IntPtr) row);
                    var rowStart = runs.Count;
                    var x = 0;
                    while (x < width)
                    {
                        if ((row[x] & aPixelMask) == 0)
                        {
                            x++;
                            continue;
                        }

                        var x0 = x;
                        while (x < width && (row[x] & aPixelMask) != 0)
                        {
                            x++;
                        }

                        var label = runs.Count;
                        runs.Add(new Run { Row = y, X0 = x0, X1 = x - 1 });
                        parent.Add(label);

                        // 8-connected: runs of the row above that reach one column past either
                        // end belong to the same blob.
                        for (var p = previousRowStart; p < previousRowEnd; p++)
                        {
                            if (runs[p].X1 >= x0 - 1 && runs[p].X0 <= x)
                            {
                                Union(parent, p, label);
                            }
                        }
                    }

                    previousRowStart = rowStart;
                    previousRowEnd = runs.Count;
                }
            }

            long mapped = Stopwatch.GetTimestamp();
            var blobOfRoot = new Dictionary<int, Blob>();
            var found = new List<Blob>();
            long reset = Stopwatch.GetTimestamp();
            for (var i = 0; i < runs.Count; i++)
            {
                var root = Find(parent, i);
                if (!blobOfRoot.TryGetValue(root, out var blob))
                {
                    blob = new Blob();
                    blobOfRoot.Add(root, blob);
                    found.Add(blob);
                }

                var run = runs[i];
                blob.Runs.Add(run);
                blob.PixelCount += run.X1 - run.X0 + 1;
                blob.Left = Math.Min(blob.Left, run.X0);
                blob.Right = Math.Max(blob.Right, run.X1);
                blob.Top = Math.Min(blob.Top, run.Row);
                blob.Bottom = Math.Max(blob.Bottom, run.Row);
            }

            long collected = Stopwatch.GetTimestamp();
            // Runs were found row by row, so each blob's runs are already in raster order.
            blobs = found.FindAll(Passes);
            long end = Stopwatch.GetTimestamp();
            Timing.Ticks_ProcessImage_BuildObjectsMap = mapped - start;
            Timing.Ticks_ProcessImage_ResetObjectsInfo = reset - mapped;
            Timing.Ticks_ProcessImage_CollectObjectsInfo = collected - reset;
            Timing.Ticks_ProcessImage_ProcessBlobs = end - collected;
            Timing.Ticks_ProcessImage_Sort = 0;
            Timing.Ticks_ProcessImage_Total = end - start;
            Timing.Ticks_ProcessFilter_PostProcess = end - collected;
            Timing.Ticks_ProcessFilter_Total = end - start;

            log.Trace("{0} of {1} blobs kept in {2} x {3} pixels", blobs.Count, found.Count, width, height);
            return blobs.Count;
        }

        /// <summary>
        /// Writes blob aBlobNumber as a defect record to aDestination, taking live pixels at the
        /// same image position of aLiveImage. Returns the bytes written, 0 for a blob without
        /// pixels; throws when the record would exceed aMaxSize bytes.
        /// </summary>
        public int WriteSingleDefectToMemoryStreamFromExclBuffer(IntPtr aDestination, ExclusiveNativeBuffer aLiveImage, ushort aFlags, int aBlobNumber, int aMaxSize,
            ExclusiveNativeBuffer aFeatureMap)
        {
            return WriteSingleDefect(aDestination, aLiveImage, 0, 0, aFlags, aBlobNumber, aMaxSize, aFeatureMap);
        }

        /// <summary>
        /// As WriteSingleDefectToMemoryStreamFromExclBuffer for a live image in the camera ring
        /// buffer, registered against the feature map: the live pixel of blob pixel x, y lies at
        /// x + aRegX, y + aRegY of aLiveImage, rows wrapping round the ring.
        /// </summary>
        public int WriteSingleDefectToMemoryStreamFromRingBuffer(IntPtr aDestination, ExclusiveNativeBuffer aLiveImage, int aRegX, int aRegY, ushort aFlags, int aBlobNumber,
            int aMaxSize, ExclusiveNativeBuffer aFeatureMap)
        {
            return WriteSingleDefect(aDestination, aLiveImage, aRegX, aRegY, aFlags, aBlobNumber, aMaxSize, aFeatureMap);
        }

        public void Dispose()
        {
            blobs = new List<Blob>();
            rowBuffer = new int[0];
            disposed = true;
        }

        /// <summary>
        /// Record layout: the BlobHeaderSize header, then (with BlobHasDefectPixels) run-length
        /// blocks of an int each, low 16 bits the pixels skipped since the previous run and high
        /// 16 bits the run length, walking the blob box row by row, then (with BlobHasLivePixels)
        /// the B, G, R bytes of the live image for every defect pixel in the same order.
        /// </summary>
        private unsafe int WriteSingleDefect(IntPtr aDestination, ExclusiveNativeBuffer aLiveImage, int aRegX, int aRegY, ushort aFlags, int aBlobNumber, int aMaxSize,
            ExclusiveNativeBuffer aFeatureMap)
        {
            CheckNotDisposed();
            var blob = GetBlob(aBlobNumber);
            if (blob.PixelCount == 0)
            {
                return 0;
            }

            if (aFeatureMap != null && (blob.Right >= aFeatureMap.Width || blob.Bottom >= aFeatureMap.Height))
            {
                throw new ArgumentException($"Blob {aBlobNumber} lies outside the {aFeatureMap.Width} x {aFeatureMap.Height} feature map.", nameof(aFeatureMap));
            }

            if (blob.Right > ushort.MaxValue || blob.Bottom > ushort.MaxValue)
            {
                throw new InvalidOperationException($"Blob {aBlobNumber} bounds {blob.Right}, {blob.Bottom} do not fit the 16 bit record bounds.");
            }

            var flags = (ushort) (aFlags | DefectFlags);
            var withBlocks = (flags & BlobHasDefectPixels) != 0;
            var withLive = (flags & BlobHasLivePixels) != 0;
            if (withLive && aLiveImage == null)
            {
                throw new ArgumentNullException(nameof(aLiveImage));
            }

            var blocks = withBlocks ? EncodeRuns(blob) : new List<uint>();
            var livePixels = withLive ? blob.PixelCount : 0;
            var size = (long) BlobHeaderSize + (long) blocks.Count * sizeof(uint) + (long) livePixels * 3;
            if (size > aMaxSize)
            {
                throw new InvalidOperationException($"Blob {aBlobNumber} with {blob.PixelCount} pixels needs {size} bytes, more than the {aMaxSize} allowed.");
            }

            var p = (byte*) aDestination.ToPointer();
            *(ushort*) p = flags;
            *(int*) (p + 2) = blob.PixelCount;
            *(int*) (p + 6) = blocks.Count;
            *(int*) (p + 10) = livePixels;
            *(ushort*) (p + 14) = (ushort) blob.Left;
            *(ushort*) (p + 16) = (ushort) blob.Top;
            *(ushort*) (p + 18) = (ushort) blob.Right;
            *(ushort*) (p + 20) = (ushort) blob.Bottom;

            var blockPointer = (uint*) (p + BlobHeaderSize);
            for (var i = 0; i < blocks.Count; i++)
            {
                blockPointer[i] = blocks[i];
            }

            if (withLive)
            {
                var live = (byte*) (blockPointer + blocks.Count);
                foreach (var run in blob.Runs)
                {
                    var length = run.X1 - run.X0 + 1;
                    if (rowBuffer.Length < length)
                    {
                        rowBuffer = new int[length];
                    }

                    fixed (int* pixels = rowBuffer)
                    {
                        aLiveImage.GetRectangle(new Rectangle(run.X0 + aRegX, run.Row + aRegY, length, 1), (IntPtr) pixels);
                        var source = (byte*) pixels;
                        for (var i = 0; i < length; i++, source += 4, live += 3)
                        {
                            live[0] = source[0];
                            live[1] = source[1];
                            live[2] = source[2];
                        }
                    }
                }
            }

            return (int) size;
        }

        /// <summary>
        /// Run-length blocks of a blob's runs in its box; skips and runs longer than 16 bits are
        /// split, and runs that continue on the next box row are joined.
        /// </summary>
        private static List<uint> EncodeRuns(Blob blob)
        {
            var blocks = new List<uint>();
            var boxWidth = (long) blob.Width;
            long end = 0;
            foreach (var run in blob.Runs)
            {
                var start = (run.Row - blob.Top) * boxWidth + (run.X0 - blob.Left);
                var skip = start - end;
                long length = run.X1 - run.X0 + 1;
                end = start + length;

                if (skip == 0 && blocks.Count > 0 && (blocks[blocks.Count - 1] >> 16) + length <= MaxRunLength)
                {
                    var last = blocks[blocks.Count - 1];
                    blocks[blocks.Count - 1] = (last & 0xFFFF) | (uint) (((last >> 16) + length) << 16);
                    continue;
                }

                while (skip > MaxRunLength)
                {
                    blocks.Add(MaxRunLength);
                    skip -= MaxRunLength;
                }

                while (length > MaxRunLength)
                {
                    blocks.Add((uint) skip | ((uint) MaxRunLength << 16));
                    skip = 0;
                    length -= MaxRunLength;
                }

                blocks.Add((uint) skip | ((uint) length << 16));
            }

            return blocks;
        }

        private bool Passes(Blob blob)
        {
            if (blob.Width <= MinBlobExclusionWidth && blob.Height <= MinBlobExclusionHeight)
            {
                return false;
            }

            if (MinBlobSplashWidth > 0 && MinBlobSplashHeight > 0 && blob.Width >= MinBlobSplashWidth && blob.Height >= MinBlobSplashHeight
                && blob.PixelCount * 100L >= (long) blob.Width * blob.Height * MinAreaDensityInPercent)
            {
                return true;
            }

            if (blob.PixelCount < minBlobPixels)
            {
                return false;
            }

            var wideEnough = blob.Width >= MinBlobWidth;
            var highEnough = blob.Height >= MinBlobHeight;
            if (CoupledSizeFiltering ? !(wideEnough && highEnough) : !(wideEnough || highEnough))
            {
                return false;
            }

            if (AreaSubFilterEnabled)
            {
                var neededPixels = (long) MinAreaWidth * MinAreaHeight * MinAreaDensityInPercent / 100;
                if (blob.PixelCount < neededPixels)
                {
                    return false;
                }
            }

            return true;
        }

        private Blob GetBlob(int aBlobNumber)
        {
            if (aBlobNumber < 1 || aBlobNumber > blobs.Count)
            {
                throw new ArgumentOutOfRangeException(nameof(aBlobNumber), $"Blob number {aBlobNumber} is not between 1 and {blobs.Count}.");
            }

            return blobs[aBlobNumber - 1];
        }

        private void CheckNotDisposed()
        {
            if (disposed)
            {
                throw new ObjectDisposedException(nameof(nqBlobFilter));
            }
        }

        private static int Find(List<int> parent, int i)
        {
            while (parent[i] != i)
            {
                parent[i] = parent[parent[i]];
                i = parent[i];
            }

            return i;
        }

        private static void Union(List<int> parent, int a, int b)
        {
            var rootA = Find(parent, a);
            var rootB = Find(parent, b);
            if (rootA != rootB)
            {
                // The older run's root stays, so a blob is numbered by its first run.
                if (rootA < rootB)
                {
                    parent[rootB] = rootA;
                }
                else
                {
                    parent[rootA] = rootB;
                }
            }
        }
    }

    /// <summary>
    /// Stopwatch ticks of the steps of nqBlobFilter.Process: the whole filter and its post
    /// processing (the blob checks); the image part: finding the pixel runs, setting up the blob
    /// lists, gathering the runs into blobs, checking the blobs and sorting them (not done).
    /// </summary>
    public class nqBlobFilterTiming
    {
        public long Ticks_ProcessFilter_Total;
        public long Ticks_ProcessFilter_PostProcess;
        public long Ticks_ProcessImage_Total;
        public long Ticks_ProcessImage_BuildObjectsMap;
        public long Ticks_ProcessImage_ResetObjectsInfo;
        public long Ticks_ProcessImage_CollectObjectsInfo;
        public long Ticks_ProcessImage_ProcessBlobs;
        public long Ticks_ProcessImage_Sort;
    }
}
