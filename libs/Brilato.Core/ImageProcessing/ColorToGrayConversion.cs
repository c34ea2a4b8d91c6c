using System.Drawing;
using System.Threading.Tasks;

namespace Brilato.Core.ImageProcessing
{
    /// <summary>
    /// Converts colours to grey (Image.ToGray). A pixel that is fully transparent shows the paper
    /// and counts as white. With Background or Foreground set the result has two levels: blank
    /// pixels (white or transparent) get Foreground (255 when not set), every printed pixel gets
    /// Background (0 when not set); so Background 0 and Foreground 255 give a binary image with all
    /// ink black, however light it is.
    /// </summary>
    public class ColorToGrayConversion : ImageTask
    {
        /// <summary>
        /// Original, the only mode: the brightness of the colour.
        /// </summary>
        public ColorToGrayConversionMode Mode { get; set; } = ColorToGrayConversionMode.Original;

        public byte? Background { get; set; }

        public byte? Foreground { get; set; }

        /// <summary>
        /// The result is a colour image holding the grey as opaque (g, g, g) instead of a grey
        /// image.
        /// </summary>
        public bool TargetIsColorImage { get; set; }

        protected override unsafe void Process(ImagePointer source, ImagePointer result, Rectangle roi)
        {
            bool twoLevels = Background.HasValue || Foreground.HasValue;
            byte printed = Background ?? 0;
            byte blank = Foreground ?? 255;

            Parallel.For(roi.Top, roi.Bottom, y =>
            {
                byte* from = source.GetLocationPointer(new Point(roi.Left, y));
                byte* to = result.GetLocationPointer(new Point(roi.Left, y));
                for (int x = roi.Left; x < roi.Right; x++)
                {
                    int argb = ReadArgb(from, source.BytesPerPixel);
                    byte grey = Alpha(argb) == 0 ? (byte)255 : Luminance(argb);
                    if (twoLevels)
                        grey = grey == 255 ? blank : printed;

                    WriteArgb(to, result.BytesPerPixel, unchecked((int)0xFF000000) | (grey << 16) | (grey << 8) | grey);
                    from += source.BytesPerPixel;
                    to += result.BytesPerPixel;
                }
            });
        }
    }
}
