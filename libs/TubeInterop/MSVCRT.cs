using System;
using System.Runtime.InteropServices;

namespace TubeInterop
{
    /// <summary>
    /// The C runtime's memcpy (msvcrt.dll; Mono maps it to libc elsewhere).
    /// </summary>
    public static class MSVCRT
    {
        /// <summary>
        /// Copies count bytes from src to dest; the areas must not overlap.
        /// </summary>
        [DllImport("msvcrt.dll", EntryPoint = "memcpy", CallingConvention = CallingConvention.Cdecl, SetLastError = false)]
        public static extern IntPtr MemCpy(IntPtr dest, IntPtr src, ulong count);
    }
}
