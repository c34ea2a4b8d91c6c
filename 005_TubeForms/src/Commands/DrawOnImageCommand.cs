using System.Collections.Generic;
using System.Drawing;
using ImageUI;
using TubeContracts.Pattern;

namespace TubeForms.Commands
{
  public abstract class DrawOnImageCommand : ICommand
  {
    /// <summary>
    /// Unused here; each Execute casts its argument to Graphics itself.
    /// </summary>
    protected Graphics g;
    /// <summary>
    /// Lines are copied into this command's own list, so later changes to the caller's list have no
    /// effect.
    /// </summary>
    protected List<DrawingLineInfo> lines = new List<DrawingLineInfo>();
    public DrawOnImageCommand(List<DrawingLineInfo> lines)
    {
      this.lines.AddRange(lines);
    }
    
    public DrawOnImageCommand(DrawingLineInfo line)
    {
      lines.Add(line);
    }

    /// <summary>
    /// Moves what the command draws by offset.
    /// </summary>
    public virtual void Shift(Point offset)
    {
      foreach (var line in lines)
        line.AddOffsetToLine(offset);
    }

    /// <summary>
    /// Checked by FinishCommand so that empty strokes are not recorded.
    /// </summary>
    public bool IsEmpty => lines.Count == 0;

    // Execute() führt Zeichnung auf grünem Bild durch. Im zoneeditor selbst wird langfristig nur das gelbe Bild angezeigt.
    public abstract void Execute(object o);

    // Diese Methode ist nur notwendig verursacht durch die Berechnung der Labels weiter unten;
    // Schwarze Linien führen zu gefülltem Bild, d.h. DrawContour muss um PreliminaryExecute erweitert werden, weil hier eine weisse Linie erscheinen muss.
    public abstract void PreliminaryExecute(object o);
  }
}
