using System;

namespace ImagingCore
{
    /// <summary>
    /// Copies of raw image memory (camera stripes into bitmaps).
    /// </summary>
    public static class Memory
    {
        /// <summary>
        /// Copies count bytes from source to destination; the two areas must not overlap.
        /// </summary>
        public static unsafe void memcpy(byte* destination, byte* source, ulong count)
        {
            if (count == 0)
            {
                return;
            }
            Buffer.MemoryCopy(source, destination, count, count);
        }

        /// <summary>
        /// Copies count bytes from source to destination; the two areas must not overlap.
        /// </summary>
        public static unsafe void memcpy(IntPtr destination, IntPtr source, ulong count)
        {
            memcpy((byte*)destination.ToPointer(), (byte*)source.ToPointer(), count);
        }
    }
}
