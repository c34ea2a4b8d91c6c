/*
 * Tests the zone editor's undo and redo history and two zone windows, judged by what they draw,
 * report or store. The history tests feed a ZoneEditorUndoRedo with contour, pen, eraser and
 * region commands, then replay it through Draw onto a white 20 by 20 bitmap and check pixel
 * colours, the CanUndo and CanRedo flags or EdgeStrokes. The window tests swap the global
 * reference buffer, its presence flag and the service registry in the constructor and put them
 * back in Dispose. They reach private controls by reflection to click buttons as a user would.
 */
using System;
using System.Collections.Generic;
using System.Drawing;
using System.Linq;
using System.Reflection;
using System.Windows.Forms;
using Brilato.Core;
using Brilato.Core.Services;
using Brilato.Core.SystemSettings;
using ImageUI;
using JalbeNix.ServiceRegistry;
using Native;
using TubeContracts.Enums;
using TubeForms;
using TubeForms.Commands;
using TubeScan.Tests.Helpers;
using Xunit;
using Image = Brilato.Core.ImageProcessing.Image;
using Region = Brilato.Core.ImageProcessing.Region;

namespace TubeScan.Tests.TubeForms
{
    /// <summary>
    /// The zone editor's history (ZoneEditorUndoRedo with its commands) as the zone editor window
    /// uses it, drawn into a white zone map of 20 by 20 pixels.
    /// </summary>
    public class ZoneEditorUndoRedoTests
    {
        /// <summary>
        /// Wraps two end points and a thickness (1 unless given) into the DrawingLineInfo that the
        /// contour and pen commands take.
        /// </summary>
        private static DrawingLineInfo Line(int x1, int y1, int x2, int y2, double thickness = 1)
        {
            return new DrawingLineInfo(new LineStruct(new Point(x1, y1), new Point(x2, y2), thickness));
        }

        /// <summary>
        /// Replays every command the history currently holds onto a fresh bitmap; the caller owns
        /// the bitmap and disposes it.
        /// </summary>
        private static Bitmap Draw(ZoneEditorUndoRedo history)
        {
            var map = new Bitmap(20, 20);
            using (Graphics g = Graphics.FromImage(map))
            {
                // The white clear is the baseline for the asserts: a pixel still white after Do
                // means no live command painted it.
                g.Clear(Color.White);
                history.Do(g);
            }
            return map;
        }

        /// <summary>
        /// The handler receives CanUndo and CanRedo after each action, so the three strings are the
        /// state after AddCommand, after Undo and after Redo.
        /// </summary>
        [Fact]
        public void UndoAndRedoMoveTheLastCommandBackAndForth()
        {
            var history = new ZoneEditorUndoRedo();
            var states = new List<string>();
            history.UpdateAfterCommandAction += (undo, redo) => states.Add($"{undo} {redo}");

            history.AddCommand(new DrawContourCommand(Line(0, 0, 5, 5)));
            history.Undo();
            history.Redo();

            Assert.Equal(new[] { "True False", "False True", "True False" }, states);
        }

        [Fact]
        public void ANewCommandDropsWhatWasUndone()
        {
            var history = new ZoneEditorUndoRedo();
            history.AddCommand(new DrawContourCommand(Line(0, 0, 5, 5)));
            history.Undo();
            // Adding a command after an Undo discards the undone one, so nothing is left to redo.
            history.AddCommand(new DrawContourCommand(Line(1, 1, 6, 6)));

            Assert.True(history.CanUndo);
            Assert.False(history.CanRedo);
        }

        [Fact]
        public void EveryEditorKeepsAHistoryOfItsOwn()
        {
            var first = new ZoneEditorUndoRedo();
            var second = new ZoneEditorUndoRedo();
            first.AddCommand(new DrawContourCommand(Line(0, 0, 5, 5)));

            Assert.False(second.CanUndo);
            // Clearing the second history must leave the first untouched, which shows the two
            // instances share no undo state.
            second.Clear();
            Assert.True(first.CanUndo);
        }

        [Fact]
        public void PenSegmentsAreOneStepInTheZonesPenColourOnceTheStrokeEnds()
        {
            var history = new ZoneEditorUndoRedo();
            // Two joined pen segments of thickness 3, not erasing, make up one open stroke; until
            // FinishCommand it is not an undoable step (checked next), yet Draw already paints it,
            // so (8, 9) at the end of the second segment shows the secondary pen colour.
            history.AddLineInfoForCombinedCommand(Line(2, 2, 8, 2, 3), false, ZoneType.Secondary);
            history.AddLineInfoForCombinedCommand(Line(8, 2, 8, 9, 3), false, ZoneType.Secondary);
            Assert.False(history.CanUndo);
            using (Bitmap drawing = Draw(history))
                Assert.Equal(DrawPenCommand.PenColorSecondary.ToArgb(), drawing.GetPixel(8, 9).ToArgb());

            // FinishCommand turns both segments into one command, so a single Undo removes the
            // whole stroke and (2, 2), its start, is white again.
            history.FinishCommand();
            history.Undo();

            Assert.False(history.CanUndo);
            using (Bitmap undone = Draw(history))
                Assert.Equal(Color.White.ToArgb(), undone.GetPixel(2, 2).ToArgb());
        }

