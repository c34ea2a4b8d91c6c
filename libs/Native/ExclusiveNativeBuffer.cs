using System;
using System.Drawing;
using System.Drawing.Imaging;
using System.Runtime.InteropServices;
using System.Threading;

namespace Native
{
    /// <summary>
    /// Image in unmanaged memory, 4 bytes per pixel (B, G, R, A), rows of Stride bytes. Lock and
    /// Unlock give one thread at a time exclusive use of the pixels. A circular buffer is a ring
    /// of Height rows (the camera ring buffer); TopLine is the buffer row that holds image row 0,
    /// and rows past the last buffer row continue at row 0. The buffer frees its memory on
    /// Dispose; a snapshot only views the memory of the buffer it was taken from.
    /// </summary>
    public partial class ExclusiveNativeBuffer : IDisposable
    {
        private const int PixelSize = 4;

        private readonly object lockObject;
        private readonly bool ownsMemory;
        private readonly long sizeInBytes;
        private IntPtr memory;
        private int columnsInUse;
        private int rowsInUse;
        private bool disposed;
        private readonly string name;

        /// <summary>
        /// Allocates aWidth by aHeight pixels, cleared to zero. aTopLine is the buffer row where
        /// the image starts (0 for an ordinary image); aIsCircular makes the buffer a ring whose
        /// rows wrap around. All columns and the rows from aTopLine on are in use.
        /// </summary>
        public ExclusiveNativeBuffer(int aTopLine, int aWidth, int aHeight, bool aIsCircular)
        {
            if (aWidth <= 0 || aHeight <= 0)
            {
                throw new ArgumentOutOfRangeException(aWidth <= 0 ? nameof(aWidth) : nameof(aHeight), $"Buffer size {aWidth} x {aHeight} must be positive.");
            }

            if (!aIsCircular && (aTopLine < 0 || aTopLine >= aHeight))
            {
                throw new ArgumentOutOfRangeException(nameof(aTopLine), $"Top line {aTopLine} lies outside the {aHeight} rows of the buffer.");
            }

            Width = aWidth;
            Height = aHeight;
            IsCircular = aIsCircular;
            TopLine = aIsCircular ? Wrap(aTopLine, aHeight) : aTopLine;
            lockObject = new object();
            ownsMemory = true;

            sizeInBytes = (long) Stride * aHeight;
            memory = Marshal.AllocHGlobal(new IntPtr(sizeInBytes));
            GC.AddMemoryPressure(sizeInBytes);
            ZeroMemory(memory, sizeInBytes);

            columnsInUse = aWidth;
            rowsInUse = aIsCircular ? aHeight : aHeight - aTopLine;
        }

        /// <summary>
        /// Allocates aWidth by aHeight pixels like the constructor above, named aName for the log.
        /// aBytesPerPixel must be 4, the only pixel size the buffer holds. The pixels start black
        /// (B, G, R and A zero); aWhite makes every byte 0xFF, aOpaque sets the alpha byte of every
        /// pixel to 0xFF.
        /// </summary>
        public ExclusiveNativeBuffer(string aName, int aWidth, int aHeight, int aBytesPerPixel, bool aIsCircular, bool aWhite, bool aOpaque)
            : this(0, aWidth, aHeight, aIsCircular)
        {
            if (aBytesPerPixel != PixelSize)
            {
                Dispose();
                throw new ArgumentOutOfRangeException(nameof(aBytesPerPixel), $"The buffer holds {PixelSize} bytes per pixel, not {aBytesPerPixel}.");
            }

            name = aName;
            if (aWhite || aOpaque)
            {
                FillBytes(aWhite ? (byte) 0xFF : (byte) 0x00, aOpaque || aWhite);
            }
        }

