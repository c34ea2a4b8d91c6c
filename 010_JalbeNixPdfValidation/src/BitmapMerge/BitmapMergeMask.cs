/*
 * Blends a reference image with a rendered PDF composite into a destination image and copies or
 * whitens the rest of the image, using raw pointers and one parallel task per row. Merge stores
 * the settings that the blend helpers read later, so it has to run first. When no composite is
 * given, the reference bytes are copied straight into the destination. Otherwise the intersection
 * rectangle is blended pixel by pixel, and the four strips around it are filled from the reference
 * afterwards.
 */
using System;
using Brilato.Core.ImageProcessing;
using System.Drawing;
using TubeContracts.Imaging;
using Image = Brilato.Core.ImageProcessing.Image;

namespace JalbeNix.PdfValidation.BitmapMerge
{
    public class BitmapMergeMask
    {
        /// <summary>
        /// Written by each Merge call and read inside the per-row lambdas of the blend and strip
        /// helpers.
        /// </summary>
        DifferenceMarkerSettings settings;

        public object GetDefaults()
        {
            return new DifferenceMarkerSettings();
        }

        public void Merge(Brilato.Core.ImageProcessing.Image referenceImage, Brilato.Core.ImageProcessing.Image pdfComposite, WpfImage destImage, Rectangle intersection, DifferenceMarkerSettings settings, bool doShowDefects)
        {
            this.settings = settings;
            Size size = new Size(referenceImage.Width, referenceImage.Height);
            doShowDefects &= pdfComposite is not null;
            doShowDefects &= settings.InspectionEnabled;

            FloodFillOptimized fillerOptimized = new FloodFillOptimized(new Point(0, 0), 0x00);


            // The three pointer wrappers are disposed in reverse order when the block ends. The
            // overlay wrapper stays null when there is no composite.
            using(var reference = new ImagePointer(referenceImage))
                using (var overlay = pdfComposite is null ? null : new ImagePointer(pdfComposite))
                    using(var destination = new ImagePointer(destImage))
                    {
                        if (pdfComposite is null)
                        {
                            // The copy length is the reference stride times the height, so the
                            // destination must have at least the reference's byte layout.
                            ImageTask.CopyImageData(reference.Pointer, destination.Pointer, reference.ImageStride * size.Height);
                        }
                        else
                        {
                            ApplyDiffMask8bppWithoutDefects(reference, overlay, destination, intersection, size, settings.ErrorsOnWhite);
                        }
                    }
        }

        /// <summary>
        /// Reuses a buffer of the right size after filling it with 0xFF. A buffer of another size
        /// is disposed, and a null or disposed buffer is replaced by a new image of the requested
        /// size.
        /// </summary>
        private void CreateBufferIfRequired(ref Image input, Size size)
        {
            bool createBuffer = true;
            if(input is not null)
            {
                if(input.Width == size.Width && input.Height == size.Height)
                {
                    input.Clear(0xFF);
                    createBuffer = false;
                }
                else
                    input.Dispose();
            }

            if(createBuffer)
                input = new Image(size.Width, size.Height);
        }

