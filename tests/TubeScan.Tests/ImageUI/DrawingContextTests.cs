/*
 * Exercises the mask editor and measurement tool drawing contexts by feeding left-button mouse
 * events to a 100×100 picture box holding a 100×100 bitmap, so unzoomed client coordinates equal
 * image coordinates. Each test builds its own box and context. The context reacts to the box's
 * mouse handlers and reports through callbacks such as OnButtonStateChangedAction,
 * OnAfterShapeAdded and OnSelectionStateChanged, which the tests capture into lists. Measurement
 * zones are built either from data objects made by DualData or by mouse placement, using the
 * initial processing-area size from Settings.
 */
using System;
using System.Collections.Generic;
using System.Drawing;
using System.Linq;
using System.Windows.Forms;
using ImageUI;
using ImageUI.Shapes;
using TubeContracts.Configuration;
using TubeContracts.Enums;
using TubeContracts.Inspection;
using Xunit;

namespace TubeScan.Tests.ImageUI
{
    /// <summary>
    /// The WinForms drawing contexts of the mask editor and the measurement tool, worked with the
    /// mouse on a picture box as large as the image (one client pixel per image pixel).
    /// </summary>
    public class DrawingContextTests
    {
        /// <summary>
        /// The box calls the protected mouse handlers directly, so the context sees the events
        /// without a window, a message loop or real input.
        /// </summary>
        private class Box : PictureBox
        {
            public Box()
            {
                // This matches the 100×100 bitmaps the tests assign, which keeps one client pixel
                // per image pixel while unzoomed.
                Size = new Size(100, 100);
            }

            public void Press(int x, int y, int clicks = 1) => OnMouseDown(new MouseEventArgs(MouseButtons.Left, clicks, x, y, 0));

            /// <summary>
            /// A move reports zero clicks while the left button is held, which is how a drag is
            /// presented to the context.
            /// </summary>
            public void Drag(int x, int y) => OnMouseMove(new MouseEventArgs(MouseButtons.Left, 0, x, y, 0));

            public void Release(int x, int y) => OnMouseUp(new MouseEventArgs(MouseButtons.Left, 1, x, y, 0));

            /// <summary>
            /// A click is a press and a release at the same point with no move in between.
            /// </summary>
            public void Click(int x, int y)
            {
                Press(x, y);
                Release(x, y);
            }

            /// <summary>
            /// Only one intermediate move is sent, so the drag handling must work from that single
            /// step.
            /// </summary>
            public void DragFromTo(int x1, int y1, int x2, int y2)
            {
                Press(x1, y1);
                Drag(x2, y2);
                Release(x2, y2);
            }
        }

        /// <summary>
        /// A plain data holder; the measurement tool reads and writes Location and the
        /// processing-area size.
        /// </summary>
        private class Reticle : IReticleData
        {
            public int Id { get; set; }
            public int ParentId { get; set; }
            public Point Location { get; set; }
            public int ProcessingAreaWidth { get; set; }
            public int ProcessingAreaHeight { get; set; }
        }

        private class Data : IMeasurementData
        {
            public int Id { get; set; }
            public int ParentId { get; set; }
            /// <summary>
            /// The list starts empty, so DualData can add reticles straight away.
            /// </summary>
            public IList<IReticleData> ReticlesGeneric { get; set; } = new List<IReticleData>();
            public double NegativeToleranceInMillimeter { get; set; }
            public double PositiveToleranceInMillimeter { get; set; }
            public MeasurementOrientation Orientation { get; set; }
            public GrayValueProfileEvaluationMode EvaluationMode { get; set; }
            public DistanceMonitoringProcessingMethod ProcessingMethod { get; set; }
            /// <summary>
            /// The fixed values keep the object neutral; these tests only use Id, ReticlesGeneric
            /// and the reticles' ParentId.
            /// </summary>
            public bool Failed => false;
            public bool ReferenceFailed { get; set; }
            public int EdgeThreshold => 0;
            public int IconBasedRegistrationSearchSizeXInPixel => 0;
            public int IconBasedRegistrationSearchSizeYInPixel => 0;
            public void SetResult(bool failed, string displayResult, int repeatIndex) { }
        }

