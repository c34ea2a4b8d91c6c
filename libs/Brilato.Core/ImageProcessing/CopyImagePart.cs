using System;
using System.Drawing;

namespace Brilato.Core.ImageProcessing
{
    /// <summary>
    /// Copies the pixels of Roi of a source image to the same place moved by TargetImageOffset
    /// in a target image of the same size and format, e.g. the zone map when all zones are moved
    /// together. What would land outside the target is left out; the rest of the target stays as
    /// it is.
    /// </summary>
    public class CopyImagePart
    {
        /// <summary>
        /// The part of the source to copy, in its pixels; it is cut to the image.
        /// </summary>
        public Rectangle Roi { get; set; }

        /// <summary>
        /// How far the copied part moves: a positive X to the right, a positive Y down.
        /// </summary>
        public Point TargetImageOffset { get; set; }

        /// <summary>
        /// Copies from source to target, both width by height pixels with rows stride bytes apart;
        /// the bytes per pixel are those of a row (stride / width: 4 for colour, 1 for grey).
        /// </summary>
        public unsafe void Run(IntPtr source, IntPtr target, int stride, int width, int height)
        {
            if (source == IntPtr.Zero || target == IntPtr.Zero)
                throw new ArgumentNullException(source == IntPtr.Zero ? nameof(source) : nameof(target));
            if (width <= 0 || height <= 0)
                return;

            int bytesPerPixel = Math.Max(1, stride / width);
            var from = Rectangle.Intersect(Roi, new Rectangle(0, 0, width, height));
            var to = new Rectangle(from.X + TargetImageOffset.X, from.Y + TargetImageOffset.Y, from.Width, from.Height);
            to.Intersect(new Rectangle(0, 0, width, height));
            if (to.Width <= 0 || to.Height <= 0)
                return;

            from = new Rectangle(to.X - TargetImageOffset.X, to.Y - TargetImageOffset.Y, to.Width, to.Height);
            long lineBytes = (long)to.Width * bytesPerPixel;
            for (int y = 0; y < to.Height; y++)
            {
                byte* s = (byte*)source + (long)(from.Y + y) * stride + (long)from.X * bytesPerPixel;
                byte* t = (byte*)target + (long)(to.Y + y) * stride + (long)to.X * bytesPerPixel;
                Buffer.MemoryCopy(s, t, lineBytes, lineBytes);
            }
        }
    }
}
