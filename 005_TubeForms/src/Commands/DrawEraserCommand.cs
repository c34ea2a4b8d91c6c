/*
 * Eraser stroke that reuses DrawPixelBasedCommand's drawing and only supplies an opaque black pen
 * and brush.
 */
using System.Collections.Generic;
using ImageUI;
using System.Drawing;

namespace TubeForms.Commands
{
  public class DrawEraserCommand : DrawPixelBasedCommand
  {
    private static readonly Color EraserColor = Color.FromArgb(255, 0, 0, 0);
    private static readonly Brush EraserBrush = new SolidBrush(EraserColor);
    /// <summary>
    /// DrawPixelBasedCommand.Execute resets its width for every segment.
    /// </summary>
    private static readonly Pen EraserPen = new Pen(EraserColor);

    public DrawEraserCommand(List<DrawingLineInfo> lines) : base(lines)
    {
    }

    public override Brush Brush => EraserBrush;

    public override Pen Pen => EraserPen;
  }
}
