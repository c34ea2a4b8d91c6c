using System;
using System.Windows;

namespace TubeContracts.Configuration
{
    /// <summary>
    /// Live view zoom state; ZoomChanged announces changes.
    /// </summary>
    public interface IZoomConfig
    {
        event Action ZoomChanged;
        double LiveViewZoom { get;}
        double LiveViewZoomCenterX { get; }
        double LiveViewZoomCenterY { get; }

        /// <summary>
        /// Strobe rectangle (inspection scope) in image pixel.
        /// </summary>
        Rect StrobeRect { get; set; }

        /// <summary>
        /// Copies the settings from another object.
        /// </summary>
        void Assign(object other);
    }
}