        /// <summary>
        /// A view of aRows image rows of aSource from its buffer row aTopLine on; it shares the
        /// source's memory and lock and frees nothing.
        /// </summary>
        protected ExclusiveNativeBuffer(ExclusiveNativeBuffer aSource, long aTopLine, int aRows)
        {
            if (aSource == null)
            {
                throw new ArgumentNullException(nameof(aSource));
            }

            aSource.CheckNotDisposed();
            if (aRows < 0 || aRows > aSource.Height)
            {
                throw new ArgumentOutOfRangeException(nameof(aRows), $"A view of {aRows} rows does not fit the {aSource.Height} rows of the buffer.");
            }

            if (!aSource.IsCircular && (aTopLine < 0 || aTopLine + aRows > aSource.Height))
            {
                throw new ArgumentOutOfRangeException(nameof(aTopLine), $"Rows {aTopLine} to {aTopLine + aRows - 1} lie outside the {aSource.Height} rows of the buffer.");
            }

            Width = aSource.Width;
            Height = aSource.Height;
            IsCircular = aSource.IsCircular;
            TopLine = aSource.IsCircular ? Wrap(aTopLine, aSource.Height) : aTopLine;
            lockObject = aSource.lockObject;
            ownsMemory = false;
            memory = aSource.memory;
            sizeInBytes = aSource.sizeInBytes;

            columnsInUse = aSource.ColumnsInUse;
            rowsInUse = aRows;
        }

        ~ExclusiveNativeBuffer()
        {
            Dispose(false);
        }

        /// <summary>
        /// Start of the buffer memory (buffer row 0, not necessarily TopLine).
        /// </summary>
        public IntPtr MemoryPtr
        {
            get
            {
                CheckNotDisposed();
                return memory;
            }
        }

        public int Width { get; }

        public int Height { get; }

        public int BytesPerPixel => PixelSize;

        public int Stride => Width * PixelSize;

        /// <summary>
        /// Buffer row that holds row 0 of the image.
        /// </summary>
        public long TopLine { get; set; }

        public bool IsCircular { get; }

        /// <summary>
        /// Columns of the image that carry data, from 0 to Width.
        /// </summary>
        public int ColumnsInUse
        {
            get { return columnsInUse; }
            set { columnsInUse = Math.Max(0, Math.Min(Width, value)); }
        }

        /// <summary>
        /// Rows of the image that carry data, from 0 to the rows the buffer holds from TopLine.
        /// </summary>
        public int RowsInUse
        {
            get { return rowsInUse; }
            set { rowsInUse = Math.Max(0, Math.Min(AvailableRows, value)); }
        }

        /// <summary>
        /// Rows the buffer holds from TopLine on: all of a ring, the rest of an ordinary buffer.
        /// </summary>
        private int AvailableRows => IsCircular ? Height : Height - (int) TopLine;

        /// <summary>
        /// Waits until no other thread holds the buffer (or the buffer a snapshot views) and takes
        /// it; calls may nest on one thread.
        /// </summary>
        public void Lock()
        {
            Monitor.Enter(lockObject);
        }

        /// <summary>
        /// Releases one Lock of the calling thread.
        /// </summary>
        public void Unlock()
        {
            Monitor.Exit(lockObject);
        }

        /// <summary>
        /// Sets every pixel of the buffer memory to zero; the columns and rows in use stay.
        /// </summary>
        public void Clear()
        {
            CheckNotDisposed();
            ZeroMemory(memory, sizeInBytes);
        }

        /// <summary>
        /// Address of image row aRow (counted from TopLine), wrapping round a ring.
        /// </summary>
        protected IntPtr RowPointer(int aRow)
        {
            long bufferRow = TopLine + aRow;
            if (IsCircular)
            {
                bufferRow = Wrap(bufferRow, Height);
            }
            else if (bufferRow < 0 || bufferRow >= Height)
            {
                throw new ArgumentOutOfRangeException(nameof(aRow), $"Row {aRow} lies outside the buffer.");
            }

            return new IntPtr(memory.ToInt64() + bufferRow * Stride);
        }

        private bool RowAvailable(int aRow)
        {
            return IsCircular || (aRow >= 0 && aRow < AvailableRows);
        }

