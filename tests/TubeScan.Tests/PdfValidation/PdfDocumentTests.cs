/*
 * Builds small PDFs in memory with PdfSharp and checks how PdfDocument renders them, using a
 * LocationSettings whose transformation settings map one PDF point to one pixel. The first test
 * reads a page bitmap through CroppedImage before and after LabelRectPX is set. The second lays a
 * die cut's outline over the page. The third enables and copies pages, then has ImageContainerList
 * place one image per copy. Each check samples pixel brightness or compares rectangles.
 */
using System.Drawing;
using System.IO;
using System.Linq;
using JalbeNix.PdfValidation.PdfHandling;
using JalbeNix.PdfValidation.PdfPageImageHandling;
using PdfSharp.Drawing;
using Xunit;

namespace TubeScan.Tests.PdfValidation
{
    /// <summary>
    /// A job's PDF in the validation (part 010): its pages rendered at the overlay's resolution
    /// and laid side by side over the camera reference.
    /// </summary>
    public class PdfDocumentTests
    {
        /// <summary>
        /// Two pages of 2 x 1 inch; the left half of the first page is black.
        /// </summary>
        private static MemoryStream TwoPagePdf()
        {
            // 144 x 72 points is 2 x 1 inch at 72 points per inch, so the 72-point black square on
            // the first page fills its left half; the second page stays blank.
            var pdf = new PdfSharp.Pdf.PdfDocument();
            for (int i = 0; i < 2; i++)
            {
                var page = pdf.AddPage();
                page.Width = XUnit.FromPoint(144);
                page.Height = XUnit.FromPoint(72);
                if (i == 0)
                {
                    using (XGraphics graphics = XGraphics.FromPdfPage(page))
                    {
                        graphics.DrawRectangle(XBrushes.Black, 0, 0, 72, 72);
                    }
                }
            }
            var stream = new MemoryStream();
            // The stream is rewound so the reader starts at the PDF header rather than at the end
            // of what was just written.
            pdf.Save(stream, false);
            stream.Position = 0;
            return stream;
        }

        [Fact]
        public void PagesRenderAtTheOverlayResolutionAndTheLabelRectangleCropsThem()
        {
            // The rendered size below bears out one pixel per point: a 144 x 72 point page becomes
            // a 144 x 72 pixel bitmap.
            var overlay = new LocationSettings(25.4 / 72, 0, false, 1, 1, 0);
            using (var document = new PdfDocument(TwoPagePdf(), "job.pdf", overlay.TransformationSettings))
            {
                Bitmap page = document.Pages[0].CroppedImage;
                Assert.Equal(new Size(144, 72), page.Size);
                // Pixel (20, 36) lies inside the black square, which covers x 0 to 71; pixel (120,
                // 36) lies in the blank right half.
                Assert.True(page.GetPixel(20, 36).GetBrightness() < 0.2);
                Assert.True(page.GetPixel(120, 36).GetBrightness() > 0.8);

                // After the label rectangle is set, the same page is returned cropped to it. Label
                // pixel (5, 10) is page pixel (65, 20), inside the black square; label pixel (35,
                // 10) is page pixel (95, 20), past x 72 and so white.
                document.LabelRectPX = new Rectangle(60, 10, 40, 20);
                Bitmap label = document.Pages[0].CroppedImage;
                Assert.Equal(new Size(40, 20), label.Size);
                Assert.True(label.GetPixel(5, 10).GetBrightness() < 0.2);
                Assert.True(label.GetPixel(35, 10).GetBrightness() > 0.8);
            }
        }

        [Fact]
        public void ADieCutLaysOnlyItsOutlineOverThePage()
        {
            var overlay = new LocationSettings(25.4 / 72, 0, false, 1, 1, 0);
            var pdf = new PdfSharp.Pdf.PdfDocument();
            var page = pdf.AddPage();
            page.Width = XUnit.FromPoint(144);
            page.Height = XUnit.FromPoint(72);
            using (XGraphics graphics = XGraphics.FromPdfPage(page))
            {
                // The rectangle's right edge is at x 10 + 124 = 134, and the 4-point pen straddles
                // it. Pixel (134, 36) therefore lands on the blue stroke.
                graphics.DrawRectangle(new XPen(XColors.Blue, 4), 10, 10, 124, 52);
            }
            var dieCutFile = new MemoryStream();
            pdf.Save(dieCutFile, false);
            dieCutFile.Position = 0;
            using (var document = new PdfDocument(TwoPagePdf(), "job.pdf", overlay.TransformationSettings))
            using (var dieCut = new PdfDocument(dieCutFile, "diecut.pdf", overlay.TransformationSettings))
            {
                // As the validation window loads a die cut.
                dieCut.BackgroundColor = Color.Transparent;
                // The transparent background has to be set before the die cut is attached, so that
                // only its stroke covers the page. The black square at (36, 36) and the white area
                // at (120, 36) stay visible through it.
                document.SetDieCut(dieCut);

                Bitmap image = document.Pages[0].CroppedImage;
                Assert.True(image.GetPixel(36, 36).GetBrightness() < 0.2);
                Assert.True(image.GetPixel(120, 36).GetBrightness() > 0.8);
                Color outline = image.GetPixel(134, 36);
                Assert.True(outline.B > 200 && outline.R < 50, outline.ToString());
            }
        }

        [Fact]
        public void EachCopyOfAnEnabledPageIsPlacedRightOfTheOthers()
        {
            var overlay = new LocationSettings(25.4 / 72, 0, false, 1, 1, 0);
            using (var document = new PdfDocument(TwoPagePdf(), "job.pdf", overlay.TransformationSettings))
            {
                int changes = 0;
                // Setting Enabled and then CopyCount each raise DocumentChanged once, which gives
                // the count of 2 checked below.
                document.DocumentChanged += d => changes++;
                var images = new ImageContainerList(overlay);

                Assert.True(document.Pages[0].Enabled);
                Assert.False(document.Pages[1].Enabled);
                document.Pages[1].Enabled = true;
                document.Pages[1].CopyCount = 2;
                images.UpdateDocument(document, null);

                Assert.Equal(2, changes);
                // Page numbers are zero-based. Page 0 appears once, and page 1 appears twice
                // because of its copy count of 2.
                Assert.Equal(new[] { 0, 1, 1 }, images.Images.Select(i => i.Page.PageNumber));
                Assert.Equal(images.Images[0].DestRect.Right, images.Images[1].AbsoluteOffset.X);
                Assert.Equal(images.Images[1].DestRect.Right, images.Images[2].AbsoluteOffset.X);
                // The hit test at one pixel inside the third image's top-left corner must return
                // that image and not its left neighbour, whose right edge is where the third image
                // starts.
                Assert.Same(images.Images[2], images.GetImageFromPoint(new Point(images.Images[2].DestRect.Left + 1, images.Images[2].DestRect.Top + 1)));
            }
        }
    }
}