        public unsafe void ApplyDiffMask8bppWithoutDefects(ImagePointer reference, ImagePointer pdfComposite, ImagePointer destination, Rectangle intersection, Size size, bool onWhite)
        {
            // Gives the bytes of each row outside the intersection, assuming 4 bytes per pixel.
            // For example, width 1000 and an intersection from 100 to 900 give (100+1000-900)*4 =
            // 800. The line strides below then come to 800 + 800*4 = 4000, which is one full
            // 4-byte row.
            int diff = (intersection.Left + size.Width - intersection.Right) * 4;

            // Opacity is the weight of the overlay colour. The reference keeps the remaining 1 -
            // alpha.
            double alpha = settings.Opacity;
            double transparency = 1 - alpha;

            {
                Color white = Color.FromArgb(-1);
                int pdfLineStride = diff + (intersection.Right - intersection.Left) * pdfComposite.BytesPerPixel;
                int referenceLineStride = diff + (intersection.Right - intersection.Left) * reference.BytesPerPixel;
                int destLineStride = diff + (intersection.Right - intersection.Left) * destination.BytesPerPixel;
                int count = intersection.Bottom - intersection.Top;
                // In on-white mode the PDF pixels are not read. The reference is faded toward
                // white, so with alpha 0.25 a channel of 100 becomes 63.75 + 75 = 138 after
                // truncation.
                if (onWhite)
                {
                    double Alphax255 = 255 * alpha;
                    // Each row touches only its own bytes, so rows can be written in parallel
                    // without locking.
                    System.Threading.Tasks.Parallel.For(0, count, (y) =>
                    {
                        byte* referenceLine = reference.GetLocationPointer(intersection.Location) + (y * referenceLineStride);
                        byte* destLine = destination.GetLocationPointer(intersection.Location) + (y * destLineStride);
                        for (int x = intersection.Left; x < intersection.Right; x++)
                        {
                            *destLine = (byte)(Alphax255 + *referenceLine * transparency);
                            *(destLine + 1) = (byte)(Alphax255 + *(referenceLine + 1) * transparency);
                            *(destLine + 2) = (byte)(Alphax255 + *(referenceLine + 2) * transparency);
                            *(destLine + 3) = 255;

                            referenceLine += reference.BytesPerPixel;
                            destLine += destination.BytesPerPixel;
                        }
                        
                    });
                }
                else
                {
                    System.Threading.Tasks.Parallel.For(0, count, (y) =>
                    {
                        byte* pdfLine = pdfComposite.GetLocationPointer(intersection.Location) + (y * pdfLineStride);
                        byte* referenceLine = reference.GetLocationPointer(intersection.Location) + (y * referenceLineStride);
                        byte* destLine = destination.GetLocationPointer(intersection.Location) + (y * destLineStride);
                        for (int x = intersection.Left; x < intersection.Right; x++)
                        {
                            // With IgnoreGaps set, a composite pixel whose fourth byte is 0 leaves
                            // the reference pixel unchanged in all four bytes.
                            if (settings.IgnoreGaps && *(pdfLine + 3) == 0)
                            {
                                *(int*)destLine = *(int*)referenceLine;
                            }
                            else
                            {
                                *destLine = (byte)(*pdfLine * alpha + *referenceLine * transparency);
                                *(destLine + 1) = (byte)(*(pdfLine + 1) * alpha + *(referenceLine + 1) * transparency);
                                *(destLine + 2) = (byte)(*(pdfLine + 2) * alpha + *(referenceLine + 2) * transparency);
                                *(destLine + 3) = 255;
                            }

                            referenceLine += reference.BytesPerPixel;
                            pdfLine += pdfComposite.BytesPerPixel;
                            destLine += destination.BytesPerPixel;
                        }
                    });

                }
            }

            // The intersection covers only part of the frame, so the surrounding strips still need
            // their reference data.
            DrawOutsidePdf_optimized(reference, destination, intersection, size, onWhite, alpha, transparency);
        }

