using System;
using System.Collections.Generic;
using System.Drawing;
using System.Linq;
using JalbeNix.PdfValidation.PdfHandling;
using NLog;
using Image = Brilato.Core.ImageProcessing.Image;

namespace JalbeNix.PdfValidation.PdfPageImageHandling
{
    /// <summary>
    /// The page images of the loaded documents laid over the camera reference: every enabled page
    /// of a document, CopyCount times. New images are placed to the right of the ones already
    /// there; the first one starts at the shared offset of the location settings. The list order
    /// is the drawing order, so a later image covers an earlier one.
    /// </summary>
    public class ImageContainerList
    {
        private static Logger logger = LogManager.GetCurrentClassLogger();

        private readonly LocationSettings settings;
        private readonly List<ImageContainerPdf> images = new List<ImageContainerPdf>();

        /// <summary>
        /// Creates an empty list that places its first image at the offset of the given settings.
        /// </summary>
        public ImageContainerList(LocationSettings settings)
        {
            this.settings = settings;
        }

        /// <summary>
        /// The images in drawing order.
        /// </summary>
        public ImageContainerPdf[] Images => images.ToArray();

        /// <summary>
        /// Width of the widest and height of the highest image, in pixels.
        /// </summary>
        public Size MaxDimensions
        {
            get
            {
                var rects = images.Select(img => img.DestRect).ToArray();
                return new Size(rects.Select(r => r.Width).DefaultIfEmpty(0).Max(), rects.Select(r => r.Height).DefaultIfEmpty(0).Max());
            }
        }

        /// <summary>
        /// Removes all images.
        /// </summary>
        public void Clear()
        {
            images.Clear();
        }

        /// <summary>
        /// Removes the images of the document's pages.
        /// </summary>
        public void RemoveDocument(PdfDocument document)
        {
            images.RemoveAll(img => img.Page.Document == document);
        }

        /// <summary>
        /// Brings the document's images in line with its pages: an image for each copy of each
        /// enabled page. Images that stay keep their place; images of pages or copies no longer
        /// shown are removed; new ones are added behind the others. Images without a target size
        /// get the reference's size (none while there is no reference). All images of the document
        /// then take their page's current image.
        /// </summary>
        public void UpdateDocument(PdfDocument document, Image referenceImage)
        {
            var targetSize = referenceImage == null ? Size.Empty : new Size(referenceImage.Width, referenceImage.Height);

            var wanted = new List<Tuple<PdfPage, int>>();
            foreach (var page in document.Pages ?? new PdfPage[0])
            {
                if (!page.Enabled)
                    continue;

                for (int copy = 0; copy < page.CopyCount; copy++)
                {
                    wanted.Add(Tuple.Create(page, copy));
                }
            }

            images.RemoveAll(img => img.Page.Document == document && !wanted.Any(w => w.Item1 == img.Page && w.Item2 == img.Copy));

            foreach (var img in images)
            {
                if (img.TargetSize.IsEmpty)
                    img.TargetSize = targetSize;

                if (img.Page.Document == document)
                    img.Refresh();
            }

            foreach (var w in wanted)
            {
                if (images.Any(img => img.Page == w.Item1 && img.Copy == w.Item2))
                    continue;

                var added = new ImageContainerPdf(w.Item1, w.Item2, targetSize);
                if (!added.Refresh())
                {
                    logger.Warn("Page {0} of {1} has no image to place", w.Item1.PageNumber, document.FileName);
                }

                if (images.Count == 0)
                {
                    added.RelativeOffset = settings.RelativeOffset;
                }
                else
                {
                    // Next to the rightmost image, tops aligned.
                    var rightmost = images.Select(i => i.DestRect).OrderBy(r => r.Right).Last();
                    added.AbsoluteOffset = new Point(rightmost.Right, rightmost.Top);
                }

                images.Add(added);
            }
        }

        /// <summary>
        /// The topmost image covering the point (overlay pixels), or null.
        /// </summary>
        public ImageContainerPdf GetImageFromPoint(Point point)
        {
            return images.LastOrDefault(img => img.DestRect.Contains(point));
        }

        /// <summary>
        /// Draws all images into the bitmap. The intersection is the bitmap's part covered by the
        /// bounding box of the images. Without ignoreGaps that box is first filled white, so gaps
        /// between the pages compare as white paper; with it they stay as they are (transparent).
        /// Returns false when a page could not be drawn; the others are drawn all the same.
        /// </summary>
        public bool DrawTo(Bitmap bitmap, bool ignoreGaps, out Rectangle intersection)
        {
            bool success = true;
            intersection = Rectangle.Empty;

            foreach (var img in images)
            {
                if (!img.Refresh())
                {
                    logger.Warn("No image of page {0} of {1}", img.Page.PageNumber, img.Page.Document.FileName);
                    success = false;
                }
            }

            var rects = images.Select(img => img.DestRect).Where(r => r.Width > 0 && r.Height > 0).ToArray();
            if (rects.Length != 0)
            {
                var bounds = rects.Aggregate(Rectangle.Union);
                intersection = Rectangle.Intersect(bounds, new Rectangle(Point.Empty, bitmap.Size));
            }

            using (var graphics = Graphics.FromImage(bitmap))
            {
                graphics.CompositingMode = System.Drawing.Drawing2D.CompositingMode.SourceOver;
                graphics.InterpolationMode = System.Drawing.Drawing2D.InterpolationMode.NearestNeighbor;

                if (!ignoreGaps && !intersection.IsEmpty)
                {
                    graphics.FillRectangle(Brushes.White, intersection);
                }

                foreach (var img in images)
                {
                    try
                    {
                        img.DrawTo(graphics);
                    }
                    catch (Exception e)
                    {
                        logger.Warn(e, "Couldn't draw page {0} of {1}", img.Page.PageNumber, img.Page.Document.FileName);
                        success = false;
                    }
                }
            }

            return success;
        }

        /// <summary>
        /// Lays all images side by side, tops aligned, the row centred in the given size (the
        /// reference). With a single image its offset becomes zero, and so does the shared one.
        /// </summary>
        public void CenterAll(Size size)
        {
            int totalWidth = images.Sum(img => img.DestRect.Width);
            int x = (size.Width - totalWidth) / 2;
            int rowHeight = images.Select(img => img.DestRect.Height).DefaultIfEmpty(0).Max();
            int y = (size.Height - rowHeight) / 2;

            foreach (var img in images)
            {
                var width = img.DestRect.Width;
                img.TargetSize = size;
                img.AbsoluteOffset = new Point(x, y);
                x += width;
            }

            if (images.Count == 1)
            {
                settings.RelativeOffset = images[0].RelativeOffset;
            }
        }

        /// <summary>
        /// Moves all images by the given pixels.
        /// </summary>
        public void MoveAllOffsets(int x, int y)
        {
            foreach (var img in images)
            {
                img.MoveOffset(x, y);
            }
        }
    }
}
