using System;
using Native;

namespace Brilato.Core
{
    /// <summary>
    /// Fine registration by normalised cross correlation of a 64 x 64 pixel template of the
    /// reference (its gray values) with the live image.
    /// </summary>
    public class nqFastNcc64x64
    {
        public const int Size = 64;

        private readonly double[] m_Template = new double[Size * Size];
        private double m_TemplateNorm;

        /// <summary>
        /// Top left corner of the template in the reference.
        /// </summary>
        public int TemplateX { get; private set; }
        public int TemplateY { get; private set; }

        /// <summary>
        /// Takes the template from the reference at (x, y); it is moved inside the used part of
        /// the reference where it would stick out.
        /// </summary>
        public void SetupTemplateImage(ExclusiveNativeBuffer reference, int x, int y)
        {
            TemplateX = Math.Max(0, Math.Min(x, reference.ColumnsInUse - Size));
            TemplateY = Math.Max(0, Math.Min(y, reference.RowsInUse - Size));
            m_TemplateNorm = Read(reference, TemplateX, TemplateY, m_Template);
        }

        /// <summary>
        /// The correlation (-1 to 1) of the template with the live image at (x, y); 0 where either
        /// is flat.
        /// </summary>
        public double Correlate(ExclusiveNativeBuffer live, int x, int y)
        {
            if (x < 0 || y < 0 || x + Size > live.Width || (!live.IsCircular && live.TopLine + y + Size > live.Height))
            {
                return 0;
            }

            var window = new double[Size * Size];
            double norm = Read(live, x, y, window);
            if (norm == 0 || m_TemplateNorm == 0)
            {
                return 0;
            }

            double sum = 0;
            for (int i = 0; i < window.Length; i++)
            {
                sum += window[i] * m_Template[i];
            }
            return sum / (norm * m_TemplateNorm);
        }

        /// <summary>
        /// Reads the gray values of the window less their mean into values; gives their norm.
        /// </summary>
        private static unsafe double Read(ExclusiveNativeBuffer image, int x, int y, double[] values)
        {
            double mean = 0;
            image.Lock();
            try
            {
                byte* start = (byte*)image.MemoryPtr.ToPointer();
                for (int row = 0; row < Size; row++)
                {
                    long bufferRow = image.ApplyOffset(image.TopLine, y + row);
                    byte* p = start + bufferRow * image.Stride + (long)x * image.BytesPerPixel;
                    for (int col = 0; col < Size; col++, p += image.BytesPerPixel)
                    {
                        double gray = (p[0] + p[1] + p[2]) / 3.0;
                        values[row * Size + col] = gray;
                        mean += gray;
                    }
                }
            }
            finally
            {
                image.Unlock();
            }

            mean /= values.Length;
            double norm = 0;
            for (int i = 0; i < values.Length; i++)
            {
                values[i] -= mean;
                norm += values[i] * values[i];
            }
            return Math.Sqrt(norm);
        }
    }
}
