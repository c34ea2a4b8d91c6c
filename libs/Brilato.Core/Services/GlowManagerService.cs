using System;
using System.Windows;
using JalbeNix.ServiceRegistry;
using JalbeNix.ServiceRegistry.ServiceContracts;
using TubeContracts.Inspection.ReferenceImage;

namespace Brilato.Core.Services
{
    /// <summary>
    /// The live view's zoom on the reference, kept in the job's zoom settings (ZoomConfig: the zoom
    /// factor against the whole reference and the centre as fractions of it), which the live view
    /// shows. A zoomed part has the aspect ratio of the view; it is at most MaximumZoom times
    /// smaller than the reference.
    /// </summary>
    public class GlowManagerService : IGlowManagerService, IService
    {
        /// <summary>
        /// Largest zoom factor.
        /// </summary>
        public const double MaximumZoom = 16.0;

        private Size m_ViewSize;

        public GlowManagerService()
        {
            System.Drawing.Rectangle screen = nqConst.PrimaryMonitorRectangle;
            m_ViewSize = new Size(Math.Max(1, screen.Width), Math.Max(1, screen.Height));
            this.Register();
        }

        public ServiceType ServiceType => ServiceType.Generic_GlowManager_ServiceType1;

        /// <summary>
        /// The live view sets it when it is laid out; at first the size of the primary screen.
        /// An empty size is not taken.
        /// </summary>
        public Size ViewSize
        {
            get { return m_ViewSize; }
            set
            {
                if (!value.IsEmpty && value.Width > 0 && value.Height > 0)
                {
                    m_ViewSize = value;
                }
            }
        }

        public Rect? ManualZoom
        {
            get
            {
                ZoomConfig zoom = Zoom;
                if (zoom == null || zoom.LiveViewZoom <= 1.0)
                {
                    return null;
                }
                Rect reference = ReferenceRect;
                double width = reference.Width / zoom.LiveViewZoom;
                double height = Math.Min(reference.Height, width * ViewSize.Height / ViewSize.Width);
                return new Rect(zoom.LiveViewZoomCenterX * reference.Width - width / 2, zoom.LiveViewZoomCenterY * reference.Height - height / 2, width, height);
            }
            set
            {
                ZoomConfig zoom = Zoom;
                if (zoom == null)
                {
                    return;
                }
                Rect reference = ReferenceRect;
                if (value == null || value.Value.IsEmpty || value.Value.Width <= 0)
                {
                    zoom.LiveViewZoom = 1.0;
                    zoom.LiveViewZoomCenterX = 0.5;
                    zoom.LiveViewZoomCenterY = 0.5;
                    return;
                }
                Rect part = value.Value;
                zoom.LiveViewZoom = Math.Max(1.0, Math.Min(MaximumZoom, reference.Width / part.Width));
                zoom.LiveViewZoomCenterX = (part.X + part.Width / 2) / reference.Width;
                zoom.LiveViewZoomCenterY = (part.Y + part.Height / 2) / reference.Height;
            }
        }

        /// <summary>
        /// The zoom grown in width or height to the aspect ratio of the view around its centre, at
        /// least a MaximumZoom-th of the reference wide, and moved (then cut) into the reference.
        /// </summary>
        public Rect OptimizeZoom(Rect referenceRect, Size viewSize, Rect zoom)
        {
            if (referenceRect.IsEmpty || zoom.IsEmpty || viewSize.IsEmpty || viewSize.Width <= 0 || viewSize.Height <= 0)
            {
                return referenceRect;
            }

            double aspect = viewSize.Width / viewSize.Height;
            double width = Math.Max(zoom.Width, referenceRect.Width / MaximumZoom);
            double height = Math.Max(zoom.Height, width / aspect);
            width = Math.Max(width, height * aspect);
            var center = new Point(zoom.X + zoom.Width / 2, zoom.Y + zoom.Height / 2);
            var result = new Rect(center.X - width / 2, center.Y - height / 2, width, height);

            if (result.Right > referenceRect.Right)
            {
                result.X -= result.Right - referenceRect.Right;
            }
            if (result.Bottom > referenceRect.Bottom)
            {
                result.Y -= result.Bottom - referenceRect.Bottom;
            }
            result.X = Math.Max(result.X, referenceRect.X);
            result.Y = Math.Max(result.Y, referenceRect.Y);
            result.Intersect(referenceRect);
            return result;
        }

        private static ZoomConfig Zoom => ServiceExtensions.Settings?[SettingsType.Zoom] as ZoomConfig;

        /// <summary>
        /// The used part of the reference image, or without one the stripe a repeat fills
        /// (GD.Settings); at least one pixel each way.
        /// </summary>
        private static Rect ReferenceRect
        {
            get
            {
                IReferenceRepeatInfo info = (ServiceExtensions.Services[ServiceType.ReferenceImageService] as IReferenceImageService)?.ReferenceImageInfo;
                if (info != null && !info.IsEmpty)
                {
                    return new Rect(0, 0, info.ColumnsInUse, info.RowsInUse);
                }
                return new Rect(0, 0, Math.Max(1, GD.Settings.StripeWidthTotalNumberOfUsedPixels), Math.Max(1, GD.Settings.CameraRepeatHeightCorrected_lines));
            }
        }
    }
}