        [Fact]
        public void TheEraserDrawsBlackWhateverTheZone()
        {
            var history = new ZoneEditorUndoRedo();
            // A zero-length line of thickness 3 at (4, 4) with the eraser flag set; the Mask zone
            // passed with it does not change the opaque black result.
            history.AddLineInfoForCombinedCommand(Line(4, 4, 4, 4, 3), true, ZoneType.Mask);
            history.FinishCommand();

            using (Bitmap drawing = Draw(history))
                Assert.Equal(Color.FromArgb(255, 0, 0, 0).ToArgb(), drawing.GetPixel(4, 4).ToArgb());
        }

        [Fact]
        public void OnlyContoursNotUndoneAreEdgeStrokes()
        {
            // Of two contours and one finished pen stroke, the first Undo takes back the pen
            // stroke and the second the contour to (9, 9), leaving only the contour that ends at
            // (5, 5).
            var history = new ZoneEditorUndoRedo();
            history.AddCommand(new DrawContourCommand(Line(0, 0, 5, 5)));
            history.AddCommand(new DrawContourCommand(Line(1, 1, 9, 9)));
            history.AddLineInfoForCombinedCommand(Line(2, 2, 3, 3), false, ZoneType.Mask);
            history.FinishCommand();
            history.Undo();
            history.Undo();

            Assert.Equal(new[] { new Point(5, 5) }, history.EdgeStrokes.Select(l => l.P2));
        }

        [Fact]
        public void ShiftMovesEverythingDrawnAlsoWhatWasUndone()
        {
            var history = new ZoneEditorUndoRedo();
            // A 1 by 1 region whose single mask byte is 255, placed at (1, 1) in the Matrix zone.
            history.AddCommand(new DrawRegionCommand(Region.FromMask(new byte[] { 255 }, 1, 1, new Point(1, 1)), ZoneType.Matrix));
            history.AddCommand(new DrawContourCommand(Line(0, 0, 5, 0)));
            history.Undo();

            // Shift moves the live region and the undone contour alike: after Redo the contour
            // starts at (0 + 3, 0 + 2) = (3, 2) and the region pixel sits at (1 + 3, 1 + 2) = (4,
            // 3).
            history.Shift(new Point(3, 2));
            history.Redo();

            Assert.Equal(new Point(3, 2), history.EdgeStrokes.Single().P1);
            using (Bitmap drawing = Draw(history))
                Assert.Equal(DrawPenCommand.PenColorMatrix.ToArgb(), drawing.GetPixel(4, 3).ToArgb());
        }

        [Fact]
        public void APdfMaskPaintsEveryZoneInItsPenColour()
        {
            // Yellow fills columns and rows 0 to 4, magenta 10 to 14; the dictionary tells which
            // mask colour stands for which zone.
            var mask = new Image(20, 20, false, "pdf mask", true, true);
            using (Graphics g = Graphics.FromImage(mask.Bitmap))
            {
                g.FillRectangle(Brushes.Yellow, 0, 0, 5, 5);
                g.FillRectangle(Brushes.Magenta, 10, 10, 5, 5);
            }
            var colours = new Dictionary<ZoneType, Color> { { ZoneType.Mask, Color.Yellow }, { ZoneType.Matrix, Color.Magenta } };
            var history = new ZoneEditorUndoRedo();

            history.AddCommand(new DrawRegionCommand(mask, colours));

            // (2, 2) lies in the yellow square, so it takes the Mask pen colour, (12, 12) in the
            // magenta one the Matrix pen colour, and (7, 7), in neither, stays white.
            using (Bitmap drawing = Draw(history))
            {
                Assert.Equal(DrawPenCommand.PenColorMask.ToArgb(), drawing.GetPixel(2, 2).ToArgb());
                Assert.Equal(DrawPenCommand.PenColorMatrix.ToArgb(), drawing.GetPixel(12, 12).ToArgb());
                Assert.Equal(Color.White.ToArgb(), drawing.GetPixel(7, 7).ToArgb());
            }
        }
    }

