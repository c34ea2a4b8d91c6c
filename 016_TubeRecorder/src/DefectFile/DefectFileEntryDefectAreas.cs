using System;
using System.Collections.Generic;
using System.Drawing;
using System.IO;
using System.Runtime.InteropServices;
using Native;
using TubeInterop;

namespace TubeRecorder.DefectFile
{
    /// <summary>
    /// Enhanced defect areas of a defect entry: rectangles of the live image (live image
    /// coordinates) with their pixels, copied when the entry is made. Stored after the blob data
    /// as an int count, then x, y, width, height (ints) of each area, then the 4-byte pixels of
    /// each area row by row; no areas take no bytes at all.
    /// </summary>
    public class DefectFileEntryDefectAreas
    {
        private const int PixelSize = 4;
        private const int AreaHeaderSize = 4 * sizeof(int);

        private readonly List<Rectangle> areas = new List<Rectangle>();
        private readonly List<byte[]> pixels = new List<byte[]>();

        /// <summary>
        /// Copies the pixels of the given areas out of the live image; empty rectangles are left
        /// out.
        /// </summary>
        public DefectFileEntryDefectAreas(List<Rectangle> aAreas, ExclusiveNativeBuffer aLiveImage)
        {
            if (aAreas == null)
            {
                return;
            }

            foreach (var area in aAreas)
            {
                if (area.Width <= 0 || area.Height <= 0)
                {
                    continue;
                }

                if (aLiveImage == null)
                {
                    throw new ArgumentNullException(nameof(aLiveImage), "Defect areas need the live image they are taken from.");
                }

                var areaPixels = new byte[(long) area.Width * area.Height * PixelSize];
                var handle = GCHandle.Alloc(areaPixels, GCHandleType.Pinned);
                try
                {
                    aLiveImage.GetRectangle(area, handle.AddrOfPinnedObject());
                }
                finally
                {
                    handle.Free();
                }

                areas.Add(area);
                pixels.Add(areaPixels);
            }
        }

        /// <summary>
        /// No areas; filled by Read.
        /// </summary>
        internal DefectFileEntryDefectAreas()
        {
        }

        /// <summary>
        /// Bytes the areas take in the file.
        /// </summary>
        public int StorageSize
        {
            get
            {
                if (areas.Count == 0)
                {
                    return 0;
                }

                long size = sizeof(int);
                foreach (var areaPixels in pixels)
                {
                    size += AreaHeaderSize + areaPixels.Length;
                }

                return checked((int) size);
            }
        }

        /// <summary>
        /// Draws every area into aDestination with its top left at the area position plus
        /// aOffsetX, aOffsetY; parts outside the image are left out.
        /// </summary>
        public void DrawTo(ExclusiveNativeBuffer aDestination, int aOffsetX, int aOffsetY)
        {
            if (aDestination == null)
            {
                return;
            }

            for (var i = 0; i < areas.Count; i++)
            {
                var area = areas[i];
                area.Offset(aOffsetX, aOffsetY);
                var left = Math.Max(0, area.Left);
                var right = Math.Min(aDestination.Width, area.Right);
                if (left >= right)
                {
                    continue;
                }

                for (var row = 0; row < area.Height; row++)
                {
                    var target = NativeBufferAccess.PixelAddress(aDestination, left, area.Top + row);
                    if (target == IntPtr.Zero)
                    {
                        continue;
                    }

                    Marshal.Copy(pixels[i], (row * area.Width + (left - area.Left)) * PixelSize, target, (right - left) * PixelSize);
                }
            }
        }

        /// <summary>
        /// Writes the areas at the file pointer; returns StorageSize.
        /// </summary>
        internal uint Write(KernelFile file)
        {
            if (areas.Count == 0)
            {
                return 0;
            }

            var header = new byte[sizeof(int) + areas.Count * AreaHeaderSize];
            using (var writer = new BinaryWriter(new MemoryStream(header)))
            {
                writer.Write(areas.Count);
                foreach (var area in areas)
                {
                    writer.Write(area.X);
                    writer.Write(area.Y);
                    writer.Write(area.Width);
                    writer.Write(area.Height);
                }
            }

            DefectFileIO.WriteExactly(file, header, header.Length, "defect areas");
            foreach (var areaPixels in pixels)
            {
                DefectFileIO.WriteExactly(file, areaPixels, areaPixels.Length, "defect area pixels");
            }

            return (uint) StorageSize;
        }

        /// <summary>
        /// Reads aSize bytes of areas at the file pointer, replacing the areas held; throws
        /// InvalidDataException when they do not add up to aSize.
        /// </summary>
        internal void Read(KernelFile file, uint aSize)
        {
            areas.Clear();
            pixels.Clear();
            if (aSize == 0)
            {
                return;
            }

            var countBytes = new byte[sizeof(int)];
            DefectFileIO.ReadExactly(file, countBytes, countBytes.Length, "defect areas");
            var count = BitConverter.ToInt32(countBytes, 0);
            if (count <= 0 || sizeof(int) + (long) count * AreaHeaderSize > aSize)
            {
                throw new InvalidDataException($"The defect areas of '{file.FileName}' hold {count} areas in {aSize} bytes.");
            }

            var header = new byte[count * AreaHeaderSize];
            DefectFileIO.ReadExactly(file, header, header.Length, "defect areas");
            long total = sizeof(int) + header.Length;
            using (var reader = new BinaryReader(new MemoryStream(header)))
            {
                for (var i = 0; i < count; i++)
                {
                    var area = new Rectangle(reader.ReadInt32(), reader.ReadInt32(), reader.ReadInt32(), reader.ReadInt32());
                    if (area.Width <= 0 || area.Height <= 0)
                    {
                        throw new InvalidDataException($"Defect area {i} of '{file.FileName}' has the size {area.Width} x {area.Height}.");
                    }

                    total += (long) area.Width * area.Height * PixelSize;
                    areas.Add(area);
                }
            }

            if (total != aSize)
            {
                throw new InvalidDataException($"The defect areas of '{file.FileName}' take {total} bytes, not {aSize}.");
            }

            foreach (var area in areas)
            {
                var areaPixels = new byte[(long) area.Width * area.Height * PixelSize];
                DefectFileIO.ReadExactly(file, areaPixels, areaPixels.Length, "defect area pixels");
                pixels.Add(areaPixels);
            }
        }
    }
}
