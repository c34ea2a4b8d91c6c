using System;
using System.Drawing;
using JalbeNix.ServiceRegistry;
using JalbeNix.ServiceRegistry.ServiceContracts;
using Native;
using NLog;
using TubeContracts.Inspection.ReferenceImage;

namespace Brilato.Core.Services
{
    /// <summary>
    /// The reference image of the production for the windows: whether there is one
    /// (GD.Production.ReferenceImagePresent) and its changes, the image itself (GD.Memory
    /// .mReference, one repeat in its rows in use) and what of it is in use, and the requests to
    /// drop it or show it again, which the main window carries out (GD.SystemProvider
    /// .DiscardReferenceImageEvent, RefreshReferenceImageEvent).
    /// </summary>
    public class ReferenceImageProvider : IReferenceImageService, IService
    {
        private static Logger log = LogManager.GetCurrentClassLogger();

        public ReferenceImageProvider()
        {
            tsProductionData.ReferenceImagePresentChanged += OnReferenceImagePresentChanged;
            tsProductionData.ReferenceImageChanged += (present, repeat, quality) => ReferenceImageChanged(present, repeat);
            this.Register();
        }

        public ServiceType ServiceType => ServiceType.ReferenceImageProvider;

        public bool ReferenceImagePresent => GD.Production.ReferenceImagePresent;

        public event Action ReferenceImagePresentChanged = () => { };

        public event ReferenceImageChangedEventHandler ReferenceImageChanged = (present, repeat) => { };

        public ExclusiveNativeBuffer ReferenceImage => GD.Memory.mReference;

        public IReferenceRepeatInfo ReferenceImageInfo => new RepeatInfo(ReferenceImagePresent ? ReferenceImage : null);

        /// <summary>
        /// Without a reference image the rectangle is the used stripe width by the corrected
        /// repeat height (GD.Settings), at least one pixel each way.
        /// </summary>
        public Tuple<Bitmap, Rectangle> GetReferenceImageWithRect()
        {
            IReferenceRepeatInfo info = ReferenceImageInfo;
            if (info.IsEmpty)
            {
                var rect = new Rectangle(0, 0, Math.Max(1, GD.Settings.StripeWidthTotalNumberOfUsedPixels), Math.Max(1, GD.Settings.CameraRepeatHeightCorrected_lines));
                return Tuple.Create((Bitmap)null, rect);
            }

            ExclusiveNativeBuffer reference = ReferenceImage;
            reference.Lock();
            try
            {
                return Tuple.Create(reference.ToBitmap(), new Rectangle(0, 0, info.ColumnsInUse, info.RowsInUse));
            }
            finally
            {
                reference.Unlock();
            }
        }

        public void DiscardReferenceImage()
        {
            log.Info("The reference image is discarded");
            GD.SystemProvider.RaiseDiscardReferenceImageEvent();
        }

        public void RefreshReferenceImage()
        {
            GD.SystemProvider.RaiseRefreshReferenceImageEvent();
        }

        private void OnReferenceImagePresentChanged()
        {
            ReferenceImagePresentChanged();
        }

        /// <summary>
        /// What a reference buffer holds: its columns and rows in use, and the repeat, the buffer's
        /// full width by its rows in use. Empty without a buffer or with no columns or rows in use.
        /// </summary>
        private class RepeatInfo : IReferenceRepeatInfo
        {
            public RepeatInfo(ExclusiveNativeBuffer reference)
            {
                if (reference != null && reference.ColumnsInUse > 0 && reference.RowsInUse > 0)
                {
                    ColumnsInUse = reference.ColumnsInUse;
                    RowsInUse = reference.RowsInUse;
                    CurrentSelection = new Rectangle(0, 0, reference.Width, reference.RowsInUse);
                }
            }

            public bool IsEmpty => CurrentSelection.IsEmpty;

            public int ColumnsInUse { get; }

            public int RowsInUse { get; }

            public Rectangle CurrentSelection { get; }
        }
    }
}
