/*
 * Raw pixels of a locked image. Pixel (x, y) starts at Pointer + y * ImageStride + x *
 * BytesPerPixel.
 */
using System;

namespace TubeContracts.Imaging
{
    public interface IImagePointerData
    {
        IntPtr Pointer { get; }
        int Width { get; }
        int Height { get; }
        int ImageStride { get; }
        int BytesPerPixel { get; }
        object LockObject { get; }
    }
}