        /// <summary>
        /// Copies the used columns and rows into a new opaque 32-bit bitmap (the fourth byte of a
        /// pixel is ignored). GDI+ has no empty bitmaps, so an empty buffer gives 1 by 1 pixel.
        /// </summary>
        public Bitmap ToBitmap()
        {
            CheckNotDisposed();
            var width = Math.Max(1, ColumnsInUse);
            var height = Math.Max(1, RowsInUse);
            var bitmap = new Bitmap(width, height, PixelFormat.Format32bppRgb);
            var data = bitmap.LockBits(new Rectangle(0, 0, width, height), ImageLockMode.WriteOnly, PixelFormat.Format32bppRgb);
            try
            {
                var rowBytes = ColumnsInUse * PixelSize;
                for (var row = 0; row < RowsInUse; row++)
                {
                    CopyMemory(RowPointer(row), new IntPtr(data.Scan0.ToInt64() + (long) row * data.Stride), rowBytes);
                }
            }
            finally
            {
                bitmap.UnlockBits(data);
            }

            return bitmap;
        }

        /// <summary>
        /// Like ToBitmap(), but with aWithAlpha the bitmap is 32-bit ARGB and keeps the fourth byte
        /// of every pixel as its alpha.
        /// </summary>
        public Bitmap ToBitmap(bool aWithAlpha)
        {
            if (!aWithAlpha)
            {
                return ToBitmap();
            }

            CheckNotDisposed();
            var width = Math.Max(1, ColumnsInUse);
            var height = Math.Max(1, RowsInUse);
            var bitmap = new Bitmap(width, height, PixelFormat.Format32bppArgb);
            var data = bitmap.LockBits(new Rectangle(0, 0, width, height), ImageLockMode.WriteOnly, PixelFormat.Format32bppArgb);
            try
            {
                for (var row = 0; row < RowsInUse; row++)
                {
                    CopyMemory(RowPointer(row), new IntPtr(data.Scan0.ToInt64() + (long) row * data.Stride), ColumnsInUse * PixelSize);
                }
            }
            finally
            {
                bitmap.UnlockBits(data);
            }

            return bitmap;
        }

        /// <summary>
        /// Like FromBitmapARGB; without aWithAlpha every copied pixel is made opaque (alpha 0xFF).
        /// </summary>
        public unsafe void FromBitmap(Bitmap aBitmap, bool aWithAlpha)
        {
            FromBitmapARGB(aBitmap);
            if (aWithAlpha)
            {
                return;
            }

            for (var row = 0; row < RowsInUse; row++)
            {
                var pixel = (byte*) RowPointer(row).ToPointer();
                for (var column = 0; column < ColumnsInUse; column++)
                {
                    pixel[column * PixelSize + 3] = 0xFF;
                }
            }
        }

        /// <summary>
        /// Copies a bitmap, converted to 32-bit ARGB, to the top left of the image; the columns and
        /// rows in use become the part that fits.
        /// </summary>
        public void FromBitmapARGB(Bitmap aBitmap)
        {
            if (aBitmap == null)
            {
                throw new ArgumentNullException(nameof(aBitmap));
            }

            CheckNotDisposed();
            var width = Math.Min(aBitmap.Width, Width);
            var height = Math.Min(aBitmap.Height, AvailableRows);
            var data = aBitmap.LockBits(new Rectangle(0, 0, width, height), ImageLockMode.ReadOnly, PixelFormat.Format32bppArgb);
            try
            {
                for (var row = 0; row < height; row++)
                {
                    CopyMemory(new IntPtr(data.Scan0.ToInt64() + (long) row * data.Stride), RowPointer(row), width * PixelSize);
                }
            }
            finally
            {
                aBitmap.UnlockBits(data);
            }

            ColumnsInUse = width;
            RowsInUse = height;
        }

        /// <summary>
        /// Copies the pixels of aRect (image coordinates, rows from TopLine) to aDestination as
        /// aRect.Height rows of aRect.Width * 4 bytes; pixels outside the buffer come out zero.
        /// </summary>
        public unsafe void GetRectangle(Rectangle aRect, IntPtr aDestination)
        {
            CheckNotDisposed();
            if (aRect.Width <= 0 || aRect.Height <= 0)
            {
                return;
            }

            if (aDestination == IntPtr.Zero)
            {
                throw new ArgumentNullException(nameof(aDestination));
            }

            var left = Math.Max(0, aRect.Left);
            var right = Math.Min(Width, aRect.Right);
            var destinationStride = (long) aRect.Width * PixelSize;
            for (var row = 0; row < aRect.Height; row++)
            {
                var target = new IntPtr(aDestination.ToInt64() + row * destinationStride);
                ZeroMemory(target, destinationStride);
                var sourceRow = aRect.Top + row;
                if (left >= right || !RowAvailable(sourceRow))
                {
                    continue;
                }

                var source = new IntPtr(RowPointer(sourceRow).ToInt64() + (long) left * PixelSize);
                CopyMemory(source, new IntPtr(target.ToInt64() + (long) (left - aRect.Left) * PixelSize), (right - left) * PixelSize);
            }
        }

