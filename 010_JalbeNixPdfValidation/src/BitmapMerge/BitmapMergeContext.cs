/*
 * Keeps one reference image and one reusable WPF output image, and sends each merge request either
 * to the mask blender or to the difference marker; both write into that same output. Setting
 * ReferenceImage must happen before Merge is called, which CanMerge reports. The output is
 * reallocated only when the reference size changes.
 */
using Brilato.Core.ImageProcessing;
using JalbeNix.PdfValidation.BitmapMerge;
using NLog;
using System.Drawing;
using TubeContracts.Imaging;
using Image = Brilato.Core.ImageProcessing.Image;

namespace JalbeNix.PdfValidation.BitmapMerge
{
    public class BitmapMergeContext
    {
        private BitmapMergeDifferenceMarker merger = new BitmapMergeDifferenceMarker();
        private BitmapMergeMask mask = new BitmapMergeMask();
        private Image referenceImage = null;
        public Image ReferenceImage
        {
            get => referenceImage;
            set 
            {
                // A gray input is stored as its clone. Any other image is stored as the caller's
                // own instance.
                if (value.IsGray)
                    referenceImage = (Image)value.Clone();
                else
                    referenceImage = value;
                // The output buffer is kept when its size matches, so MergeResult can return the
                // same object across calls.
                if(mergeResult is null || mergeResult.Width != referenceImage.Width || mergeResult.Height != referenceImage.Height)
                    mergeResult = new WpfImage(referenceImage.Width, referenceImage.Height);
            }
        }

        private WpfImage mergeResult = null;
        public WpfImage MergeResult => mergeResult;

        public Size Size => referenceImage is null ? new Size() : referenceImage.Size;
        public bool CanMerge => referenceImage is not null;

        /// <summary>
        /// maskMode picks the blender. Either path fills the shared output, which is then returned.
        /// </summary>
        public WpfImage Merge(Image pdfComposite, Rectangle intersection, DifferenceMarkerSettings settings, bool doShowErrors, bool maskMode)
        {
            if (maskMode)
                mask.Merge(referenceImage, pdfComposite, mergeResult, intersection, settings, doShowErrors);
            else
                merger.Merge(referenceImage, pdfComposite, mergeResult, intersection, settings, doShowErrors);

            return mergeResult;
        }

        public object GetDefaults()
        {
            return merger.GetDefaults();
        }

        static NLog.Logger logger = LogManager.GetCurrentClassLogger();
    }
}
