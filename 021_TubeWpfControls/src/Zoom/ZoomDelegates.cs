using System.Windows;

namespace TubeWpfControls.Zoom
{
    /// <summary>
    /// Raised by <see cref="nqWpfZoomPartViewer"/> when the visible part of its image changed
    /// (zoom or move).
    /// </summary>
    /// <param name="fullWidthView">True when the whole image width fits into the view.</param>
    /// <param name="fullHeightView">True when the whole image height fits into the view.</param>
    /// <param name="bounds">The visible part in unscaled image pixels; X and Y are the negated
    /// offsets of the image, so the visible part starts at (-X, -Y).</param>
    /// <param name="fromMinimap">True when the change was made through a minimap; the viewer
    /// itself always passes false.</param>
    public delegate void ZoomViewSizeChanged(bool fullWidthView, bool fullHeightView, Rect bounds, bool fromMinimap);

    /// <summary>
    /// Raised by <see cref="nqWpfZoomPartViewer"/> after its panel was resized, with the visible
    /// part of the image in the same form as <see cref="ZoomViewSizeChanged"/>.
    /// </summary>
    public delegate void ZoomFullViewSet(Rect bounds);
}
