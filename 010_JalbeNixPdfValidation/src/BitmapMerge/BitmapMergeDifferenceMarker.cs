using System;
using System.Drawing;
using System.Threading.Tasks;
using Brilato.Core.ImageProcessing;
using Image = Brilato.Core.ImageProcessing.Image;

namespace JalbeNix.PdfValidation.BitmapMerge
{
    /// <summary>
    /// Lays the rendered PDF over the reference image inside the intersection and marks the pixels
    /// where the two differ beyond the tolerances in the error colour. Outside the intersection the
    /// reference is copied, or faded to white when errors are shown on white.
    /// </summary>
    public class BitmapMergeDifferenceMarker
    {
        DifferenceMarkerSettings settings;

        public object GetDefaults()
        {
            return new DifferenceMarkerSettings();
        }

        /// <summary>
        /// Differences are marked only when doShowDefects (the blink phase that shows them) and the
        /// inspection setting allow it. Without a PDF the reference is copied as it is.
        /// </summary>
        public void Merge(Image referenceImage, Image pdfComposite, WpfImage destImage, Rectangle intersection, DifferenceMarkerSettings settings, bool doShowDefects)
        {
            this.settings = settings;
            Size size = new Size(referenceImage.Width, referenceImage.Height);
            bool markDefects = doShowDefects && pdfComposite is not null && settings.InspectionEnabled;

            intersection.Intersect(new Rectangle(Point.Empty, size));
            if (pdfComposite is not null)
                intersection.Intersect(new Rectangle(0, 0, pdfComposite.Width, pdfComposite.Height));

            using (var reference = new ImagePointer(referenceImage))
            using (var overlay = pdfComposite is null ? null : new ImagePointer(pdfComposite))
            using (var destination = new ImagePointer(destImage))
            {
                if (pdfComposite is null || intersection.Width <= 0 || intersection.Height <= 0)
                {
                    DrawOutsidePdf(reference, destination, Rectangle.Empty, size, pdfComposite is not null && settings.ErrorsOnWhite);
                    return;
                }

                byte[] defects = null;
                if (markDefects)
                {
                    defects = FindDifferences(reference, overlay, intersection);
                    RemoveSmallDefects(defects, intersection.Size, settings.ErosionSizeInPixel);
                }

                DrawInsidePdf(reference, overlay, destination, intersection, defects);
                DrawOutsidePdf(reference, destination, intersection, size, settings.ErrorsOnWhite);
            }
        }

        /// <summary>
        /// One byte per pixel of the intersection, 1 where reference and PDF differ. Gaps of the PDF
        /// are not compared when they are ignored; otherwise a transparent PDF pixel counts as white
        /// paper.
        /// </summary>
        private unsafe byte[] FindDifferences(ImagePointer reference, ImagePointer pdf, Rectangle intersection)
        {
            var defects = new byte[intersection.Width * intersection.Height];
            double lightTolerance = settings.LightTolerance * 255;
            double colorTolerance = settings.ColorTolerance;

            Parallel.For(0, intersection.Height, y =>
            {
                byte* referenceLine = reference.GetLocationPointer(new Point(intersection.Left, intersection.Top + y));
                byte* pdfLine = pdf.GetLocationPointer(new Point(intersection.Left, intersection.Top + y));
                for (int x = 0; x < intersection.Width; x++)
                {
                    int pdfColor = ReadArgb(pdfLine, pdf.BytesPerPixel);
                    bool gap = (pdfColor >> 24 & 0xFF) == 0;
                    if (!(gap && settings.IgnoreGaps))
                    {
                        if (gap)
                            pdfColor = -1;
                        int referenceColor = ReadArgb(referenceLine, reference.BytesPerPixel);
                        if (Difference(referenceColor, pdfColor, lightTolerance) > colorTolerance)
                            defects[y * intersection.Width + x] = 1;
                    }

                    referenceLine += reference.BytesPerPixel;
                    pdfLine += pdf.BytesPerPixel;
                }
            });

            return defects;
        }

        /// <summary>
        /// Difference of two colours from 0 to 1. A change of brightness up to lightTolerance
        /// (0..255) is taken off first: in grey the brightness difference is reduced by it, in colour
        /// the mean channel difference. Example in grey: 100 against 140 with a light tolerance of 25
        /// gives 15 / 255.
        /// </summary>
        private double Difference(int reference, int pdf, double lightTolerance)
        {
            int dr = (reference >> 16 & 0xFF) - (pdf >> 16 & 0xFF);
            int dg = (reference >> 8 & 0xFF) - (pdf >> 8 & 0xFF);
            int db = (reference & 0xFF) - (pdf & 0xFF);

            if (settings.CompareGrey)
            {
                double grey = 0.299 * dr + 0.587 * dg + 0.114 * db;
                return Math.Max(0, Math.Abs(grey) - lightTolerance) / 255;
            }

            double light = Math.Max(-lightTolerance, Math.Min(lightTolerance, (dr + dg + db) / 3.0));
            double r = dr - light, g = dg - light, b = db - light;
            return Math.Sqrt(r * r + g * g + b * b) / (255 * Math.Sqrt(3));
        }