        /// <summary>
        /// A serial version of the strip fill. Per pixel it either overlays white through
        /// ImageTask.CalculateOverlayPixel or copies the 32-bit pixel. Both pointers step by the
        /// reference stride.
        /// </summary>
        private unsafe void DrawOutsidePdf(ImagePointer reference, ImagePointer destination, Rectangle intersection, Size size, bool onWhite, double alpha, double transparency)
        {

            // The top and bottom strips span the full width, and the left and right strips span
            // only the intersection's rows. Together with the intersection they tile the whole
            // image once.
            Rectangle[] rects = {
                new Rectangle(0,0,size.Width, intersection.Top),
                new Rectangle(0,intersection.Bottom,size.Width, size.Height - intersection.Bottom),
                new Rectangle(0,intersection.Top,intersection.Left, intersection.Height),
                new Rectangle(intersection.Right,intersection.Top,size.Width - intersection.Right, intersection.Height)
            };

            Color white = Color.FromArgb(-1);

            for (int i = 0; i < rects.Length; i++)
            {
                var rect = rects[i];
                byte* referenceRectStartAddress = reference.GetLocationPointer(rect.Location);
                byte* destiRectStartAddress = destination.GetLocationPointer(rect.Location);
                int lineOffset = reference.ImageStride;

                for (int y = rect.Top; y < rect.Bottom; y++)
                {
                    byte* referenceLine = referenceRectStartAddress;
                    byte* destLine = destiRectStartAddress;
                    for (int x = rect.Left; x < rect.Right; x++)
                    {
                        if (onWhite)
                            *(int*)destLine = ImageTask.CalculateOverlayPixel(Color.FromArgb(*(int*)referenceLine), white, alpha, transparency).ToArgb();
                        else
                            *(int*)destLine = *(int*)referenceLine;

                        referenceLine += reference.BytesPerPixel;
                        destLine += destination.BytesPerPixel;
                    }
                    referenceRectStartAddress += lineOffset;
                    destiRectStartAddress += lineOffset;
                }
            }
        }

        /// <summary>
        /// Fills the same four strips as DrawOutsidePdf, but row by row in parallel, with a
        /// whole-row memcpy in copy mode.
        /// </summary>
        private unsafe void DrawOutsidePdf_optimized(ImagePointer reference, ImagePointer destination, Rectangle intersection, Size size, bool onWhite, double alpha, double transparency)
        {

            Rectangle[] rects = {
                new Rectangle(0,0,size.Width, intersection.Top),
                new Rectangle(0,intersection.Bottom,size.Width, size.Height - intersection.Bottom),
                new Rectangle(0,intersection.Top,intersection.Left, intersection.Height),
                new Rectangle(intersection.Right,intersection.Top,size.Width - intersection.Right, intersection.Height)
            };

            Color white = Color.FromArgb(-1);

            for (int i = 0; i < rects.Length; i++)
            {
                var rect = rects[i];
                // A strip is empty when the intersection touches that edge, for example Top 0
                // gives a zero-height top strip, and such a strip is skipped.
                if(rect.Width == 0 || rect.Height == 0)
                    continue;
                byte* referenceLineAddress = reference.GetLocationPointer(rect.Location);
                byte* destLineAddress = destination.GetLocationPointer(rect.Location);
                // The reference stride is used for both images, so the destination rows must be
                // laid out like the reference rows.
                int lineOffset4Bpp = reference.ImageStride;
                int count = rect.Bottom - rect.Top;
                if (onWhite)
                {
                    // Uses the same white fade as the on-white blend, so the inside and outside of
                    // the intersection match in tone.
                    double Alphax255 = 255 * alpha;
                    System.Threading.Tasks.Parallel.For(0, count, (y) =>
                    {
                        byte* referenceLine = referenceLineAddress + (y * lineOffset4Bpp);
                        byte* destLine = destLineAddress + (y * lineOffset4Bpp);
                        for (int x = rect.Left; x < rect.Right; x++)
                        {
                            *destLine = (byte)(Alphax255 + *referenceLine * transparency);
                            *(destLine + 1) = (byte)(Alphax255 + *(referenceLine + 1) * transparency);
                            *(destLine + 2) = (byte)(Alphax255 + *(referenceLine + 2) * transparency);
                            *(destLine + 3) = 255;

                            referenceLine += reference.BytesPerPixel;
                            destLine += destination.BytesPerPixel;
                        }

                    });
                }
                else
                {
                    // Assumes 4 bytes per pixel. A strip 200 pixels wide copies 800 bytes per row.
                    int lineCopySize = (rect.Right - rect.Left) * 4;
                    System.Threading.Tasks.Parallel.For(0, count, (y) =>
                    {
                        byte* referenceLine = referenceLineAddress + (y * lineOffset4Bpp);
                        WinApi.memcpy((IntPtr)(destLineAddress + (y * lineOffset4Bpp)), (IntPtr)referenceLine, lineCopySize);
                    });
                }
            }
        }
    }
}
