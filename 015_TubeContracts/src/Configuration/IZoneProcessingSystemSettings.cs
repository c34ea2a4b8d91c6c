/*
 * Read-only zone processing visuals: mask, matrix and secondary zone colors, overlay transparency
 * as a byte, and pen size with its bounds.
 */
using System.Drawing;

namespace TubeContracts.Configuration
{
    public interface IZoneProcessingSystemSettings
    {
        Color MaskColor { get; }
        Color MatrixColor { get; }
        Color SecondaryZoneColor { get; }
        int MinimumRectangleBasedShapeSizeInPixel { get; }
        byte PixelMapOverlayTransparency { get; }
        int MinimumPenSize { get; }
        int MaximumPenSize { get; }
        int PenSize { get; }
    }
}