        /// <summary>
        /// Takes away the defects smaller than a square of size pixels: an opening, i.e. shrinking
        /// every defect by the square and growing what is left by it again.
        /// </summary>
        private static void RemoveSmallDefects(byte[] defects, Size area, int size)
        {
            int radius = size / 2;
            if (radius < 1)
                return;

            var scratch = new byte[defects.Length];
            Spread(defects, scratch, area, radius, true);
            Spread(defects, scratch, area, radius, false);
        }

        /// <summary>
        /// One erosion (all) or dilation (any) with a square of 2 * radius + 1 pixels, rows then
        /// columns; near the border only the part inside counts.
        /// </summary>
        private static void Spread(byte[] mask, byte[] scratch, Size area, int radius, bool all)
        {
            for (int y = 0; y < area.Height; y++)
                Window(mask, y * area.Width, 1, scratch, area.Width, radius, all);
            for (int x = 0; x < area.Width; x++)
                Window(scratch, x, area.Width, mask, area.Height, radius, all);
        }

        private static void Window(byte[] from, int start, int step, byte[] to, int count, int radius, bool all)
        {
            int set = 0;
            for (int i = 0; i < radius && i < count; i++)
                set += from[start + i * step];

            for (int i = 0; i < count; i++)
            {
                if (i + radius < count)
                    set += from[start + (i + radius) * step];
                if (i - radius - 1 >= 0)
                    set -= from[start + (i - radius - 1) * step];

                int inside = Math.Min(count - 1, i + radius) - Math.Max(0, i - radius) + 1;
                to[start + i * step] = (byte)((all ? set == inside : set > 0) ? 1 : 0);
            }
        }

        /// <summary>
        /// Inside the intersection: a defect takes the error colour; a gap that is ignored shows
        /// the reference; otherwise the PDF is blended over the reference with the selected
        /// opacity, or, on white, the reference is faded to white by it.
        /// </summary>
        private unsafe void DrawInsidePdf(ImagePointer reference, ImagePointer pdf, ImagePointer destination, Rectangle intersection, byte[] defects)
        {
            double alpha = settings.SelectedOpacity;
            double transparency = 1 - alpha;
            bool onWhite = settings.ErrorsOnWhite;
            int errorColor = Color.FromArgb(255, settings.ErrorColor).ToArgb();
            Color white = Color.White;

            Parallel.For(0, intersection.Height, y =>
            {
                byte* referenceLine = reference.GetLocationPointer(new Point(intersection.Left, intersection.Top + y));
                byte* pdfLine = pdf.GetLocationPointer(new Point(intersection.Left, intersection.Top + y));
                byte* destLine = destination.GetLocationPointer(new Point(intersection.Left, intersection.Top + y));
                for (int x = 0; x < intersection.Width; x++)
                {
                    int referenceColor = ReadArgb(referenceLine, reference.BytesPerPixel);
                    int pdfColor = ReadArgb(pdfLine, pdf.BytesPerPixel);
                    int result;
                    if (defects != null && defects[y * intersection.Width + x] != 0)
                        result = errorColor;
                    else if (onWhite)
                        result = ImageTask.CalculateOverlayPixel(Color.FromArgb(referenceColor), white, alpha, transparency).ToArgb();
                    else if (settings.IgnoreGaps && (pdfColor >> 24 & 0xFF) == 0)
                        result = referenceColor | unchecked((int)0xFF000000);
                    else
                        result = ImageTask.CalculateOverlayPixel(Color.FromArgb(referenceColor), Color.FromArgb(pdfColor), alpha, transparency).ToArgb();

                    *(int*)destLine = result;
                    referenceLine += reference.BytesPerPixel;
                    pdfLine += pdf.BytesPerPixel;
                    destLine += destination.BytesPerPixel;
                }
            });
        }

        /// <summary>
        /// Outside the intersection (all of the image when it is empty) the reference is copied,
        /// or faded to white with the selected opacity.
        /// </summary>
        private unsafe void DrawOutsidePdf(ImagePointer reference, ImagePointer destination, Rectangle intersection, Size size, bool onWhite)
        {
            double alpha = settings.SelectedOpacity;
            double transparency = 1 - alpha;
            Color white = Color.White;

            Parallel.For(0, size.Height, y =>
            {
                byte* referenceLine = reference.GetLocationPointer(new Point(0, y));
                byte* destLine = destination.GetLocationPointer(new Point(0, y));
                bool rowCrossesPdf = y >= intersection.Top && y < intersection.Bottom;
                for (int x = 0; x < size.Width; x++)
                {
                    if (!(rowCrossesPdf && x >= intersection.Left && x < intersection.Right))
                    {
                        int referenceColor = ReadArgb(referenceLine, reference.BytesPerPixel);
                        *(int*)destLine = onWhite
                            ? ImageTask.CalculateOverlayPixel(Color.FromArgb(referenceColor), white, alpha, transparency).ToArgb()
                            : referenceColor | unchecked((int)0xFF000000);
                    }

                    referenceLine += reference.BytesPerPixel;
                    destLine += destination.BytesPerPixel;
                }
            });
        }

        /// <summary>
        /// A pixel as ARGB; a grey byte g is the opaque colour (g, g, g).
        /// </summary>
        private static unsafe int ReadArgb(byte* pixel, int bytesPerPixel)
        {
            if (bytesPerPixel == 1)
                return unchecked((int)0xFF000000) | (*pixel << 16) | (*pixel << 8) | *pixel;
            return *(int*)pixel;
        }
    }
}
