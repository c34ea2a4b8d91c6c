/*
 * Represents one page of a PdfDocument. It holds user-facing state (Enabled, CopyCount) and a
 * lazily built image pipeline of three stages. First the document renders the page. Then the
 * render is flipped, rotated and stretched according to the document's transformation settings,
 * and the result is cropped to the document's label rectangle. Each stage is cached in its own
 * field and built when CroppedImage is first read. The document's ReRender event clears the stages
 * from a given point onward and raises "CroppedImage" so listeners fetch a fresh image. Failed
 * transforms or crops are logged and give null, which is not cached and is retried on the next
 * read.
 */
using System;
using System.Drawing;
using System.Drawing.Imaging;
using ImageUI.WpfControls;
using NLog;
using System.ComponentModel;

namespace JalbeNix.PdfValidation.PdfHandling
{
    /// <summary>
    /// represents a pdf page
    /// </summary>
    public class PdfPage : IPdfElement
    {
        /// <summary>
        /// Used both as the index into the document's pages and as the argument to
        /// Document.RenderPage.
        /// </summary>
        readonly int pageNumber;       // The number of this page, 0-based, i.e. first page is page 0
        private bool enabled;
        private int copyCount;

        public readonly PdfDocument Document;

        private Bitmap transformedImage;
        private Bitmap renderedImage;
        private Bitmap croppedImage;

        /// <summary>
        /// Whether this page is enabled or not
        /// </summary>
        public bool Enabled
        {
            get { return enabled; }
            set
            {
                enabled = value;
                PropertyChanged(this, new PropertyChangedEventArgs("Enabled"));
            }
        }

		/// <summary>
		/// Seitenzahl für das pdf-seiten label
		/// </summary>
		public string Name
        {
            // The label is looked up again on every read.
            get { return Document.pdfDocument.Pages[pageNumber].GetLabel(Document.pdfDocument); }
        }
        
        /// <summary>
        /// Number of copies of this page
        /// </summary>
        public int CopyCount
        {
            get { return copyCount; }
            set
            {
                copyCount = value;
                PropertyChanged(this, new PropertyChangedEventArgs("CopyCount"));
            }
        }

		/// <summary>
		/// Returns the 0-based number of this page
		/// </summary>
		public int PageNumber
        {
            get { return pageNumber; }
        }

        /// <inheritdoc />
        public event PropertyChangedEventHandler PropertyChanged = new PropertyChangedEventHandler((a, b) => { });

        /// <summary>
        /// Creates an instance of Page
        /// </summary>
        /// <param name="document"></param>
        /// <param name="page"></param>
        internal PdfPage(PdfDocument document, int page)
        {
            pageNumber = page;
            copyCount = 1;
            Document = document;
            // The document's event keeps a reference to this page for as long as it is subscribed.
            document.ReRender += OnReRender;
            // Only the first page starts enabled.
            enabled = page == 0;
            copyCount = 1;
        }

        /// <summary>
        /// The modes are cumulative from the first stage: All clears all three, Transform keeps the
        /// raw render, and Crop clears only the crop. None returns without raising a notification.
        /// </summary>
        private void OnReRender(PageRenderMode renderMode)
        {
            switch (renderMode)
            {
                case PageRenderMode.None:
                    return;
                case PageRenderMode.All:
                    renderedImage = null;
                    transformedImage = null;
                    croppedImage = null;
                    break;
                case PageRenderMode.Transform:
                    transformedImage = null;
                    croppedImage = null;
                    break;
                case PageRenderMode.Crop:
                    croppedImage = null;
                    break;
            }

            PropertyChanged(this, new PropertyChangedEventArgs("CroppedImage"));
        }

        /// <summary>
        /// Works from the cached render, so a change to the transform settings does not cause the
        /// page to be rendered again.
        /// </summary>
        private Bitmap Image
        {
            get
            {
                if (transformedImage == null)
                {
                    transformedImage = TransformImage(RenderedImage);
                }

                return transformedImage;
            }
        }


        internal Bitmap RenderedImage
        {
            get
            {
                if (renderedImage == null)
                {
                    renderedImage = Document.RenderPage(pageNumber);
                }

                return renderedImage;
            }
        }


        /// <summary>
        /// Return the image of the page
        /// </summary>
        public Bitmap CroppedImage
        {
            get
            {
                if (croppedImage == null)
                {
                    croppedImage = CropImage(Image);
                }

                return croppedImage;
            }
        }