        /// <summary>
        /// The initial area of 10×6 sets the size of every zone placed by mouse below. Ten allowed
        /// zones keeps the limit out of the way except where a test lowers it.
        /// </summary>
        private class Settings : IDistanceMonitoringSettings
        {
            public bool Enabled => true;
            public int InitialProcessingAreaWidth { get; set; } = 10;
            public int InitialProcessingAreaHeight { get; set; } = 6;
            public Color ProcessingAreaColor => Color.Blue;
            public byte ProcessingAreaAlpha => 80;
            public int SkipMeasurements { get; set; }
            public DistanceMonitoringProtocolEntryFrequency ProtocolEntryFrequency { get; set; }
            public int IconBasedUpSamplingScaleX { get; set; }
            public int IconBasedUpSamplingScaleY { get; set; }
            public bool DebugDisableInspection { get; set; }
            public bool DebugHideResults { get; set; }
            public bool DebugShowGrayValueProfileInEditor { get; set; }
            public bool DebugDisableMeasurement { get; set; }
            public int ProcessingAreaTransparency { get; set; }
            public string ProcessingAreaColorName { get; set; }
            public GrayValueProfileEvaluationMode EvaluationMode => default(GrayValueProfileEvaluationMode);
            public int MaximumNumberOfPixelsPerProcessingLine { get; set; }
            public int MaximumNumberOfProcessingLinesPerMeasurement { get; set; }
            public int MaximumNumberOfZonesAllowed { get; set; } = 10;
            public int MinimumNumberOfPixelsPerProcessingLine => 0;
            public GrayValueProfileChannelIndex ColorChannel => default(GrayValueProfileChannelIndex);
            public GrayValueProfilePreciseEdgeDetectionMethod EdgeDetectionMethod => default(GrayValueProfilePreciseEdgeDetectionMethod);
            public GrayValueProfileFilterType FilterType { get; set; }
            public int MinimumGradientPerEdgePixel { get; set; }
        }

        /// <summary>
        /// A null list is allowed, because the null-conditional Add simply drops the state reports.
        /// </summary>
        private static DrawingContextFormsMaskEditor MaskEditor(Box box, List<ButtonsActiveState> states = null)
        {
            var context = new DrawingContextFormsMaskEditor(box) { Image = new Bitmap(100, 100) };
            context.OnButtonStateChangedAction = s => states?.Add(s);
            return context;
        }

        /// <summary>
        /// The two reticles sit at (20,20) and (60,20), each with a 10×10 area. The zone therefore
        /// spans x 15..65 and y 15..25, and reticle 2 lies under the press point (60,20) used by
        /// later tests.
        /// </summary>
        private static Data DualData(int id)
        {
            var data = new Data { Id = id };
            data.ReticlesGeneric.Add(new Reticle { Id = 1, Location = new Point(20, 20), ProcessingAreaWidth = 10, ProcessingAreaHeight = 10 });
            data.ReticlesGeneric.Add(new Reticle { Id = 2, Location = new Point(60, 20), ProcessingAreaWidth = 10, ProcessingAreaHeight = 10 });
            return data;
        }

        [Fact]
        public void ARectangleIsCreatedByADragSelectedAndTheStateReturnsToNormal()
        {
            var box = new Box();
            var context = MaskEditor(box);
            context.CurrentShapeCreationState = ShapeCreationState.Rectangle;
            // Dragging up-left from (60,50) to (20,10) still yields a normal rectangle: top-left
            // (20,10), width 60−20=40 and height 50−10=40.
            box.DragFromTo(60, 50, 20, 10);

            var shape = Assert.IsType<RectangleShape>(Assert.Single(context.Shapes));
            Assert.Equal(new Rectangle(20, 10, 40, 40), shape.Bounds);
            Assert.Equal(ShapeCreationState.Normal, context.CurrentShapeCreationState);
            // DeleteShape with no argument removes the shape that the creation left selected.
            context.DeleteShape();
            Assert.Empty(context.Shapes);
        }

        [Fact]
        public void ADragSmallerThanFivePixelsCreatesNothing()
        {
            var box = new Box();
            var context = MaskEditor(box);
            context.CurrentShapeCreationState = ShapeCreationState.Ellipse;
            // The width here is 3, under five pixels, while the height is 30, so one short side is
            // enough for the shape to be discarded.
            box.DragFromTo(10, 10, 13, 40);
            Assert.Empty(context.Shapes);
        }

