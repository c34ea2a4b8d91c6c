using JalbeNix.PdfValidation.PdfHandling;

namespace JalbeNix.PdfValidation.PdfPageImageHandling
{
    /// <summary>
    /// Where and how the pdf pages lie over the camera reference: the transformation every loaded
    /// document renders its pages with, and the offset of the artwork from its centred place.
    /// One instance is shared by the validation window, its image list and every document, and it
    /// is what the system settings store.
    /// </summary>
    public class LocationSettings
    {
        /// <summary>
        /// Creates the settings with the given transformation and no offset.
        /// </summary>
        /// <param name="resolution">mm per pixel of the rendered pages, both axes</param>
        /// <param name="rotation">rotation of the pages in degrees (0, 90, 180, 270)</param>
        /// <param name="flipped">pages mirrored horizontally</param>
        /// <param name="horizontalStretch">width factor of the rendered pages</param>
        /// <param name="verticalStretch">height factor of the rendered pages</param>
        /// <param name="referenceRotationPixels">rotation of the camera reference, in pixels across its width</param>
        public LocationSettings(double resolution, int rotation, bool flipped, double horizontalStretch, double verticalStretch, double referenceRotationPixels)
        {
            TransformationSettings = new PdfTransformationSettings(resolution, rotation, flipped, horizontalStretch, verticalStretch, referenceRotationPixels);
        }

        /// <summary>
        /// The transformation handed to every document. A change re-renders the pages of all
        /// documents that hold it.
        /// </summary>
        public PdfTransformationSettings TransformationSettings { get; }

        /// <summary>
        /// Offset in pixels of the artwork from its centred place over the reference. The image
        /// list starts the first image it places with this offset; with a single image the window
        /// keeps it equal to that image's offset, so it is saved and restored with the system.
        /// </summary>
        public System.Drawing.Point RelativeOffset { get; set; }
    }
}
