using System;
using System.Drawing;
using System.Threading.Tasks;

namespace Brilato.Core.ImageProcessing
{
    /// <summary>
    /// Paints FillColor on every pixel whose byte in the mask is not 0. The mask is one byte per
    /// pixel (a grey image, e.g. the result of a flood fill) at MaskImagePtr, MaskStride bytes per
    /// row, in the coordinates of the image painted on. Usually run in place.
    /// </summary>
    public class ColorFillMask : ImageTask
    {
        public IntPtr MaskImagePtr { get; set; }

        public int MaskStride { get; set; }

        public Color FillColor { get; set; }

        protected override unsafe void Process(ImagePointer source, ImagePointer result, Rectangle roi)
        {
            if (MaskImagePtr == IntPtr.Zero)
                throw new InvalidOperationException("ColorFillMask needs a mask");

            int fill = FillColor.ToArgb();
            Parallel.For(roi.Top, roi.Bottom, y =>
            {
                byte* mask = (byte*)MaskImagePtr + (long)y * MaskStride + roi.Left;
                byte* from = source.GetLocationPointer(new Point(roi.Left, y));
                byte* to = result.GetLocationPointer(new Point(roi.Left, y));
                for (int x = roi.Left; x < roi.Right; x++)
                {
                    // Run in place source and result are the same pixel; otherwise the pixels the
                    // mask leaves out are copied.
                    if (*mask != 0)
                        WriteArgb(to, result.BytesPerPixel, fill);
                    else if (from != to)
                        WriteArgb(to, result.BytesPerPixel, ReadArgb(from, source.BytesPerPixel));

                    mask++;
                    from += source.BytesPerPixel;
                    to += result.BytesPerPixel;
                }
            });
        }
    }
}