        [Fact]
        public void APolygonClosesOnItsFirstPointOrWhenAccepted()
        {
            var box = new Box();
            var context = MaskEditor(box);
            context.CurrentShapeCreationState = ShapeCreationState.Polygon;
            box.Click(10, 10);
            box.Click(50, 10);
            box.Click(30, 40);
            // The click at (11,11) lies next to the first point (10,10), so it closes the polygon
            // instead of adding a fourth point.
            box.Click(11, 11);
            var polygon = Assert.IsType<PolygonShape>(Assert.Single(context.Shapes));
            Assert.Equal(new[] { new Point(10, 10), new Point(50, 10), new Point(30, 40) }, polygon.Points);

            context.CurrentShapeCreationState = ShapeCreationState.Polygon;
            box.Click(60, 60);
            box.Click(90, 60);
            box.Click(90, 90);
            // AcceptCreatedShape closes the open three-point polygon without a click on its first
            // point.
            context.AcceptCreatedShape();
            Assert.Equal(2, context.Shapes.Count);
        }

        [Fact]
        public void AShapeIsMovedByDraggingItButNotOffTheImage()
        {
            var box = new Box();
            var context = MaskEditor(box);
            context.AddRectangle(new Rectangle(10, 10, 20, 20), Color.Yellow);
            // The press at (20,20) hits the rectangle. The move of (−20,+5) would put its left
            // edge at −10, so that edge is held at 0 while the vertical move is kept, giving
            // (0,15).
            box.DragFromTo(20, 20, 0, 25);
            Assert.Equal(new Rectangle(0, 15, 20, 20), context.Shapes[0].Bounds);
        }

        [Fact]
        public void ACornerOfTheSelectedShapeReshapesIt()
        {
            var box = new Box();
            var context = MaskEditor(box);
            context.AddEllipse(new Rectangle(10, 10, 20, 20), Color.Yellow);
            // The first click selects the ellipse, so its corner handles become active. The drag
            // then takes the corner (30,30) to (50,40), while the opposite corner stays at
            // (10,10).
            box.Click(20, 20);
            box.DragFromTo(30, 30, 50, 40);
            Assert.Equal(new Rectangle(10, 10, 40, 30), context.Shapes[0].Bounds);
        }

        [Fact]
        public void MovingAllShapesMovesEveryShapeWithOneDrag()
        {
            var box = new Box();
            var context = MaskEditor(box);
            context.AddRectangle(new Rectangle(10, 10, 10, 10), Color.Yellow);
            context.AddPolygon(new List<Point> { new Point(50, 50), new Point(60, 50), new Point(55, 60) }, Color.Yellow);
            context.MoveAllShapes = true;
            // The press at (80,80) is on no shape, yet with MoveAllShapes set the offset (+5,−10)
            // moves both shapes. The rectangle goes from (10,10) to (15,0) and the polygon's
            // bounds from (50,50) to (55,40).
            box.DragFromTo(80, 80, 85, 70);
            Assert.Equal(new Rectangle(15, 0, 10, 10), context.Shapes[0].Bounds);
            Assert.Equal(new Rectangle(55, 40, 10, 10), context.Shapes[1].Bounds);
        }

        [Fact]
        public void WhileAShapeIsCreatedOnlyItsButtonCanBeUsedAndZoomingInAllowsZoomingOut()
        {
            var box = new Box();
            var states = new List<ButtonsActiveState>();
            var context = MaskEditor(box, states);
            context.AddRectangle(new Rectangle(10, 10, 10, 10), Color.Yellow);
            context.CurrentShapeCreationState = ShapeCreationState.Polygon;
            // The last report is the one caused by entering polygon creation.
            ButtonsActiveState last = states.Last();
            Assert.True(last.CreatePolygon);
            Assert.False(last.CreateRectangle || last.CreateEllipse || last.AllowMoveShapes || last.CanZoomOut);

            // Judged by CanZoomOut turning on and then off, Zoom(false) acts here as zoom in and
            // the parameterless Zoom() as zoom out.
            context.Zoom(false);
            Assert.True(states.Last().CanZoomOut);
            context.Zoom();
            Assert.False(states.Last().CanZoomOut);
        }

