using System.Collections.Generic;
using Brilato.Core;
using ImageUI;
using System.Drawing;
using TubeContracts.Enums;

namespace TubeForms.Commands
{
 
  public class DrawPenCommand : DrawPixelBasedCommand
  {
    /// <summary>
    /// The pen colours of the zone types (the zone map's colours): each differs from the eraser's
    /// black by a blue step of its own, so pen pixels can be told apart from erased ones and from
    /// each other by value.
    /// </summary>
    public static readonly Color PenColorMask = ZonePixelMapColors.Mask;
    public static readonly Color PenColorMatrix = ZonePixelMapColors.Matrix;
    public static readonly Color PenColorSecondary = ZonePixelMapColors.Secondary;

    private static readonly Dictionary<ZoneType, Pen> Pens = new Dictionary<ZoneType, Pen>
    {
      { ZoneType.Mask, new Pen(PenColorMask) },
      { ZoneType.Matrix, new Pen(PenColorMatrix) },
      { ZoneType.Secondary, new Pen(PenColorSecondary) }
    };

    private static readonly Dictionary<ZoneType, Brush> Brushes = new Dictionary<ZoneType, Brush>
    {
      { ZoneType.Mask, new SolidBrush(PenColorMask) },
      { ZoneType.Matrix, new SolidBrush(PenColorMatrix) },
      { ZoneType.Secondary, new SolidBrush(PenColorSecondary) }
    };

    private readonly ZoneType zoneType;

    /// <summary>
    /// A stroke that draws zone pixels of zoneType.
    /// </summary>
    public DrawPenCommand(List<DrawingLineInfo> lines, ZoneType zoneType) : base(lines)
    {
      this.zoneType = zoneType;
    }

    public override Brush Brush => Brushes[zoneType];

    public override Pen Pen => Pens[zoneType];

    /// <summary>
    /// The pen colour of the zone type.
    /// </summary>
    public static Color PenColorOf(ZoneType zoneType)
    {
      return Pens[zoneType].Color;
    }

  }
}