        /// <summary>
        /// Is this page available
        /// </summary>
        public bool Available
        {
            get { return true; }
        }



        /// <summary>
        /// Cuts the document's label rectangle, given in page pixels, out of the transformed page.
        /// The output always has the size of the full rectangle, and any part that lies outside the
        /// page stays transparent. For example, on a 1000x800 page a label rectangle of
        /// (900,100,200,300) clips to (900,100,100,300). That is drawn at (0,0) in a 200x300
        /// result, so only the left 100 pixels are filled.
        /// </summary>
        private Bitmap CropImage(Bitmap bmp)
        {
            if (bmp == null)
            {
                return null;
            }

            try
            {
                System.Drawing.Rectangle pageContentRect = new System.Drawing.Rectangle(0, 0, bmp.Width, bmp.Height);
                System.Drawing.Rectangle columnRect = Document.LabelRectPX;
                System.Drawing.Rectangle resultRect = columnRect;
                resultRect.Intersect(pageContentRect);

                System.Drawing.Rectangle columnInVendor = resultRect;
                columnInVendor.Offset(-columnRect.Left, -columnRect.Top);

                // When the rectangle has no overlap with the page, the whole page is used and the
                // document's label rectangle is cleared.
                if (resultRect.IsAreaEmpty())
                {
                    columnRect = pageContentRect;
                    resultRect = pageContentRect;
                    columnInVendor = pageContentRect;

                    Document.ClearLabelRect();

                }

                Bitmap result = new Bitmap(columnRect.Width, columnRect.Height, PixelFormat.Format32bppArgb);

                using (System.Drawing.Graphics graphics = System.Drawing.Graphics.FromImage(result))
                {
                    // The source and target rectangles are the same size, so the pixels are copied
                    // without scaling.
                    graphics.DrawImage(bmp, new System.Drawing.Rectangle(columnInVendor.Left, columnInVendor.Top, columnInVendor.Width, columnInVendor.Height), new System.Drawing.Rectangle(resultRect.Left, resultRect.Top, resultRect.Width, resultRect.Height), GraphicsUnit.Pixel);
                }

                return result;

            }
            catch (Exception e)
            {
                logger.Warn(e, "Error cropping rendered pdf to column width: {0}", Document?.FileName);
                return null;
            }
        }

        private static Logger logger = LogManager.GetCurrentClassLogger();

        /// <summary>
        /// Applies the flip first and the rotation second. The order matters, because flipping and
        /// then rotating by 90 gives a different result from the reverse. Rotation values other
        /// than 0, 90, 180 and 270 match no case and leave the image unrotated.
        /// </summary>
        private Bitmap TransformImage(Bitmap img)
        {
            if(img == null)
            {
                return null;
            }

            Size size = new Size();

            try
            {
                // RotateFlip works in place, so a clone keeps the cached render unchanged. The
                // clone is disposed once the scaled copy has been made.
                using (Bitmap transformedImage1 = (Bitmap)img.Clone())
                {
                    if (Document.transformationSettings.Flipped)
                    {
                        transformedImage1.RotateFlip(RotateFlipType.RotateNoneFlipX);
                    }

                    switch (Document.transformationSettings.Rotation)
                    {
                        case 90:
                            transformedImage1.RotateFlip(RotateFlipType.Rotate90FlipNone);
                            break;
                        case 180:
                            transformedImage1.RotateFlip(RotateFlipType.Rotate180FlipNone);
                            break;
                        case 270:
                            transformedImage1.RotateFlip(RotateFlipType.Rotate270FlipNone);
                            break;
                        case 0:
                            break;
                    }

                    // The stretch applies to the rotated dimensions. For example, 800x600 rotated
                    // by 90 becomes 600x800, and a horizontal stretch of 1.5 gives 900x800.
                    size = new Size(
                        (int)Math.Round(transformedImage1.Width * Document.transformationSettings.HorizontalStretch),
                        (int)Math.Round(transformedImage1.Height * Document.transformationSettings.VerticalStretch));

                    return new Bitmap(transformedImage1, size);
                }
            }
            catch (Exception e)
            {
                // If the failure comes before size is computed, the logged target size is 0x0.
                logger.Warn(e, "Couldn't transform source bitmap({0}x{1}) to bitmap({2}x{3}) rotated by {4}: {5}", img?.Width, img?.Height, size.Width, size.Height, Document?.transformationSettings?.Rotation, Document?.FileName);
                return null;
            }
        }
    }
}
