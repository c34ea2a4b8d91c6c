using System;

namespace Native
{
    /// <summary>
    /// Copying whole rows between buffers and from camera memory.
    /// </summary>
    public partial class ExclusiveNativeBuffer
    {
        /// <summary>
        /// Copies aRows rows of aSource, from its image row aSourceRow on, to the image rows from
        /// aTargetRow on (negative: the rows above TopLine), the columns from aFirstColumn to the
        /// last in use of aSource. Rows that lie outside this buffer (an ordinary one) are left out.
        /// </summary>
        public void CopyLines(ExclusiveNativeBuffer aSource, long aSourceRow, int aFirstColumn, long aTargetRow, int aRows)
        {
            CheckNotDisposed();
            var first = Math.Max(0, aFirstColumn);
            var bytes = (long) (Math.Min(Math.Min(aSource.ColumnsInUse, aSource.Width), Width) - first) * PixelSize;
            if (bytes <= 0)
            {
                return;
            }

            for (var row = 0; row < aRows; row++)
            {
                var target = aTargetRow + row;
                if (!IsCircular && (TopLine + target < 0 || TopLine + target >= Height))
                {
                    continue;
                }

                var from = aSource.RowPointer((int) (aSourceRow + row)).ToInt64() + (long) first * PixelSize;
                var to = RowPointer((int) target).ToInt64() + (long) first * PixelSize;
                CopyMemory(new IntPtr(from), new IntPtr(to), bytes);
            }
        }

        /// <summary>
        /// Sets the rows in use to zero, every pixel of them.
        /// </summary>
        public void ClearUsedLines()
        {
            CheckNotDisposed();
            for (var row = 0; row < RowsInUse; row++)
            {
                ZeroMemory(RowPointer(row), Stride);
            }
        }

        /// <summary>
        /// Copies a camera image of this buffer's size and pixel format (Height rows of Stride
        /// bytes, no padding) from aImage; all columns and rows are then in use.
        /// </summary>
        public void FromIntPtr(IntPtr aImage)
        {
            CheckNotDisposed();
            if (aImage == IntPtr.Zero)
            {
                throw new ArgumentNullException(nameof(aImage));
            }

            CopyMemory(aImage, memory, sizeInBytes);
            ColumnsInUse = Width;
            RowsInUse = Height;
        }

        /// <summary>
        /// Takes the pixels and the columns and rows in use of aSource, a buffer of the same size.
        /// </summary>
        public void CopyContent(ExclusiveNativeBuffer aSource)
        {
            CloneData(aSource, this);
        }
    }
}
