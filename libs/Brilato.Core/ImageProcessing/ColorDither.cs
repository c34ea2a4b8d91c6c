using System;
using System.Collections.Generic;
using System.Drawing;
using System.Threading.Tasks;

namespace Brilato.Core.ImageProcessing
{
    /// <summary>
    /// Reduces a colour image to the colours added: every pixel takes the added colour nearest to
    /// it (distance in RGB, the first added on a tie), without spreading the error to its
    /// neighbours, so areas stay solid. Fully transparent pixels stay transparent.
    /// </summary>
    public class ColorDither : ImageTask
    {
        private readonly List<Color> m_Colors = new List<Color>();

        public void AddColor(Color color)
        {
            m_Colors.Add(color);
        }

        public void AddColors(IEnumerable<Color> colors)
        {
            m_Colors.AddRange(colors);
        }

        protected override unsafe void Process(ImagePointer source, ImagePointer result, Rectangle roi)
        {
            if (m_Colors.Count == 0)
                throw new InvalidOperationException("ColorDither needs at least one colour");

            var palette = m_Colors.ToArray();
            int transparent = Color.Transparent.ToArgb();

            Parallel.For(roi.Top, roi.Bottom, y =>
            {
                byte* from = source.GetLocationPointer(new Point(roi.Left, y));
                byte* to = result.GetLocationPointer(new Point(roi.Left, y));
                for (int x = roi.Left; x < roi.Right; x++)
                {
                    int argb = ReadArgb(from, source.BytesPerPixel);
                    WriteArgb(to, result.BytesPerPixel, Alpha(argb) == 0 ? transparent : Nearest(palette, argb));
                    from += source.BytesPerPixel;
                    to += result.BytesPerPixel;
                }
            });
        }

        private static int Nearest(Color[] palette, int argb)
        {
            int r = (argb >> 16) & 0xFF, g = (argb >> 8) & 0xFF, b = argb & 0xFF;
            int best = 0;
            int bestDistance = int.MaxValue;
            for (int i = 0; i < palette.Length; i++)
            {
                int dr = palette[i].R - r, dg = palette[i].G - g, db = palette[i].B - b;
                int distance = dr * dr + dg * dg + db * db;
                if (distance < bestDistance)
                {
                    bestDistance = distance;
                    best = i;
                }
            }
            return palette[best].ToArgb();
        }
    }
}
