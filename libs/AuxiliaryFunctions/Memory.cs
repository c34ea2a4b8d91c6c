using System;
using System.Runtime.InteropServices;

namespace AuxiliaryFunctions
{
    /// <summary>
    /// Allocation of large buffers up front.
    /// </summary>
    public static class Memory
    {
        /// <summary>
        /// Creates an array of the element type with the given lengths (one per dimension, all
        /// elements at their default value) and writes to every memory page of it, so the system
        /// commits all of its memory now and not during the first writes of the running program.
        /// </summary>
        public static Array CreateArrayAndForceMemoryAllocation(Type elementType, int[] lengths)
        {
            var array = Array.CreateInstance(elementType, lengths);
            if (array.Length == 0)
            {
                return array;
            }

            GCHandle handle;
            try
            {
                handle = GCHandle.Alloc(array, GCHandleType.Pinned);
            }
            catch (ArgumentException)
            {
                // Elements with references cannot be pinned: write them one page-worth apart.
                TouchElements(array, Math.Max(1, Environment.SystemPageSize / IntPtr.Size));
                return array;
            }

            try
            {
                IntPtr first = Marshal.UnsafeAddrOfPinnedArrayElement(array, 0);
                long last = (long)Marshal.UnsafeAddrOfPinnedArrayElement(array, array.Length - 1) - (long)first;
                long elementSize = array.Length > 1 ? ((long)Marshal.UnsafeAddrOfPinnedArrayElement(array, 1) - (long)first) : 1;
                long byteLength = last + Math.Max(1, elementSize);
                int pageSize = Environment.SystemPageSize;
                // Each byte is written back with its own (zero) value; the last byte makes sure the
                // final, partly used page is committed too.
                for (long offset = 0; offset < byteLength; offset += pageSize)
                {
                    TouchByte(first, offset);
                }
                TouchByte(first, byteLength - 1);
            }
            finally
            {
                handle.Free();
            }
            return array;
        }

        private static void TouchByte(IntPtr start, long offset)
        {
            IntPtr address = new IntPtr((long)start + offset);
            Marshal.WriteByte(address, Marshal.ReadByte(address));
        }

        /// <summary>
        /// Writes every stride-th element (and the last) back with its own value.
        /// </summary>
        private static void TouchElements(Array array, int stride)
        {
            var indices = new int[array.Rank];
            for (long linear = 0; linear < array.LongLength; linear += stride)
            {
                TouchElement(array, linear, indices);
            }
            TouchElement(array, array.LongLength - 1, indices);
        }

        private static void TouchElement(Array array, long linear, int[] indices)
        {
            // Row-major: the last dimension runs fastest.
            for (int dimension = array.Rank - 1; dimension >= 0; dimension--)
            {
                int length = array.GetLength(dimension);
                indices[dimension] = array.GetLowerBound(dimension) + (int)(linear % length);
                linear /= length;
            }
            array.SetValue(array.GetValue(indices), indices);
        }
    }
}
