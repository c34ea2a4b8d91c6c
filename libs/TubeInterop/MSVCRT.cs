using System;

namespace TubeInterop
{
    /// <summary>
    /// The C runtime's memory calls, done in managed code so they also run where there is no
    /// msvcrt.dll.
    /// </summary>
    public static class MSVCRT
    {
        /// <summary>
        /// Copies count bytes from source to destination (the areas must not overlap).
        /// </summary>
        public static unsafe void MemCpy(IntPtr destination, IntPtr source, ulong count)
        {
            Buffer.MemoryCopy(source.ToPointer(), destination.ToPointer(), count, count);
        }
    }
}
