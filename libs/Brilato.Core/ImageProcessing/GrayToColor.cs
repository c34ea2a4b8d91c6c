using System;
using System.Collections.Generic;
using System.Drawing;
using System.Threading.Tasks;

namespace Brilato.Core.ImageProcessing
{
    /// <summary>
    /// Colours a grey image: each pixel gets the colour of ColorsToSet whose grey value in
    /// GrayValuesToCheck (same position) is nearest to its own grey, the first one on a tie. With
    /// the values 0 and 255 this is a threshold at 128: dark pixels get the first colour, light ones
    /// the second. A colour source is read by its grey value, a transparent pixel as white.
    /// </summary>
    public class GrayToColor : ImageTask
    {
        public List<Color> ColorsToSet { get; set; } = new List<Color>();

        public List<byte> GrayValuesToCheck { get; set; } = new List<byte>();

        protected override unsafe void Process(ImagePointer source, ImagePointer result, Rectangle roi)
        {
            if (ColorsToSet == null || GrayValuesToCheck == null || ColorsToSet.Count == 0 || ColorsToSet.Count != GrayValuesToCheck.Count)
                throw new InvalidOperationException("GrayToColor needs one colour per grey value");

            // The colour of every grey value, worked out once.
            var colorOfGray = new int[256];
            for (int gray = 0; gray < 256; gray++)
            {
                int nearest = 0;
                for (int i = 1; i < GrayValuesToCheck.Count; i++)
                {
                    if (Math.Abs(GrayValuesToCheck[i] - gray) < Math.Abs(GrayValuesToCheck[nearest] - gray))
                        nearest = i;
                }
                colorOfGray[gray] = ColorsToSet[nearest].ToArgb();
            }

            Parallel.For(roi.Top, roi.Bottom, y =>
            {
                byte* from = source.GetLocationPointer(new Point(roi.Left, y));
                byte* to = result.GetLocationPointer(new Point(roi.Left, y));
                for (int x = roi.Left; x < roi.Right; x++)
                {
                    int gray;
                    if (source.BytesPerPixel == 1)
                        gray = *from;
                    else
                    {
                        int argb = ReadArgb(from, source.BytesPerPixel);
                        gray = Alpha(argb) == 0 ? 255 : Luminance(argb);
                    }

                    WriteArgb(to, result.BytesPerPixel, colorOfGray[gray]);
                    from += source.BytesPerPixel;
                    to += result.BytesPerPixel;
                }
            });
        }
    }
}
