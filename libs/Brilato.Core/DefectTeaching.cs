using System.Drawing;
using System.Drawing.Imaging;
using Native;
using TubeRecorder.DefectFile;
using Image = Brilato.Core.ImageProcessing.Image;

namespace Brilato.Core
{
    /// <summary>
    /// Teaching a defect: its live pixels become part of the reference (GD.Memory.mReference) and
    /// the min/max templates are made anew from it, so the inspection takes them as good from now
    /// on, and of the reference as shown.
    /// </summary>
    public static class DefectTeaching
    {
        public static void Teach(DefectFileEntryData entry, Image shownReference)
        {
            ExclusiveNativeBuffer reference = GD.Memory.mReference;
            if (entry.IsReference || entry.BlobsData == null || reference == null)
            {
                return;
            }

            reference.Lock();
            try
            {
                for (uint i = 0; i < entry.NumberOfStoredBlobs; i++)
                {
                    entry.GotoAndReadBlobHeader(i);
                    var blob = entry.CurrentBlob;
                    reference.ReconstructBgrDefectStream(blob.VisualDataStream, blob.Left, blob.Top, blob.Width, blob.Height, blob.NumberOfRleBlocks, entry.RegX, entry.RegY);
                }

                if (shownReference != null)
                {
                    // The reference is shown at the window's scale (as the main window draws it).
                    using (Bitmap full = reference.ToBitmap())
                    using (Graphics graphics = Graphics.FromImage(shownReference.Bitmap))
                    {
                        graphics.DrawImage(full, new Rectangle(0, 0, shownReference.Width, shownReference.Height),
                            new Rectangle(0, 0, System.Math.Min(full.Width, GD.Settings.StripeWidthTotalNumberOfUsedPixels), full.Height), GraphicsUnit.Pixel);
                    }
                }
            }
            finally
            {
                reference.Unlock();
            }
            GD.SystemProvider.RaiseInvalidateMinMaxImagesEvent();
        }
    }
}
