using System;
using System.Windows;
using System.Xml.Serialization;
using JalbeNix.ServiceRegistry.ServiceContracts;
using TubeContracts.Configuration;
using TubeStorage.Xml;

namespace Brilato.Core
{
    /// <summary>
    /// Zoom of the live view and the strobe rectangle, kept with the job. ZoomChanged tells the
    /// live view to show the new zoom.
    /// </summary>
    [StoreIn(StoreIn.Job)]
    public class ZoomConfig : ISettings, IZoomConfig
    {
        private double m_LiveViewZoom = 1.0;
        private double m_LiveViewZoomCenterX = 0.5;
        private double m_LiveViewZoomCenterY = 0.5;

        // The strobe rectangle is stored as its four values; an empty rectangle as zeros.
        [XmlSerializeNonPublic]
        private double m_StrobeRectX;
        [XmlSerializeNonPublic]
        private double m_StrobeRectY;
        [XmlSerializeNonPublic]
        private double m_StrobeRectWidth;
        [XmlSerializeNonPublic]
        private double m_StrobeRectHeight;

        public event Action ZoomChanged = () => { };

        public SettingsType[] Type => new[] { SettingsType.Zoom };

        public Settingsgroup Settingsgroup => Settingsgroup.UserInterface;

        public string Name => "Zoom";

        /// <summary>
        /// 1 shows the whole image.
        /// </summary>
        public double LiveViewZoom
        {
            get { return m_LiveViewZoom; }
            set
            {
                if (value != m_LiveViewZoom)
                {
                    m_LiveViewZoom = value;
                    ZoomChanged();
                }
            }
        }

        /// <summary>
        /// Centre of the zoomed view as a fraction of the image width (0.5 is the middle).
        /// </summary>
        public double LiveViewZoomCenterX
        {
            get { return m_LiveViewZoomCenterX; }
            set
            {
                if (value != m_LiveViewZoomCenterX)
                {
                    m_LiveViewZoomCenterX = value;
                    ZoomChanged();
                }
            }
        }

        /// <summary>
        /// Centre of the zoomed view as a fraction of the image height (0.5 is the middle).
        /// </summary>
        public double LiveViewZoomCenterY
        {
            get { return m_LiveViewZoomCenterY; }
            set
            {
                if (value != m_LiveViewZoomCenterY)
                {
                    m_LiveViewZoomCenterY = value;
                    ZoomChanged();
                }
            }
        }

        [XmlIgnore]
        public Rect StrobeRect
        {
            get { return new Rect(m_StrobeRectX, m_StrobeRectY, m_StrobeRectWidth, m_StrobeRectHeight); }
            set
            {
                if (value.IsEmpty)
                {
                    value = new Rect();
                }
                if (value != StrobeRect)
                {
                    m_StrobeRectX = value.X;
                    m_StrobeRectY = value.Y;
                    m_StrobeRectWidth = value.Width;
                    m_StrobeRectHeight = value.Height;
                    ZoomChanged();
                }
            }
        }

        /// <summary>
        /// Copies the zoom of another IZoomConfig and raises ZoomChanged once; anything else is
        /// ignored.
        /// </summary>
        public void Assign(object other)
        {
            if (other is IZoomConfig source)
            {
                m_LiveViewZoom = source.LiveViewZoom;
                m_LiveViewZoomCenterX = source.LiveViewZoomCenterX;
                m_LiveViewZoomCenterY = source.LiveViewZoomCenterY;
                Rect strobeRect = source.StrobeRect.IsEmpty ? new Rect() : source.StrobeRect;
                m_StrobeRectX = strobeRect.X;
                m_StrobeRectY = strobeRect.Y;
                m_StrobeRectWidth = strobeRect.Width;
                m_StrobeRectHeight = strobeRect.Height;
                ZoomChanged();
            }
        }
    }
}
