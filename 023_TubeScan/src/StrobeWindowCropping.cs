using System;
using System.Windows;
using Brilato.Core.Services;
using JalbeNix.ServiceRegistry;
using JalbeNix.ServiceRegistry.ServiceContracts;
using TubeContracts.Configuration;
namespace TubeScan
{
    /// <summary>
    /// The part of the strobe window's image that is shown, and where on the screen it is drawn.
    /// The part follows the job's live view zoom (IZoomConfig: the zoom against the whole image
    /// and its centre as fractions of the image), as the glow manager sets it. A zoomed part has
    /// the aspect ratio of the screen area; it is drawn as large as it fits, centred.
    /// </summary>
    public class StrobeWindowCropping
    {
        private Size m_Screen;

        /// <summary>
        /// The whole image in pixels, before cropping.
        /// </summary>
        public Size SourceSize { get; set; }

        /// <summary>
        /// The shown part in image pixels: the whole image at zoom 1.
        /// </summary>
        public Rect SourceRect
        {
            get
            {
                var whole = new Rect(SourceSize);
                IZoomConfig zoom = ServiceExtensions.Settings?[SettingsType.Zoom] as IZoomConfig;
                if (zoom == null || zoom.LiveViewZoom <= 1.0 || whole.Width <= 0 || whole.Height <= 0)
                {
                    return whole;
                }

                double width = whole.Width / zoom.LiveViewZoom;
                double height = HasScreen ? Math.Min(whole.Height, width * m_Screen.Height / m_Screen.Width) : whole.Height / zoom.LiveViewZoom;
                double left = Math.Max(0, Math.Min(whole.Width - width, zoom.LiveViewZoomCenterX * whole.Width - width / 2));
                double top = Math.Max(0, Math.Min(whole.Height - height, zoom.LiveViewZoomCenterY * whole.Height - height / 2));
                return new Rect(left, top, width, height);
            }
        }

        /// <summary>
        /// Screen pixels per image pixel; 1 until the screen area is known.
        /// </summary>
        public double Zoom
        {
            get
            {
                Rect source = SourceRect;
                if (!HasScreen || source.Width <= 0 || source.Height <= 0)
                {
                    return 1.0;
                }
                return Math.Min(m_Screen.Width / source.Width, m_Screen.Height / source.Height);
            }
        }

        /// <summary>
        /// Where the shown part is drawn, centred in the screen area; empty until the screen area
        /// is known.
        /// </summary>
        public Rect DestinationRect
        {
            get
            {
                if (!HasScreen)
                {
                    return Rect.Empty;
                }
                Rect source = SourceRect;
                double zoom = Zoom;
                double width = source.Width * zoom;
                double height = source.Height * zoom;
                return new Rect((m_Screen.Width - width) / 2, (m_Screen.Height - height) / 2, width, height);
            }
        }

        /// <summary>
        /// Centre of the shown part as a fraction of the image width (0.5 is the middle).
        /// </summary>
        public double ViewCenterX
        {
            get
            {
                Rect source = SourceRect;
                return SourceSize.Width > 0 ? (source.Left + source.Width / 2) / SourceSize.Width : 0.5;
            }
        }

        /// <summary>
        /// Centre of the shown part as a fraction of the image height (0.5 is the middle).
        /// </summary>
        public double ViewCenterY
        {
            get
            {
                Rect source = SourceRect;
                return SourceSize.Height > 0 ? (source.Top + source.Height / 2) / SourceSize.Height : 0.5;
            }
        }

        /// <summary>
        /// Takes the screen area the image is drawn into. The glow manager's view size follows it,
        /// so that zooms made in the settings fit the live view.
        /// </summary>
        public void UpdateScreen(Size screen)
        {
            m_Screen = screen;
            var glowManager = ServiceExtensions.Services?[ServiceType.Generic_GlowManager_ServiceType1] as GlowManagerService;
            if (glowManager != null)
            {
                glowManager.ViewSize = screen;
            }
        }

        /// <summary>
        /// Zooms to a defect given in image pixels: the glow manager grows it to the aspect ratio
        /// of the screen area and moves it into the image, and the zoom settings take it.
        /// </summary>
        public void CalculateZoom(Rect defect)
        {
            var glowManager = ServiceExtensions.Services?[ServiceType.Generic_GlowManager_ServiceType1] as IGlowManagerService;
            if (glowManager != null && HasScreen)
            {
                glowManager.ManualZoom = glowManager.OptimizeZoom(new Rect(SourceSize), m_Screen, defect);
            }
        }

        private bool HasScreen => m_Screen.Width > 0 && m_Screen.Height > 0;
    }
}
