/*
 * Fixed values for the zone editor: overlay colours for each zone kind, overlay transparency, size
 * and distance limits, and the range and start value of the edge-detection threshold.
 */
using System.Drawing;
using ImageUI;
using TubeContracts.Configuration;

namespace TubeForms
{
  public class ZoneEditorSettings : IZoneEditorSettings
  {
    public Color LabelColor => Color.Cyan;
    public Color MatrixColor => Color.Magenta;
    public Color MaskColor => Color.Yellow;
    public Color SecondaryZoneColor => Color.Purple;
    public int MinimumRectangleBaseShapeSize => 5;
    public byte PixelMapOverlayTransparency => 127;
    public int ContourAutoFindMaximumPixelDistance => 10;
    public byte MinimumEdgeDetectionThreshold => 10;

    public byte MaximumEdgeDetectionThreshold => 240;

    /// <summary>
    /// The start value 40 lies inside the 10 to 240 range above.
    /// </summary>
    public byte InitialEdgeDetectionThreshold => 40;
  }
}
