using System;
using System.Drawing;
using Native;
using TubeContracts.Inspection.ReferenceImage;

namespace JalbeNix.ServiceRegistry.ServiceContracts
{
    /// <summary>
    /// Handler of IReferenceImageService.ReferenceImageChanged: whether a reference image is
    /// present and the repeat it was taken from.
    /// </summary>
    public delegate void ReferenceImageChangedEventHandler(bool referenceImagePresent, ulong repeatNumber);

    /// <summary>
    /// The reference image of the job for the windows that draw on it (zone, mask and
    /// measurement editors): the image buffer, what of it is in use, and the request to show it
    /// again; besides whether there is one at all (IReferenceImageProvider).
    /// </summary>
    public interface IReferenceImageService : IReferenceImageProvider
    {
        /// <summary>
        /// The reference image buffer; null before the program allocated it.
        /// </summary>
        ExclusiveNativeBuffer ReferenceImage { get; }

        /// <summary>
        /// The used columns and rows and the single repeat; empty while there is no reference
        /// image.
        /// </summary>
        IReferenceRepeatInfo ReferenceImageInfo { get; }

        /// <summary>
        /// A copy of the used part of the reference image and that part's rectangle; without a
        /// reference image no bitmap and the rectangle of the stripe image a repeat would fill.
        /// </summary>
        Tuple<Bitmap, Rectangle> GetReferenceImageWithRect();

        /// <summary>
        /// Raised when the reference image is taken or dropped.
        /// </summary>
        event ReferenceImageChangedEventHandler ReferenceImageChanged;
    }
}
