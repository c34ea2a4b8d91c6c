using System;

namespace Brilato.Core.ImageProcessing
{
    /// <summary>
    /// The C runtime's memory functions the image code uses, done in managed code so they work
    /// wherever the program runs.
    /// </summary>
    public static class WinApi
    {
        /// <summary>
        /// Copies count bytes from src to dest (the areas must not overlap) and returns dest, as
        /// memcpy does.
        /// </summary>
        public static unsafe IntPtr memcpy(IntPtr dest, IntPtr src, int count)
        {
            if (count > 0)
                Buffer.MemoryCopy((void*)src, (void*)dest, count, count);
            return dest;
        }
    }
}
