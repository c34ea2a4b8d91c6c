using System.Drawing;
using TubeContracts.Enums;

namespace Brilato.Core
{
    /// <summary>
    /// The colours of the zone map, the picture of the pixel zones drawn on the reference: white
    /// is no zone, one nearly black colour per zone type, another for the contours drawn between
    /// labels, and black where the eraser went (no zone once editing is completed). They differ
    /// only in blue, so a pixel's zone is read from its colour (alpha aside).
    /// </summary>
    public static class ZonePixelMapColors
    {
        public static readonly Color Empty = Color.FromArgb(255, 255, 255, 255);
        public static readonly Color Eraser = Color.FromArgb(255, 0, 0, 0);
        public static readonly Color Mask = Color.FromArgb(255, 0, 0, 1);
        public static readonly Color Contour = Color.FromArgb(255, 0, 0, 2);
        public static readonly Color Matrix = Color.FromArgb(255, 0, 0, 3);
        public static readonly Color Secondary = Color.FromArgb(255, 0, 0, 4);

        /// <summary>
        /// The colour pixels of the zone type are drawn in.
        /// </summary>
        public static Color Of(ZoneType zoneType)
        {
            switch (zoneType)
            {
                case ZoneType.Mask:
                    return Mask;
                case ZoneType.Matrix:
                    return Matrix;
                default:
                    return Secondary;
            }
        }
    }
}
