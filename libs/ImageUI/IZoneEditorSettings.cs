using System.Drawing;

namespace ImageUI
{
    /// <summary>
    /// Colours and limits of the zone editor (ZoneEditingControl.Settings): the zone colours its
    /// shapes are filled with, the transparency of those fills and of the pixel map overlay, the
    /// smallest rectangle or ellipse a drag creates.
    /// </summary>
    public interface IZoneEditorSettings
    {
        Color LabelColor { get; }
        Color MatrixColor { get; }
        Color MaskColor { get; }
        Color SecondaryZoneColor { get; }

        /// <summary>
        /// Width and height in image pixels below which a dragged rectangle or ellipse is dropped.
        /// </summary>
        int MinimumRectangleBaseShapeSize { get; }

        /// <summary>
        /// Alpha (0 transparent, 255 opaque) of the shape fills and the overlay image.
        /// </summary>
        byte PixelMapOverlayTransparency { get; }
    }
}
