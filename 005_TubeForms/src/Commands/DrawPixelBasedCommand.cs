/*
 * Base for freehand strokes. Execute draws every segment with the subclass's pen at that segment's
 * thickness, then fills the segment's rectangles R1 and R2 with the subclass's brush.
 * PreliminaryExecute draws nothing.
 */
using System.Collections.Generic;
using System.Drawing;
using ImageUI;

namespace TubeForms.Commands
{
  public abstract class DrawPixelBasedCommand : DrawOnImageCommand
  {
    public DrawPixelBasedCommand(List<DrawingLineInfo> lines) : base(lines) { }
    public override void Execute(object o)
    {
      Graphics g = o as Graphics;
      foreach (var c in lines)
      {
        // Both subclasses shown here return shared static pens, so the width must be set again for
        // each segment.
        Pen.Width = (float)c.StrokeThickness;
        g.DrawLine(Pen, c.P1, c.P2);
        g.FillRectangle(Brush, c.R1);
        g.FillRectangle(Brush, c.R2);
      }
    }
    public override void PreliminaryExecute(object o) { }
    public abstract Pen Pen { get; }
    public abstract Brush Brush { get; }

    public void AddLine(DrawingLineInfo line)
    {
      lines.Add(line);
    }
  }
}