        [Fact]
        public void ZoomedInAPressIsTakenInImagePixels()
        {
            var box = new Box();
            var context = MaskEditor(box);
            context.Zoom(false);
            context.CurrentShapeCreationState = ShapeCreationState.Rectangle;
            // The expected corners are consistent with a view enlarged 1.5 times about the image
            // centre: 16.67 + 50/1.5 = 50 and 16.67 + 80/1.5 = 70, giving (50,50,20,20).
            box.DragFromTo(50, 50, 80, 80);
            Assert.Equal(new Rectangle(50, 50, 20, 20), context.Shapes[0].Bounds);
        }

        [Fact]
        public void ZonesOfDataObjectsKeepTheirIdsAndAreFoundByTheirObject()
        {
            var context = new DrawingContextFormsMeasurementTool(new Box(), new Settings()) { Image = new Bitmap(100, 100) };
            Data data = DualData(7);
            context.AddZoneFromDataObject(data);
            // The second object has the same Id, 7, so its zone gets the next id, 8, as the final
            // assertion shows.
            context.AddZoneFromDataObject(DualData(7));

            // The lookup goes by the object itself, which is kept in Tag, not by id, so the first
            // data object finds its own zone.
            MeasurementZone zone = context.FindZoneByObject(data);
            Assert.Equal(7, zone.Id);
            Assert.Equal(2, zone.Reticles.Count);
            Assert.Same(data, zone.Tag);
            Assert.Equal(8, ((MeasurementZone)context.Shapes[1]).Id);
        }

        [Fact]
        public void AZoneFillsItsDataObjectWithItsReticles()
        {
            var box = new Box();
            var context = new DrawingContextFormsMeasurementTool(box, new Settings()) { Image = new Bitmap(100, 100) };
            context.AddZoneFromDataObject(DualData(3));
            // The press at (60,20) lands on reticle 2, so only that reticle moves, to (70,30).
            box.DragFromTo(60, 20, 70, 30);

            MeasurementZone zone = (MeasurementZone)context.Shapes[0];
            IMeasurementData target = DualData(0);
            IList<IReticleData> reticles = target.ReticlesGeneric;
            // Both arguments are passed by ref, so FillDataObject may replace the object and its
            // reticle list; the assertions read whatever references they hold afterwards.
            zone.FillDataObject(ref target, ref reticles);
            Assert.Equal(3, target.Id);
            Assert.Equal(new Point(20, 20), reticles[0].Location);
            Assert.Equal(new Point(70, 30), reticles[1].Location);
            // The zone's id, 3, replaces the target's Id of 0 and is written as the ParentId of
            // the reticles.
            Assert.Equal(3, reticles[1].ParentId);
        }

        [Fact]
        public void ARepeatZoneIsPlacedByAPressWithTheInitialProcessingArea()
        {
            var box = new Box();
            var context = new DrawingContextFormsMeasurementTool(box, new Settings()) { Image = new Bitmap(100, 100) };
            Shape added = null;
            context.OnAfterShapeAdded = s => added = s;
            context.CurrentShapeCreationState = ShapeCreationState.AddMeasurementZoneRepeat;
            // The press point becomes the centre of the initial 10×6 area: (40−5, 30−3) gives
            // (35,27,10,6).
            box.Click(40, 30);

            var zone = Assert.IsType<MeasurementZone>(added);
            Assert.Equal(new Rectangle(35, 27, 10, 6), zone.Bounds);
            // After one zone is placed the state drops to Nothing, so a further press places
            // nothing.
            Assert.Equal(ShapeCreationState.Nothing, context.CurrentShapeCreationState);
        }

        [Fact]
        public void ADualZoneIsPlacedByAPressForEachReticle()
        {
            var box = new Box();
            var context = new DrawingContextFormsMeasurementTool(box, new Settings()) { Image = new Bitmap(100, 100) };
            context.CurrentShapeCreationState = ShapeCreationState.AddMeasurementZoneDual;
            box.Click(20, 50);
            // The first press only fixes reticle 1; the zone is added on the second press.
            Assert.Empty(context.Shapes);
            box.Click(80, 50);
            var zone = Assert.IsType<MeasurementZone>(Assert.Single(context.Shapes));
            Assert.Equal(2, zone.Reticles.Count);
            // The bounds enclose both 10×6 areas: x runs from 20−5=15 to 80+5=85 (width 70), and y
            // starts at 50−3=47 with height 6.
            Assert.Equal(new Rectangle(15, 47, 70, 6), zone.Bounds);
        }