        /// <summary>
        /// Draws a stored defect blob: its visual data stream holds blocks run-length blocks (an
        /// int each: low 16 bits the pixels skipped since the end of the previous run, high 16
        /// bits the run length, walking the width x height blob box row by row) followed by one
        /// B, G, R triple per run pixel. Each pixel goes to x + its column, y + its row of this
        /// image, opaque; pixels outside the image are left out. beginColumn and beginRow are the
        /// registration offsets the blob was recorded with; the stream holds positions relative
        /// to the blob box, so they do not move the pixels.
        /// </summary>
        public unsafe void ReconstructBgrDefectStream(IntPtr stream, int x, int y, int width, int height, int blocks, int beginColumn, int beginRow)
        {
            CheckNotDisposed();
            if (stream == IntPtr.Zero || width <= 0 || height <= 0 || blocks <= 0)
            {
                return;
            }

            var runs = (uint*) stream.ToPointer();
            var live = (byte*) (runs + blocks);
            var boxSize = (long) width * height;
            long position = 0;
            for (var block = 0; block < blocks; block++)
            {
                var skip = runs[block] & 0xFFFF;
                var length = runs[block] >> 16;
                position += skip;
                for (var i = 0; i < length; i++, position++, live += 3)
                {
                    if (position >= boxSize)
                    {
                        throw new ArgumentException($"Defect stream runs past its {width} x {height} blob box at block {block}.", nameof(stream));
                    }

                    var column = x + (int) (position % width);
                    var row = y + (int) (position / width);
                    if (column < 0 || column >= Width || !RowAvailable(row))
                    {
                        continue;
                    }

                    var pixel = (byte*) RowPointer(row).ToPointer() + column * PixelSize;
                    pixel[0] = live[0];
                    pixel[1] = live[1];
                    pixel[2] = live[2];
                    pixel[3] = 0xFF;
                }
            }
        }

        /// <summary>
        /// A view of aHeight rows of this buffer starting at buffer row aTopLine (taken modulo
        /// Height on a ring); it sees later writes to this buffer and shares its lock.
        /// </summary>
        public ExclusiveNativeSnapshootBuffer CreateCircularSnapShot(long aTopLine, int aHeight)
        {
            return new ExclusiveNativeSnapshootBuffer(this, aTopLine, aHeight);
        }

        public override string ToString()
        {
            return $"{GetType().Name}{(name == null ? string.Empty : " " + name)} {Width}x{Height} in use {ColumnsInUse}x{RowsInUse} top line {TopLine}{(IsCircular ? " circular" : string.Empty)}{(disposed ? " disposed" : string.Empty)}";
        }

        public void Dispose()
        {
            Dispose(true);
            GC.SuppressFinalize(this);
        }

        protected virtual void Dispose(bool disposing)
        {
            if (disposed)
            {
                return;
            }

            if (ownsMemory && memory != IntPtr.Zero)
            {
                Marshal.FreeHGlobal(memory);
                GC.RemoveMemoryPressure(sizeInBytes);
            }

            memory = IntPtr.Zero;
            disposed = true;
        }

        private void CheckNotDisposed()
        {
            if (disposed)
            {
                throw new ObjectDisposedException(GetType().Name);
            }
        }

        /// <summary>
        /// Sets the B, G and R bytes of every pixel to aValue, and the alpha byte to 0xFF when
        /// aOpaque, else to aValue.
        /// </summary>
        private unsafe void FillBytes(byte aValue, bool aOpaque)
        {
            var p = (byte*) memory.ToPointer();
            for (long i = 0; i < sizeInBytes; i++)
            {
                p[i] = (i % PixelSize == 3 && aOpaque) ? (byte) 0xFF : aValue;
            }
        }

