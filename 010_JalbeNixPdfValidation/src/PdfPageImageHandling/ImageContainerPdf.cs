using System;
using System.Drawing;
using JalbeNix.PdfValidation.PdfHandling;
using NLog;
using Image = Brilato.Core.ImageProcessing.Image;

namespace JalbeNix.PdfValidation.PdfPageImageHandling
{
    /// <summary>
    /// One copy of one pdf page placed over the camera reference. The page image is centred in
    /// TargetSize (the reference size) and then shifted by RelativeOffset, so a page whose size
    /// changes (stretch, rotation) keeps its centre in place.
    /// </summary>
    public class ImageContainerPdf
    {
        /// <summary>
        /// An edge that ends a drag at most this many pixels from an edge of the reference is
        /// docked onto it.
        /// </summary>
        private const int DockDistancePX = 10;

        private static Logger logger = LogManager.GetCurrentClassLogger();

        private Bitmap image;
        private Size imageSize;
        /// <summary>
        /// The document's label rectangle the current image was cropped with. A new one means the
        /// page was cropped again (see Refresh).
        /// </summary>
        private Rectangle croppedWith;

        /// <summary>
        /// Creates the container of one copy of a page.
        /// </summary>
        /// <param name="page">the page shown</param>
        /// <param name="copy">0-based number of this copy of the page</param>
        /// <param name="targetSize">size of the area the image is centred in</param>
        internal ImageContainerPdf(PdfPage page, int copy, Size targetSize)
        {
            Page = page;
            Copy = copy;
            TargetSize = targetSize;
            croppedWith = page.Document.LabelRectPX;
        }

        /// <summary>
        /// The page shown.
        /// </summary>
        public PdfPage Page { get; }

        /// <summary>
        /// 0-based number of this copy of the page.
        /// </summary>
        internal int Copy { get; }

        /// <summary>
        /// Size of the area the image is centred in, the size of the camera reference.
        /// </summary>
        public Size TargetSize { get; set; }

        /// <summary>
        /// Shift in pixels from the centred place.
        /// </summary>
        public Point RelativeOffset { get; set; }

        /// <summary>
        /// Top left corner of the image in overlay pixels: for example a 100x50 image in a 1000x500
        /// target with offset (10,-5) lies at (460,220).
        /// </summary>
        public Point AbsoluteOffset
        {
            get
            {
                return new Point((TargetSize.Width - imageSize.Width) / 2 + RelativeOffset.X,
                    (TargetSize.Height - imageSize.Height) / 2 + RelativeOffset.Y);
            }
            internal set
            {
                var centred = AbsoluteOffset;
                RelativeOffset = new Point(RelativeOffset.X + value.X - centred.X, RelativeOffset.Y + value.Y - centred.Y);
            }
        }

        /// <summary>
        /// The point of the image that stays in place when it is transformed, its centre, in image
        /// pixels.
        /// </summary>
        public Point AnchorPoint => new Point(imageSize.Width / 2, imageSize.Height / 2);

        /// <summary>
        /// Area the image covers in overlay pixels.
        /// </summary>
        public Rectangle DestRect => new Rectangle(AbsoluteOffset, imageSize);

        /// <summary>
        /// Moves the image by the given pixels.
        /// </summary>
        public void MoveOffset(int x, int y)
        {
            RelativeOffset = new Point(RelativeOffset.X + x, RelativeOffset.Y + y);
        }

        /// <summary>
        /// Takes the current image of the page. When the document got a new label rectangle
        /// (scissors), the image is placed so the cut corner stays where it was: the document's
        /// labelDeltaPX is the distance from the old image corner to the new one. Returns false
        /// when the page has no image.
        /// </summary>
        internal bool Refresh()
        {
            Bitmap bitmap;
            try
            {
                bitmap = Page.CroppedImage;
            }
            catch (Exception e)
            {
                logger.Warn(e, "Couldn't get image of page {0} of {1}", Page.PageNumber, Page.Document.FileName);
                bitmap = null;
            }

            if (bitmap == null)
            {
                image = null;
                return false;
            }

            var labelRect = Page.Document.LabelRectPX;
            if (labelRect != croppedWith)
            {
                var delta = Page.Document.labelDeltaPX;
                var corner = AbsoluteOffset;
                imageSize = bitmap.Size;
                AbsoluteOffset = new Point(corner.X + delta.X, corner.Y + delta.Y);
                croppedWith = labelRect;
            }

            image = bitmap;
            imageSize = bitmap.Size;
            return true;
        }

        /// <summary>
        /// Draws the image taken by the last Refresh 1:1 at its place. Returns false when there is
        /// none.
        /// </summary>
        internal bool DrawTo(Graphics graphics)
        {
            if (image == null)
                return false;

            // Source and destination of the same pixel size, so the bitmap's dpi does not scale it.
            graphics.DrawImage(image, DestRect, new Rectangle(Point.Empty, imageSize), GraphicsUnit.Pixel);
            return true;
        }

        /// <summary>
        /// Shift that docks the image onto the reference: on each axis the image edge nearest to the
        /// same edge of the reference snaps onto it, when it is at most DockDistancePX away. For
        /// example a left edge at x = 4 gives (-4, 0). Zero without a reference.
        /// </summary>
        public System.Windows.Vector GetDockImageVector(Image referenceImage)
        {
            if (referenceImage == null)
                return new System.Windows.Vector();

            var rect = DestRect;
            return new System.Windows.Vector(
                DockShift(rect.Left, rect.Right, referenceImage.Width),
                DockShift(rect.Top, rect.Bottom, referenceImage.Height));
        }

        private static int DockShift(int start, int end, int length)
        {
            int[] shifts = { -start, length - end };
            int best = 0;
            bool found = false;
            foreach (var shift in shifts)
            {
                if (Math.Abs(shift) <= DockDistancePX && (!found || Math.Abs(shift) < Math.Abs(best)))
                {
                    best = shift;
                    found = true;
                }
            }
            return best;
        }
    }
}