    /// <summary>
    /// The mask editor (nqMaskEditorWindow, a WinForms window that opens here) and the visual
    /// settings window (likewise) with the settings and services they look up; the zone editor
    /// and the inspection settings window host WPF controls and do not open under Mono. The
    /// reference is 100 by 60 pixels. They run with the other window tests, alone (see
    /// WindowCollection).
    /// </summary>
    [Collection(nameof(WindowCollection))]
    public class ZoneWindowsTests : IDisposable
    {
        /// <summary>
        /// The global reference buffer, its presence flag and the rotation setting are captured at
        /// construction so Dispose can restore them for later tests.
        /// </summary>
        private readonly ExclusiveNativeBuffer m_PreviousReference = GD.Memory.mReference;
        private readonly bool m_PreviousPresent = GD.Production.ReferenceImagePresent;
        private readonly bool m_PreviousRotation = GD.Settings.RotateLiveImage;
        private readonly MemorySettingsService m_Settings;
        /// <summary>
        /// Kept as a field so the mask editor test seeds and reads zones on the same instance the
        /// settings service holds.
        /// </summary>
        private readonly ZoneSettings m_Zones = new ZoneSettings();

        public ZoneWindowsTests()
        {
            // Emptying the registry first means the services added here are the only ones the
            // windows can find.
            ServiceExtensions.Services.Uninitialize();
            m_Settings = new MemorySettingsService();
            m_Settings.Add(m_Zones);
            m_Settings.Add(new WebViewingSettings());
            // A 100 by 60 reference; these sizes are what the rotated coordinates in the mask
            // editor test are turned against.
            GD.Memory.mReference = new ExclusiveNativeBuffer(0, 100, 60, false);
            GD.Production.ReferenceImagePresent = true;
            new ReferenceImageProvider();
        }

        public void Dispose()
        {
            GD.Memory.mReference = m_PreviousReference;
            GD.Production.ReferenceImagePresent = m_PreviousPresent;
            // The constructor does not touch RotateLiveImage, but the mask editor test sets it, so
            // it is restored here too.
            GD.Settings.RotateLiveImage = m_PreviousRotation;
            ServiceExtensions.Services.Uninitialize();
        }

        /// <summary>
        /// Reads a private instance field by name; a wrong name makes GetField return null and
        /// GetValue then throws, and a wrong type fails the cast.
        /// </summary>
        private static T Field<T>(object window, string name)
        {
            return (T)window.GetType().GetField(name, BindingFlags.Instance | BindingFlags.NonPublic).GetValue(window);
        }

        [Fact]
        public void TheMaskEditorStoresTheShapesAsTheyWereShownTurnedBackOnARotatedView()
        {
            GD.Settings.RotateLiveImage = true;
            // One no-inspection rectangle stored at (10, 5) with size 20 by 10; the two null
            // arguments leave the other zone lists unset.
            m_Zones.SetZones(new[] { new nqShapeRectangle(new Point(10, 5), new Size(20, 10)) }, null, null);

            using (var editor = new nqMaskEditorWindow())
            {
                editor.Show();
                var context = Field<DrawingContextForms>(editor, "drawingContext");
                // With the view turned half a circle in the 100 by 60 reference, the stored
                // rectangle is shown at (100 - 10 - 20, 60 - 5 - 10) = (70, 45).
                Assert.Equal(new Rectangle(70, 45, 20, 10), context.Shapes.Single().Bounds);
                // A rectangle drawn at (0, 0), 10 by 10, in view coordinates is turned back on
                // storing to (100 - 0 - 10, 60 - 0 - 10) = (90, 50).
                context.AddRectangle(new Rectangle(0, 0, 10, 10), Color.Yellow);

                // Clicking Close is what writes the shapes back into the zone settings, after
                // which both locations are checked.
                Field<Button>(editor, "button_Close").PerformClick();
            }

            Assert.Equal(new[] { new Point(10, 5), new Point(90, 50) }, m_Zones.NoInspectionZones.Select(z => z.Location));
        }

        [Fact]
        public void TheVisualSettingsZoomInOnTheReferenceAndBack()
        {
            // The visual settings window looks up these settings on opening, so each is registered
            // beforehand.
            m_Settings.Add(new nqSystemSettingsDefectViewEnhancement());
            m_Settings.Add(new AveragingSettings());
            m_Settings.Add(new InspectionSettings());
            m_Settings.Add(new ScanModeInspectionSettings());
            m_Settings.Add(new UISettings());
            m_Settings.Add(new ZoomConfig());
            var glow = new GlowManagerService();

            using (var window = new nqVisualSettingsWindow())
            {
                window.Show();
                // With no manual zoom yet, zooming out is disabled; one zoom in sets ManualZoom
                // and enables it, and the 1:1 button clears ManualZoom again.
                Assert.False(Field<Button>(window, "button_ZoomOut").Enabled);

                Field<Button>(window, "button_ZoomIn").PerformClick();
                Assert.NotNull(glow.ManualZoom);
                Assert.True(Field<Button>(window, "button_ZoomOut").Enabled);

                Field<Button>(window, "button_Zoom1").PerformClick();
                Assert.Null(glow.ManualZoom);
                // The window lives as long as the program; disposed here, it first lets go of the
                // reference image service (later tests set the reference image), as on FormClosed.
                WindowDriver.Handler(window, "nqVisualSettingsWindow_FormClosed", new FormClosedEventArgs(CloseReason.None));
            }
        }
    }
}