        private static long Wrap(long aRow, int aHeight)
        {
            var row = aRow % aHeight;
            return row < 0 ? row + aHeight : row;
        }

        private static unsafe void ZeroMemory(IntPtr aStart, long aLength)
        {
            var p = (byte*) aStart.ToPointer();
            var words = aLength / sizeof(long);
            var q = (long*) p;
            for (long i = 0; i < words; i++)
            {
                q[i] = 0;
            }

            for (var i = words * sizeof(long); i < aLength; i++)
            {
                p[i] = 0;
            }
        }

        private static unsafe void CopyMemory(IntPtr aSource, IntPtr aDestination, long aLength)
        {
            if (aLength > 0)
            {
                Buffer.MemoryCopy(aSource.ToPointer(), aDestination.ToPointer(), aLength, aLength);
            }
        }

        /// <summary>
        /// Copies the pixels and the columns and rows in use of aSource into aDestination, a
        /// buffer of the same size (e.g. a copy of the reference that a worker thread may read
        /// while the original changes).
        /// </summary>
        public static void CloneData(ExclusiveNativeBuffer aSource, ExclusiveNativeBuffer aDestination)
        {
            if (aSource.Width != aDestination.Width || aSource.Height != aDestination.Height)
            {
                throw new ArgumentException($"Buffer {aSource} cannot be copied into {aDestination} of another size.");
            }

            aSource.Lock();
            aDestination.Lock();
            try
            {
                CopyMemory(aSource.MemoryPtr, aDestination.MemoryPtr, aSource.sizeInBytes);
                aDestination.ColumnsInUse = aSource.ColumnsInUse;
                aDestination.RowsInUse = aSource.RowsInUse;
            }
            finally
            {
                aDestination.Unlock();
                aSource.Unlock();
            }
        }

        /// <summary>
        /// Buffer row aOffset rows after buffer row aTopLine; on a ring it wraps round Height.
        /// </summary>
        public long ApplyOffset(long aTopLine, long aOffset)
        {
            return IsCircular ? Wrap(aTopLine + aOffset, Height) : aTopLine + aOffset;
        }

        /// <summary>
        /// Rows from buffer row aFrom to buffer row aTo; on a ring the shorter way round, so it may
        /// be negative (aTo before aFrom).
        /// </summary>
        public long GetLinesDiff(long aTo, long aFrom)
        {
            long diff = aTo - aFrom;
            if (!IsCircular)
            {
                return diff;
            }

            diff = Wrap(diff, Height);
            return diff > Height / 2 ? diff - Height : diff;
        }

        /// <summary>
        /// Rows going forward round the ring from buffer row aFrom to buffer row aTo (0 to Height - 1).
        /// </summary>
        public long GetCircularLinesDiff(long aTo, long aFrom)
        {
            return Wrap(aTo - aFrom, Height);
        }

        /// <summary>
        /// Copies a bitmap, converted to 32-bit ARGB, into the image from row aFirstRow on (counted
        /// from TopLine; negative for rows kept before it, e.g. the lines above a reference
        /// repeat); bitmap rows that fall outside the buffer are left out. The columns in use
        /// become the part that fits; the caller sets the rows in use.
        /// </summary>
        public void FromBitmap(Bitmap aBitmap, int aFirstRow)
        {
            CheckNotDisposed();
            var width = Math.Min(aBitmap.Width, Width);
            var data = aBitmap.LockBits(new Rectangle(0, 0, width, aBitmap.Height), ImageLockMode.ReadOnly, PixelFormat.Format32bppArgb);
            try
            {
                for (var row = 0; row < aBitmap.Height; row++)
                {
                    long bufferRow = TopLine + aFirstRow + row;
                    if (IsCircular || (bufferRow >= 0 && bufferRow < Height))
                    {
                        CopyMemory(new IntPtr(data.Scan0.ToInt64() + (long) row * data.Stride), RowPointer(aFirstRow + row), width * PixelSize);
                    }
                }
            }
            finally
            {
                aBitmap.UnlockBits(data);
            }

            ColumnsInUse = width;
        }
    }
}