        [Fact]
        public void AMultiZoneDividesTheDraggedRectangleIntoTheGridAskedFor()
        {
            var box = new Box();
            var context = new DrawingContextFormsMeasurementTool(box, new Settings()) { Image = new Bitmap(100, 100) };
            // The callback chooses a 3×2 grid. Returning null instead cancels the creation, as the
            // second half of the test shows.
            context.OnGetNumberOfMultiZones = (count, cursor) => new DrawingContext.NumberOfMultiZones { Horizontal = 3, Vertical = 2 };
            context.CurrentShapeCreationState = ShapeCreationState.AddMeasurementZoneMulti;
            box.DragFromTo(0, 0, 60, 40);

            var multi = Assert.IsType<MultiMeasurementZone>(Assert.Single(context.Shapes));
            Assert.Equal(6, multi.Children.Count);
            Assert.All(multi.Children, c => Assert.True(c.HasParent));
            // The 60×40 drag gives 20×20 cells. The first cell's centre (10,10) holds a 10×6 area,
            // hence (5,7,10,6).
            Assert.Equal(new Rectangle(5, 7, 10, 6), multi.Children[0].Bounds);
            Assert.True(context.IsMultiZoneId(multi.Children[5].Id));

            context.OnGetNumberOfMultiZones = (count, cursor) => null;
            context.CurrentShapeCreationState = ShapeCreationState.AddMeasurementZoneMulti;
            // Because the grid is null, only the first multi zone remains.
            box.DragFromTo(0, 50, 60, 90);
            Assert.Single(context.Shapes);
        }

        [Fact]
        public void DraggingAReticleOfADualZoneMovesItAloneAndReportsTheChange()
        {
            var box = new Box();
            var context = new DrawingContextFormsMeasurementTool(box, new Settings()) { Image = new Bitmap(100, 100) };
            Data data = DualData(1);
            context.AddZoneFromDataObject(data);
            var events = new List<string>();
            var selections = new List<Tuple<int, int>>();
            context.OnSelectionStateChanged = (zone, reticle, cursor) => selections.Add(Tuple.Create(zone, reticle));
            context.BeforeZoneChangingAction = s => events.Add("before");
            context.AfterZoneChangedAction = s => events.Add("after");
            context.OnMeasurementZoneMoved = () => events.Add("moved");

            // The press at (60,20) picks reticle 2 of zone 1, and the drag moves only that
            // reticle, to (60,40).
            box.DragFromTo(60, 20, 60, 40);
            Assert.Equal(Tuple.Create(1, 2), selections.Last());
            Assert.Equal(MeasurementZoneSelectionState.SelectedReticle, context.SelectionState);
            // The change notifications arrive in the order before, moved, after.
            Assert.Equal(new[] { "before", "moved", "after" }, events);
            MeasurementZone moved = context.FindZoneByObject(data);
            // Reticle 1 stays at (20,20) and reticle 2 is now at (60,40), so the bounds run from
            // (15,15) to (65,45), which is (15,15,50,30).
            Assert.Equal(new Rectangle(15, 15, 50, 30), moved.Bounds);

            // (40,30) is inside the zone bounds but on no reticle area, so the selection widens to
            // the whole zone.
            box.Click(40, 30);
            Assert.Equal(MeasurementZoneSelectionState.SelectedZone, context.SelectionState);
        }

        [Fact]
        public void TheCreateButtonsAreOffOnceTheMaximumNumberOfZonesIsReached()
        {
            var states = new List<ButtonsActiveState>();
            var context = new DrawingContextFormsMeasurementTool(new Box(), new Settings { MaximumNumberOfZonesAllowed = 1 })
            {
                OnButtonStateChangedAction = states.Add
            };
            // This forces a state report before any zone exists, while creation is still allowed.
            context.ChangeButtonStates();
            Assert.True(states.Last().CreateMeasurementZoneRepeat);
            context.AddZoneFromDataObject(DualData(1));
            // A single zone reaches the limit of 1, so all three create buttons report off.
            Assert.False(states.Last().CreateMeasurementZoneRepeat || states.Last().CreateMeasurementZoneDual || states.Last().CreateMeasurementZoneMulti);
        }
    }
}
