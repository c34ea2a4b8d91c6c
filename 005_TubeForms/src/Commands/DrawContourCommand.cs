/*
 * Draws one contour line. Its pen comes from the static ExecutesBeforeLabelExtraction flag, which
 * every instance shares, so the caller must set the flag before calling Execute.
 * ZoneEditorUndoRedo sets it true before label extraction and false for normal display.
 * PreliminaryExecute draws the same line in red at width 5.
 */
using ImageUI;
using System.Drawing;
using TubeContracts.Pattern;

namespace TubeForms.Commands
{
  public class DrawContourCommand : DrawOnImageCommand
  {
    public static readonly Color ContourDrawingColorBefore = Color.Orange;
    public static readonly Color EraseDrawingColor = Color.Red;
    public static readonly Color ContourDrawingColorAfter = Color.FromArgb(255, 0, 0, 2);
    static Pen contourDrawingPenBefore = new Pen(ContourDrawingColorBefore, 1.0f); 
    static Pen contourDrawingPenAfter = new Pen(ContourDrawingColorAfter, 2.0f); 
    static Pen eraseContourDrawingPen = new Pen(EraseDrawingColor, 5.0f); 

    public static bool ExecutesBeforeLabelExtraction { get; set; }
    public DrawContourCommand(DrawingLineInfo line) : base(line) { }
    /// <summary>
    /// The single-line constructor adds exactly one entry to lines, so this is always that line.
    /// </summary>
    public DrawingLineInfo Line => lines[0];
   

    protected Pen CurrentContourDrawingPen => ExecutesBeforeLabelExtraction
       ? contourDrawingPenBefore : contourDrawingPenAfter;

    public override void Execute(object o)
    {
      Graphics g = o as Graphics;
      g.DrawLine(CurrentContourDrawingPen, Line.P1, Line.P2);
      
    }

    public override void PreliminaryExecute(object o)
    {
      Graphics g = o as Graphics;
      g.DrawLine(eraseContourDrawingPen, Line.P1, Line.P2);
    }
  }
}
