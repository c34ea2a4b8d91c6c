using System;
using System.Collections.Generic;
using System.Drawing;
using System.Drawing.Drawing2D;
using System.Linq;
using ImageUI;
using TubeContracts.Enums;
using TubeContracts.Pattern; 

namespace TubeForms.Commands
{
  /// <summary>
  /// Helper-Klasse, die die Undo-/Redo-Funktionalität implementiert. Verwendet das Command-Pattern.
  /// Jeder Klick im Zoneeditor wird hier als Command auf eine Undo-Liste gelegt, bzw. logisch kombiniert.
  /// </summary>
  public class ZoneEditorUndoRedo
  {
    /// <summary>
    /// Each instance is one history; the zone editor keeps one per zone map it edits.
    /// </summary>
    private List<ICommand> undoCommands = new List<ICommand>();
    private List<ICommand> redoCommands = new List<ICommand>();
    
    /// <summary>
    /// Stroke still being drawn; it is shown by Do but is not undoable until FinishCommand moves it
    /// to the undo list.
    /// </summary>
    private DrawPixelBasedCommand unfinishedCommand;

    public Action<bool, bool> UpdateAfterCommandAction;

    public bool CanUndo => undoCommands.Count > 0;
    public bool CanRedo => redoCommands.Count > 0;

    /// <summary>
    /// Only contour commands that have not been undone, in drawing order.
    /// </summary>
    public List<LineStruct> EdgeStrokes
    {
      get
      {
        List<LineStruct> lines = new List<LineStruct>();
        foreach (var command in undoCommands)
        {
          if (command is DrawContourCommand drawingCommand)
          {
            lines.Add(drawingCommand.Line.Line);
          }
        }
        return lines;
      }
    }

    /// <summary>
    /// In einem ersten Schritt müssen die Schwarz/Weiss-Bilder erstellt werden, damit die einzelnen Labels bestimmt werden können.
    /// Zu diesem Zweckmüssen alle Befehle mit schwarzer bzw. weisser Farbe aufgeführt werden. Die Erzeugung der Befhele im F#-Code funktioniert dieser Aufgabe einwandfrei,
    /// Daher darf nur der Contour-Command nicht ausgeführt werden, da dieser zu weiss führt, was erst im zweiten Schritt gezeichnet werden muss
    /// </summary>
    /// <param name="g"></param>
    public void DoBeforeLabelExtraction(Graphics g)
    {
      g.SmoothingMode = SmoothingMode.None;
      // All preliminary passes run before any contour is drawn, so a later pen or eraser stroke
      // cannot cover a contour line.
      DrawContourCommand.ExecutesBeforeLabelExtraction = true;
      foreach (var command in undoCommands)
        command.PreliminaryExecute(g);
      foreach (var command in undoCommands)
      {
        if (command is DrawContourCommand)
          command.Execute(g);
      }
    }

    /// <summary>
    /// Hauptmethode, um die Zeichnungen auf dem Schirm anzuzeigen.
    /// </summary>
    /// <param name="g"></param>
    public void Do(Graphics g)
    {
      // Pixels are told apart by exact colour, so nothing may be smoothed.
      g.SmoothingMode = SmoothingMode.None;
      // Unlike the label pass, everything is replayed in order, so a later stroke paints over an
      // earlier one.
      DrawContourCommand.ExecutesBeforeLabelExtraction = false;
      foreach (var command in undoCommands)
      {
        command.Execute(g);
      }
      unfinishedCommand?.Execute(g);
    }

    /// <summary>
    /// Fügt einen Command hinzu.
    /// Kann nur für fertiggestellte Commands hier benutzt werden. Für den kombinierten unfinishedCommand wird der dann fertiggestellte Command hier übergeben.
    /// </summary>
    /// <param name="command"></param>
    public void AddCommand(DrawOnImageCommand command)
    {
      undoCommands.Add(command);
      // A new command discards the redo history, as usual for undo stacks.
      redoCommands.Clear();
      UpdateAfterCommandAction?.Invoke(CanUndo, CanRedo);
    }

    /// <summary>
    /// Undo
    /// </summary>
    public void Undo()
    {
      UndoRedo(redoCommands, undoCommands); // Aus der undo-Liste wird in diesem Fall die redo-Liste.
    }

    /// <summary>
    /// Redo
    /// </summary>
    public void Redo()
    {
      UndoRedo(undoCommands, redoCommands); // Aus der redo-Liste wird in diesem Fall die undo-Liste.
    }

    /// <summary>
    /// führt Undo oder Redo aus
    /// </summary>
    /// <param name="addCommands"></param>
    /// <param name="removeCommands"></param>
    private void UndoRedo(List<ICommand> addCommands, List<ICommand> removeCommands)
    {
      // Takes from the end so commands are undone and redone in reverse order; an empty list does
      // nothing and raises no update.
      int lastIndex = removeCommands.Count - 1;
      if (lastIndex < 0)
        return;
      addCommands.Add(removeCommands[lastIndex]);
      removeCommands.RemoveAt(lastIndex);
      UpdateAfterCommandAction?.Invoke(CanUndo, CanRedo);
    }

    /// <summary>
    /// Bei Befehlen, die mehrere Linien zeichnen können - das ist zur Zeit nur input island, aber zur Fehlersuche auch eraser -
    /// da müssen die Linien übereinander gelegt werden. Dazu wird hier jeweils eine neue Linie am Ende des aktuellen Commands hinzugefügt.
    /// Das ist notwendig, weil der beim Loslassen der Maus fertiggestellte Command als ganzer, d.h. er muss mit allen Linien in der undo-Liste zusammen sein.
    /// </summary>
    /// <param name="lineInfo"></param>
    /// <param name="zoneType">The zone a pen stroke draws; its colour is the zone's pen colour.</param>
    public void AddLineInfoForCombinedCommand(DrawingLineInfo lineInfo, bool isFromEraser, ZoneType zoneType)
    {
      // The first segment decides the type; later segments are appended whatever isFromEraser
      // says, until FinishCommand.
      if (unfinishedCommand == null)
      {
        if (isFromEraser)
          unfinishedCommand = new DrawEraserCommand(new List<DrawingLineInfo>() { lineInfo });
        else
          unfinishedCommand = new DrawPenCommand(new List<DrawingLineInfo>() { lineInfo }, zoneType);
      }
      else
        unfinishedCommand.AddLine(lineInfo);
    }

    /// <summary>
    /// eigentliche Beendigung des Kommandos. Der wird dann ganz hinzugefügt.
    /// </summary>
    public void FinishCommand()
    {
      // A stroke with no lines is dropped rather than added as an empty undo step.
      if (unfinishedCommand != null && !unfinishedCommand.IsEmpty)
        AddCommand(unfinishedCommand);
      unfinishedCommand = null;
    }

    /// <summary>
    /// Moves everything drawn, also what was undone and a stroke in progress, by offset, as when
    /// all zones are moved together.
    /// </summary>
    public void Shift(Point offset)
    {
      foreach (var command in undoCommands.Concat(redoCommands).OfType<DrawOnImageCommand>())
        command.Shift(offset);
      unfinishedCommand?.Shift(offset);
    }

    /// <summary>
    /// Also drops a stroke in progress.
    /// </summary>
    public void Clear()
    {
      undoCommands.Clear();
      redoCommands.Clear();
      unfinishedCommand = null;
      UpdateAfterCommandAction?.Invoke(CanUndo, CanRedo);
    }
  }
}
