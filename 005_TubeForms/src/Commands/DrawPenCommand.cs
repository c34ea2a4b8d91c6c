using System.Collections.Generic;
using ImageUI;
using System.Drawing;

namespace TubeForms.Commands
{
 
  public class DrawPenCommand : DrawPixelBasedCommand
  {
    /// <summary>
    /// Differs from the eraser's black by one blue step, so pen pixels can be told apart from
    /// erased ones by value.
    /// </summary>
    private static readonly Color PenColor = Color.FromArgb(255, 0, 0, 1);
    private static readonly Brush PenBrush = new SolidBrush(PenColor);
    private static readonly Pen PenPen = new Pen(PenColor);

    public DrawPenCommand(List<DrawingLineInfo> lines) : base(lines)
    {
    }

    public override Brush Brush => PenBrush;

    public override Pen Pen => PenPen;

  }
}
