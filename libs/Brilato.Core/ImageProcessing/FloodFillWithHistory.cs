using System;
using System.Drawing;

namespace Brilato.Core.ImageProcessing
{
    /// <summary>
    /// The flood fill of the magic wand: the filled region (its history of visited pixels) is
    /// worked on before it is written. FillingHoleSize closes holes and gaps narrower than that many
    /// pixels (a closing with a square of that size); then ExpansionSize grows the region by a square
    /// of that size, or shrinks it when negative. Sizes below 2 change nothing; 3 moves the border
    /// by one pixel.
    /// </summary>
    public class FloodFillWithHistory : FloodFillOptimized
    {
        public FloodFillWithHistory()
            : base(Point.Empty, 0)
        {
        }

        public int ExpansionSize { get; set; }

        public int FillingHoleSize { get; set; }

        /// <summary>
        /// Scratch memory of at least one byte per pixel of the region worked on, for the
        /// post-processing; without it the task uses memory of its own.
        /// </summary>
        public IntPtr PostProcessingBuffer { get; set; }

        protected override unsafe void Process(ImagePointer source, ImagePointer result, Rectangle roi)
        {
            byte[] filled = Fill(source, roi);
            var scratch = PostProcessingBuffer == IntPtr.Zero ? new byte[filled.Length] : null;

            fixed (byte* mask = filled)
            fixed (byte* own = scratch)
            {
                byte* work = scratch == null ? (byte*)PostProcessingBuffer : own;
                if (FillingHoleSize > 1)
                {
                    BinaryMorphology.Dilate(mask, work, roi.Width, roi.Height, FillingHoleSize);
                    BinaryMorphology.Erode(mask, work, roi.Width, roi.Height, FillingHoleSize);
                }

                if (ExpansionSize > 1)
                    BinaryMorphology.Dilate(mask, work, roi.Width, roi.Height, ExpansionSize);
                else if (ExpansionSize < -1)
                    BinaryMorphology.Erode(mask, work, roi.Width, roi.Height, -ExpansionSize);
            }

            WriteMask(result, roi, filled);
        }
    }
}
