// Stand-in for Matrix Vision's mvIMPACT Acquire .NET API: the helper for request memory owned by the application.
using System;
using System.Runtime.InteropServices;

namespace mv.impact.acquire.helper
{
    /// <summary>
    /// Unmanaged memory of a given size and alignment that a request can be filled into
    /// (Request.attachUserBuffer). Freed on Dispose.
    /// </summary>
    public class UserSuppliedHeapBuffer : IDisposable
    {
        private IntPtr allocation;

        public UserSuppliedHeapBuffer(int bufSize, int alignment)
        {
            if (bufSize <= 0 || alignment <= 0)
            {
                throw new ArgumentOutOfRangeException(nameof(bufSize), "Size and alignment must be positive.");
            }

            allocation = Marshal.AllocHGlobal(new IntPtr((long)bufSize + alignment));
            long address = allocation.ToInt64();
            BufferPointer = new IntPtr((address + alignment - 1) / alignment * alignment);
            Size = bufSize;
        }

        public IntPtr BufferPointer { get; private set; }

        public int Size { get; }

        public void Dispose()
        {
            if (allocation != IntPtr.Zero)
            {
                Marshal.FreeHGlobal(allocation);
                allocation = IntPtr.Zero;
                BufferPointer = IntPtr.Zero;
            }
        }
    }
}
