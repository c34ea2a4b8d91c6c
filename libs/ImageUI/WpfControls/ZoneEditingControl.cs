using System;
using System.Collections.Generic;
using System.Linq;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Controls.Primitives;
using System.Windows.Input;
using System.Windows.Media;
using System.Windows.Media.Imaging;
using ImageUI.WpfControls.Shapes;
using JalbeNix.ServiceRegistry;
using JalbeNix.ServiceRegistry.ServiceContracts;
using TubeContracts.Configuration;
using TubeContracts.Configuration.Inspection;
using TubeContracts.Enums;

namespace ImageUI.WpfControls
{
    using DrawingContext = System.Windows.Media.DrawingContext;
    using Rectangle = ImageUI.WpfControls.Shapes.Rectangle;

    /// <summary>
    /// The zone editor on the reference image (WPF, hosted in the zone editor window). It shows
    /// Source (the image with the zone pixel map laid over it) and OverlaySource (the enhanced
    /// inspection zones) in the image's pixel coordinates, in which it also takes and reports
    /// every point; the mouse wheel zooms around the cursor, a drag on the empty image in the Drag
    /// mode or with the right button moves the view, ZoomFull shows the whole image.
    /// <para>The drawing mode says what a press does: Contour draws a straight edge from press to
    /// release (NewEdgeDrawnAction); Pen and Eraser draw strokes of DrawingIndicatorSize pixels,
    /// reported segment by segment (NewPixelBasedStrokeDrawnAction) and finished on release
    /// (PixelBasedDrawingFinishedAction), which the window turns into undoable commands;
    /// MagicWand reports the pressed point; Rectangle and Ellipse create a shape of the current
    /// zone type by a drag, Polygon by a press per point (closed on the first point or by a double
    /// click); Drag selects, moves and reshapes shapes (a selected shape shows its handles).
    /// Pressing a shape of another zone type makes that the current zone type. While MoveAllShapes
    /// is on a drag shows all shapes moved and reports the start and the moved point
    /// (StartPointSetAction, AllZonesMovingAction) until it is switched off; the window then
    /// moves the shapes (MoveShapes).</para>
    /// <para>Secondary rectangles are text or texture inspection zones while that inspection is
    /// on; their moves and resizes are reported (EnhancedInspectionZone...). The button in the top
    /// right corner switches between the regular and the full size (ControlResizeAction).</para>
    /// </summary>
    public class ZoneEditingControl : UserControl
    {
        /// <summary>
        /// How near (screen pixels) a press must be to a shape to hit it, or to the first point of
        /// a polygon to close it.
        /// </summary>
        private const double HitDistance = 6.0;

        private const double WheelZoomStep = 1.25;

        /// <summary>
        /// Screen pixels per image pixel at the largest zoom.
        /// </summary>
        private const double MaximumScale = 16.0;

        private enum DragKind
        {
            None,
            Pan,
            Move,
            Resize,
            MoveAll,
            Create,
            Contour,
            Stroke
        }

        private readonly Grid root;
        private readonly Canvas world;
        private readonly Image image;
        private readonly Image overlay;
        private readonly Canvas shapeLayer;
        private readonly FeedbackLayer feedback;
        private readonly ToggleButton fullSizeButton;
        private readonly MatrixTransform worldTransform = new MatrixTransform();
        private readonly TranslateTransform moveAllTransform = new TranslateTransform();
        private readonly List<ShapeBase> shapes = new List<ShapeBase>();

        private ImageSource source;
        private ImageSource overlaySource;
        private Size imageSize = Size.Empty;
        private double scale = 1.0;
        private Vector translation;
        private bool fitted = true;

        private ZoneType currentZoneType;
        private bool moveAllShapes;
        private int drawingIndicatorSize = 1;
        private ShapeBase selectedShape;

        private DragKind drag;
        private Point pressPoint;
        private Point lastPoint;
        private Point lastScreenPoint;
        private int handleIndex;
        private bool moved;
        private Point? moveAllStart;
        private Vector moveAllOffset;
        private Vector moveAllOffsetAtPress;
        private readonly List<Point> polygonPoints = new List<Point>();

        public ZoneEditingControl()
        {
            image = new Image { Stretch = Stretch.Fill };
            overlay = new Image { Stretch = Stretch.Fill };
            RenderOptions.SetBitmapScalingMode(image, BitmapScalingMode.NearestNeighbor);
            RenderOptions.SetBitmapScalingMode(overlay, BitmapScalingMode.NearestNeighbor);
            shapeLayer = new Canvas { RenderTransform = moveAllTransform, IsHitTestVisible = false };
            feedback = new FeedbackLayer(this) { IsHitTestVisible = false };
            world = new Canvas { RenderTransform = worldTransform, HorizontalAlignment = HorizontalAlignment.Left, VerticalAlignment = VerticalAlignment.Top };
            world.Children.Add(image);
            world.Children.Add(overlay);
            world.Children.Add(shapeLayer);
            world.Children.Add(feedback);
            fullSizeButton = new ToggleButton
            {
                Content = "\u2922",
                FontSize = 18,
                Width = 36,
                Height = 36,
                Margin = new Thickness(6),
                HorizontalAlignment = HorizontalAlignment.Right,
                VerticalAlignment = VerticalAlignment.Top,
                Opacity = 0.8,
                Focusable = false
            };
            fullSizeButton.Checked += (sender, e) => ControlResizeAction?.Invoke(true);
            fullSizeButton.Unchecked += (sender, e) => ControlResizeAction?.Invoke(false);
            root = new Grid { Background = Brushes.DimGray, ClipToBounds = true };
            root.Children.Add(world);
            root.Children.Add(fullSizeButton);
            Content = root;
            SizeChanged += (sender, e) =>
            {
                if (fitted)
                {
                    ZoomFull();
                }
                else
                {
                    SetView(scale, translation);
                }
            };
        }

        /// <summary>
        /// The colours and limits of all zone editors.
        /// </summary>
        public static IZoneEditorSettings Settings { get; private set; } = new ZoneEditorDefaults(
            System.Drawing.Color.Cyan, System.Drawing.Color.Magenta, System.Drawing.Color.Yellow, System.Drawing.Color.Purple, 5, 127);

        /// <summary>
        /// Takes the zone colours, the smallest shape size and the overlay transparency of the zone
        /// processing settings; the label colour stays.
        /// </summary>
        public static void ApplySettings(IZoneProcessingSystemSettings settings)
        {
            if (settings == null)
            {
                return;
            }
            Settings = new ZoneEditorDefaults(Settings.LabelColor, settings.MatrixColor, settings.MaskColor, settings.SecondaryZoneColor,
                settings.MinimumRectangleBasedShapeSizeInPixel, settings.PixelMapOverlayTransparency);
        }

        /// <summary>
        /// A contour edge was drawn (image pixels, stroke 1).
        /// </summary>
        public Action<LineStruct> NewEdgeDrawnAction { get; set; }

        /// <summary>
        /// A segment of a pen (false) or eraser (true) stroke was drawn in the current zone type.
        /// </summary>
        public Action<DrawingLineInfo, bool, ZoneType> NewPixelBasedStrokeDrawnAction { get; set; }

        /// <summary>
        /// A pen or eraser stroke is finished (the button was released).
        /// </summary>
        public Action PixelBasedDrawingFinishedAction { get; set; }

        /// <summary>
        /// Pressing a shape changed the current zone type to the shape's.
        /// </summary>
        public Action<ZoneType> ZoneTypeChangedAction { get; set; }

        /// <summary>
        /// While all shapes move: the start point moved by the whole move so far.
        /// </summary>
        public Action<Point> AllZonesMovingAction { get; set; }

        /// <summary>
        /// The first press after MoveAllShapes was switched on: the point all moves are measured from.
        /// </summary>
        public Action<Point> StartPointSetAction { get; set; }

        /// <summary>
        /// A rectangle, ellipse or polygon was created.
        /// </summary>
        public Action<ShapeBase> ShapeBasedZoneCreatedAction { get; set; }

        /// <summary>
        /// The full size button was switched: true for the full size.
        /// </summary>
        public Action<bool> ControlResizeAction { get; set; }

        /// <summary>
        /// The image was pressed.
        /// </summary>
        public Action ControlTouchedAction { get; set; }

        /// <summary>
        /// While dragging: the press point and the current point.
        /// </summary>
        public Action<Point, Point> DebugStartAndMovePointAction { get; set; }

        /// <summary>
        /// The image was pressed with the magic wand.
        /// </summary>
        public Action<Point> MagicWandImageTouchDownAction { get; set; }

        public Action ZoomChangedAction { get; set; }

        /// <summary>
        /// A text or texture inspection zone starts to move.
        /// </summary>
        public Action EnhancedInspectionZoneStartMove { get; set; }

        public Action EnhancedInspectionZoneStopMove { get; set; }

        /// <summary>
        /// A text or texture inspection zone starts to be resized; the resize ends with the release
        /// of the left button (MouseLeftButtonUp).
        /// </summary>
        public Action EnhancedInspectionZoneResize { get; set; }

        /// <summary>
        /// The zone type new shapes and strokes get.
        /// </summary>
        public ZoneType CurrentZoneType
        {
            get { return currentZoneType; }
            set
            {
                currentZoneType = value;
                feedback.InvalidateVisual();
            }
        }

        public ZoneEditorDrawingMode DrawingMode { get; private set; } = ZoneEditorDrawingMode.Drag;

        /// <summary>
        /// The pen and eraser width in image pixels, shown around the cursor.
        /// </summary>
        public int DrawingIndicatorSize
        {
            get { return drawingIndicatorSize; }
            set
            {
                drawingIndicatorSize = Math.Max(1, value);
                feedback.InvalidateVisual();
            }
        }

        /// <summary>
        /// Screen pixels per image pixel, across (X) and down (Y).
        /// </summary>
        public Vector GridToCanvasScaling => new Vector(scale, scale);

        /// <summary>
        /// Switching it off takes back the shown move; the shapes stay where they were until
        /// MoveShapes moves them.
        /// </summary>
        public bool MoveAllShapes
        {
            get { return moveAllShapes; }
            set
            {
                moveAllShapes = value;
                moveAllStart = null;
                moveAllOffset = new Vector();
                moveAllTransform.X = moveAllTransform.Y = 0;
                if (value)
                {
                    UnselectAllShapes();
                }
            }
        }

        /// <summary>
        /// The image the zones are edited on; a new image size shows the whole image.
        /// </summary>
        public ImageSource Source
        {
            get { return source; }
            set
            {
                source = value;
                image.Source = value;
                Size size = PixelSize(value);
                image.Width = size.IsEmpty ? 0 : size.Width;
                image.Height = size.IsEmpty ? 0 : size.Height;
                if (size != imageSize)
                {
                    imageSize = size;
                    ZoomFull();
                }
            }
        }

        /// <summary>
        /// An image laid over Source, pixel for pixel (the enhanced inspection zones).
        /// </summary>
        public ImageSource OverlaySource
        {
            get { return overlaySource; }
            set
            {
                overlaySource = value;
                overlay.Source = value;
                Size size = PixelSize(value);
                overlay.Width = size.IsEmpty ? 0 : size.Width;
                overlay.Height = size.IsEmpty ? 0 : size.Height;
            }
        }

        public FrameworkElementBase SelectedShape => selectedShape;

        /// <summary>
        /// The shapes in drawing order.
        /// </summary>
        public IEnumerable<FrameworkElementBase> Shapes => shapes.ToList();

        /// <summary>
        /// True while the rectangle tool draws texture inspection zones: secondary zones with the
        /// texture (and not the text) inspection on.
        /// </summary>
        public bool TextureRectangleIsActive =>
            DrawingMode == ZoneEditorDrawingMode.Rectangle && CurrentZoneType == ZoneType.Secondary &&
            TextureInspectionEnabled && !TextInspectionEnabled;

        /// <summary>
        /// True for a secondary rectangle while the text or texture inspection is on.
        /// </summary>
        public bool TreatAsEnhancedInspectionZone(ShapeBase shape)
        {
            return shape is Rectangle && shape.Layout is ShapeSecondaryLayout &&
                (TextInspectionEnabled || TextureInspectionEnabled);
        }

        /// <summary>
        /// Sets the drawing mode and drops a polygon being drawn.
        /// </summary>
        public void SetDrawingMode(ZoneEditorDrawingMode mode)
        {
            DrawingMode = mode;
            polygonPoints.Clear();
            drag = DragKind.None;
            Cursor = mode == ZoneEditorDrawingMode.Drag ? Cursors.Arrow : Cursors.Cross;
            feedback.InvalidateVisual();
        }

        public void AddRectangle(Rect rect, ZoneType zoneType)
        {
            AddShape(new Rectangle(rect, LayoutOf(zoneType)));
        }

        public void AddEllipse(Rect rect, ZoneType zoneType)
        {
            AddShape(new Ellipse(rect, LayoutOf(zoneType)));
        }

        public void AddPolygon(IEnumerable<Point> points, ZoneType zoneType)
        {
            AddShape(new Polygon(points, LayoutOf(zoneType)));
        }

        public void DeleteSelectedShape()
        {
            if (selectedShape != null)
            {
                RemoveShape(selectedShape);
            }
        }

        public void DeleteAllShapes()
        {
            foreach (ShapeBase shape in shapes.ToList())
            {
                RemoveShape(shape);
            }
            polygonPoints.Clear();
        }

        public void UnselectAllShapes()
        {
            shapes.ForEach(s => s.IsSelected = false);
            selectedShape = null;
        }

        /// <summary>
        /// Moves every shape by the offset (image pixels).
        /// </summary>
        public void MoveShapes(Vector offset)
        {
            shapes.ForEach(s => s.MoveBy(offset));
        }

        public void Redraw()
        {
            shapes.ForEach(s => s.InvalidateVisual());
            feedback.InvalidateVisual();
            InvalidateVisual();
        }

        /// <summary>
        /// Shows the secondary rectangles as text or texture inspection zones, or as plain zones,
        /// as the inspection settings now say.
        /// </summary>
        public void UpdateSecondaryZones()
        {
            foreach (ShapeBase shape in shapes)
            {
                shape.IsEnhancedInspectionZone = TreatAsEnhancedInspectionZone(shape);
            }
        }

        /// <summary>
        /// Shows the whole image, centred.
        /// </summary>
        public void ZoomFull()
        {
            fitted = true;
            double fit = FitScale;
            SetView(fit, new Vector((ActualWidth - imageSize.Width * fit) / 2, (ActualHeight - imageSize.Height * fit) / 2));
        }

        protected override void OnMouseLeftButtonDown(MouseButtonEventArgs e)
        {
            base.OnMouseLeftButtonDown(e);
            ControlTouchedAction?.Invoke();
            Point p = e.GetPosition(world);
            pressPoint = lastPoint = p;
            lastScreenPoint = e.GetPosition(this);
            moved = false;
            CaptureMouse();
            if (moveAllShapes)
            {
                if (!moveAllStart.HasValue)
                {
                    moveAllStart = p;
                    StartPointSetAction?.Invoke(p);
                }
                moveAllOffsetAtPress = moveAllOffset;
                drag = DragKind.MoveAll;
                return;
            }
            switch (DrawingMode)
            {
                case ZoneEditorDrawingMode.ContourLines:
                    drag = DragKind.Contour;
                    break;
                case ZoneEditorDrawingMode.Pen:
                case ZoneEditorDrawingMode.Eraser:
                    drag = DragKind.Stroke;
                    ReportStroke(p, p);
                    break;
                case ZoneEditorDrawingMode.MagicWand:
                    drag = DragKind.None;
                    MagicWandImageTouchDownAction?.Invoke(p);
                    break;
                case ZoneEditorDrawingMode.Polygon:
                    drag = DragKind.None;
                    PressPolygon(p, e.ClickCount);
                    break;
                case ZoneEditorDrawingMode.Rectangle:
                case ZoneEditorDrawingMode.Ellipse:
                    if (!PressSelectedShape(p))
                    {
                        UnselectAllShapes();
                        drag = DragKind.Create;
                    }
                    break;
                default:
                    if (!PressSelectedShape(p))
                    {
                        PressShape(p);
                    }
                    break;
            }
            feedback.InvalidateVisual();
        }

        protected override void OnMouseRightButtonDown(MouseButtonEventArgs e)
        {
            base.OnMouseRightButtonDown(e);
            if (drag == DragKind.None)
            {
                lastScreenPoint = e.GetPosition(this);
                drag = DragKind.Pan;
                CaptureMouse();
            }
        }

        protected override void OnMouseMove(MouseEventArgs e)
        {
            base.OnMouseMove(e);
            Point p = e.GetPosition(world);
            Point screen = e.GetPosition(this);
            switch (drag)
            {
                case DragKind.Pan:
                    fitted = false;
                    SetView(scale, translation + (screen - lastScreenPoint));
                    break;
                case DragKind.MoveAll:
                    moveAllOffset = moveAllOffsetAtPress + (p - pressPoint);
                    moveAllTransform.X = moveAllOffset.X;
                    moveAllTransform.Y = moveAllOffset.Y;
                    AllZonesMovingAction?.Invoke(moveAllStart.Value + moveAllOffset);
                    break;
                case DragKind.Move:
                    if (!moved && TreatAsEnhancedInspectionZone(selectedShape))
                    {
                        EnhancedInspectionZoneStartMove?.Invoke();
                    }
                    moved = true;
                    selectedShape.MoveBy(LimitMove(selectedShape.BoundingBox, p - lastPoint));
                    break;
                case DragKind.Resize:
                    if (!moved && TreatAsEnhancedInspectionZone(selectedShape))
                    {
                        EnhancedInspectionZoneResize?.Invoke();
                    }
                    moved = true;
                    selectedShape.MoveHandle(handleIndex, Limit(p));
                    break;
                case DragKind.Stroke:
                    ReportStroke(lastPoint, p);
                    break;
            }
            if (drag != DragKind.None && drag != DragKind.Pan)
            {
                DebugStartAndMovePointAction?.Invoke(pressPoint, p);
            }
            lastPoint = p;
            lastScreenPoint = screen;
            feedback.CursorPoint = p;
            feedback.InvalidateVisual();
        }

        protected override void OnMouseLeftButtonUp(MouseButtonEventArgs e)
        {
            Point p = e.GetPosition(world);
            DragKind finished = drag;
            drag = DragKind.None;
            ReleaseMouseCapture();
            switch (finished)
            {
                case DragKind.Contour:
                    if (p != pressPoint)
                    {
                        NewEdgeDrawnAction?.Invoke(new LineStruct(Limit(pressPoint).ToGdiPoint(), Limit(p).ToGdiPoint(), 1));
                    }
                    break;
                case DragKind.Stroke:
                    PixelBasedDrawingFinishedAction?.Invoke();
                    break;
                case DragKind.Create:
                    CreateDraggedShape(p);
                    break;
                case DragKind.Move:
                    if (moved && TreatAsEnhancedInspectionZone(selectedShape))
                    {
                        EnhancedInspectionZoneStopMove?.Invoke();
                    }
                    break;
            }
            feedback.InvalidateVisual();
            base.OnMouseLeftButtonUp(e);
        }

        protected override void OnMouseRightButtonUp(MouseButtonEventArgs e)
        {
            base.OnMouseRightButtonUp(e);
            if (drag == DragKind.Pan)
            {
                drag = DragKind.None;
                ReleaseMouseCapture();
            }
        }

        protected override void OnMouseWheel(MouseWheelEventArgs e)
        {
            base.OnMouseWheel(e);
            Point screen = e.GetPosition(this);
            double newScale = Math.Max(FitScale, Math.Min(Math.Max(FitScale, MaximumScale), e.Delta > 0 ? scale * WheelZoomStep : scale / WheelZoomStep));
            Point imagePoint = e.GetPosition(world);
            fitted = newScale <= FitScale;
            SetView(newScale, new Vector(screen.X - imagePoint.X * newScale, screen.Y - imagePoint.Y * newScale));
            e.Handled = true;
        }

        private double FitScale
        {
            get
            {
                if (imageSize.IsEmpty || imageSize.Width <= 0 || imageSize.Height <= 0 || ActualWidth <= 0 || ActualHeight <= 0)
                {
                    return 1.0;
                }
                return Math.Min(ActualWidth / imageSize.Width, ActualHeight / imageSize.Height);
            }
        }

        /// <summary>
        /// Shows the image at the scale with its origin at the translation (screen pixels), moved so
        /// that the image covers the control wherever it is larger than it and is centred where it is
        /// smaller.
        /// </summary>
        private void SetView(double newScale, Vector newTranslation)
        {
            bool zoomChanged = newScale != scale;
            scale = newScale;
            if (!imageSize.IsEmpty)
            {
                newTranslation = new Vector(ClampAxis(newTranslation.X, imageSize.Width * scale, ActualWidth),
                    ClampAxis(newTranslation.Y, imageSize.Height * scale, ActualHeight));
            }
            translation = newTranslation;
            worldTransform.Matrix = new Matrix(scale, 0, 0, scale, translation.X, translation.Y);
            shapes.ForEach(s => s.Scale = scale);
            feedback.InvalidateVisual();
            if (zoomChanged)
            {
                ZoomChangedAction?.Invoke();
            }
        }

        private static double ClampAxis(double offset, double extent, double viewExtent)
        {
            if (extent <= viewExtent)
            {
                return (viewExtent - extent) / 2;
            }
            return Math.Max(viewExtent - extent, Math.Min(0, offset));
        }

        private static Size PixelSize(ImageSource imageSource)
        {
            if (imageSource is BitmapSource bitmap)
            {
                return new Size(bitmap.PixelWidth, bitmap.PixelHeight);
            }
            return imageSource == null ? Size.Empty : new Size(imageSource.Width, imageSource.Height);
        }

        private static ShapeLayout LayoutOf(ZoneType zoneType)
        {
            switch (zoneType)
            {
                case ZoneType.Mask:
                    return new ShapeMaskLayout();
                case ZoneType.Matrix:
                    return new ShapeMatrixLayout();
                default:
                    return new ShapeSecondaryLayout();
            }
        }

        private static ZoneType? ZoneTypeOf(ShapeLayout layout)
        {
            if (layout is ShapeMaskLayout)
            {
                return ZoneType.Mask;
            }
            if (layout is ShapeMatrixLayout)
            {
                return ZoneType.Matrix;
            }
            if (layout is ShapeSecondaryLayout)
            {
                return ZoneType.Secondary;
            }
            return null;
        }

        private static bool TextInspectionEnabled =>
            (ServiceExtensions.Settings?[SettingsType.TextInspection] as ITextInspectionSettings)?.IsEnabled == true;

        private static bool TextureInspectionEnabled =>
            (ServiceExtensions.Settings?[SettingsType.TextureInspection] as ITextureInspectionSettings)?.IsEnabled == true;

        private void AddShape(ShapeBase shape)
        {
            shape.Scale = scale;
            shape.IsEnhancedInspectionZone = TreatAsEnhancedInspectionZone(shape);
            shapes.Add(shape);
            shapeLayer.Children.Add(shape);
        }

        private void RemoveShape(ShapeBase shape)
        {
            shapes.Remove(shape);
            shapeLayer.Children.Remove(shape);
            if (selectedShape == shape)
            {
                selectedShape = null;
            }
        }

        private void Select(ShapeBase shape)
        {
            UnselectAllShapes();
            selectedShape = shape;
            shape.IsSelected = true;
            ZoneType? zoneType = ZoneTypeOf(shape.Layout);
            if (zoneType.HasValue && zoneType.Value != CurrentZoneType)
            {
                CurrentZoneType = zoneType.Value;
                ZoneTypeChangedAction?.Invoke(zoneType.Value);
            }
        }

        /// <summary>
        /// A press on a handle or the body of the selected shape starts to reshape or move it.
        /// </summary>
        private bool PressSelectedShape(Point p)
        {
            if (selectedShape == null)
            {
                return false;
            }
            handleIndex = selectedShape.HandleAt(p);
            if (handleIndex >= 0)
            {
                drag = DragKind.Resize;
                return true;
            }
            if (selectedShape.Contains(p, HitDistance / scale))
            {
                drag = DragKind.Move;
                return true;
            }
            return false;
        }

        /// <summary>
        /// Selects and starts to move the topmost shape at the point, or starts to move the view.
        /// </summary>
        private void PressShape(Point p)
        {
            ShapeBase hit = shapes.LastOrDefault(s => s.Contains(p, HitDistance / scale));
            if (hit == null)
            {
                UnselectAllShapes();
                drag = DragKind.Pan;
                return;
            }
            Select(hit);
            drag = DragKind.Move;
        }

        private void PressPolygon(Point p, int clickCount)
        {
            p = Limit(p);
            bool closes = polygonPoints.Count >= 3 &&
                (clickCount > 1 || (polygonPoints[0] - p).Length * scale <= HitDistance);
            if (closes)
            {
                var points = new List<Point>(polygonPoints);
                polygonPoints.Clear();
                CreateShape(new Polygon(points, LayoutOf(CurrentZoneType)));
                return;
            }
            if (polygonPoints.Count == 0 || polygonPoints[polygonPoints.Count - 1] != p)
            {
                UnselectAllShapes();
                polygonPoints.Add(p);
            }
        }

        private void CreateDraggedShape(Point p)
        {
            var rect = new Rect(Limit(pressPoint), Limit(p));
            int minimum = Settings.MinimumRectangleBaseShapeSize;
            if (rect.Width < minimum || rect.Height < minimum)
            {
                return;
            }
            ShapeLayout layout = LayoutOf(CurrentZoneType);
            CreateShape(DrawingMode == ZoneEditorDrawingMode.Ellipse ? (ShapeBase)new Ellipse(rect, layout) : new Rectangle(rect, layout));
        }

        private void CreateShape(ShapeBase shape)
        {
            AddShape(shape);
            Select(shape);
            ShapeBasedZoneCreatedAction?.Invoke(shape);
        }

        private void ReportStroke(Point from, Point to)
        {
            var line = new LineStruct(from.ToGdiPoint(), to.ToGdiPoint(), drawingIndicatorSize);
            NewPixelBasedStrokeDrawnAction?.Invoke(new DrawingLineInfo(line), DrawingMode == ZoneEditorDrawingMode.Eraser, CurrentZoneType);
        }

        /// <summary>
        /// The point moved onto the image.
        /// </summary>
        private Point Limit(Point p)
        {
            if (imageSize.IsEmpty)
            {
                return p;
            }
            return new Point(Math.Max(0, Math.Min(imageSize.Width, p.X)), Math.Max(0, Math.Min(imageSize.Height, p.Y)));
        }

        /// <summary>
        /// The move limited so that a shape with the bounds stays on the image, as far as it fits.
        /// </summary>
        private Vector LimitMove(Rect? bounds, Vector move)
        {
            if (imageSize.IsEmpty || !bounds.HasValue)
            {
                return move;
            }
            Rect b = bounds.Value;
            return new Vector(LimitAxis(b.Left, b.Right, move.X, imageSize.Width), LimitAxis(b.Top, b.Bottom, move.Y, imageSize.Height));
        }

        private static double LimitAxis(double low, double high, double move, double extent)
        {
            if (high - low > extent)
            {
                return move;
            }
            return Math.Max(-low, Math.Min(extent - high, move));
        }

        /// <summary>
        /// Draws what is being drawn, in image pixels: the contour edge, the rectangle or ellipse
        /// being dragged, the polygon being placed, and the pen or eraser around the cursor.
        /// </summary>
        private class FeedbackLayer : FrameworkElement
        {
            private readonly ZoneEditingControl owner;

            public FeedbackLayer(ZoneEditingControl owner)
            {
                this.owner = owner;
            }

            public Point CursorPoint { get; set; }

            protected override void OnRender(DrawingContext drawingContext)
            {
                ZoneEditingControl o = owner;
                Color color = LayoutOf(o.CurrentZoneType).Fill is SolidColorBrush solid ? solid.Color : Colors.White;
                var pen = new Pen(new SolidColorBrush(Color.FromRgb(color.R, color.G, color.B)), 1.5 / o.scale) { DashStyle = DashStyles.Dash };
                switch (o.drag)
                {
                    case DragKind.Contour:
                        drawingContext.DrawLine(new Pen(Brushes.Orange, 1.5 / o.scale), o.pressPoint, CursorPoint);
                        break;
                    case DragKind.Create:
                        var rect = new Rect(o.pressPoint, CursorPoint);
                        if (o.DrawingMode == ZoneEditorDrawingMode.Ellipse)
                        {
                            drawingContext.DrawEllipse(null, pen, new Point(rect.X + rect.Width / 2, rect.Y + rect.Height / 2), rect.Width / 2, rect.Height / 2);
                        }
                        else
                        {
                            drawingContext.DrawRectangle(null, pen, rect);
                        }
                        break;
                }
                if (o.DrawingMode == ZoneEditorDrawingMode.Polygon && o.polygonPoints.Count > 0)
                {
                    for (int i = 1; i < o.polygonPoints.Count; i++)
                    {
                        drawingContext.DrawLine(pen, o.polygonPoints[i - 1], o.polygonPoints[i]);
                    }
                    drawingContext.DrawLine(pen, o.polygonPoints[o.polygonPoints.Count - 1], CursorPoint);
                }
                if (o.DrawingMode == ZoneEditorDrawingMode.Pen || o.DrawingMode == ZoneEditorDrawingMode.Eraser)
                {
                    double radius = o.drawingIndicatorSize / 2.0;
                    Brush brush = o.DrawingMode == ZoneEditorDrawingMode.Eraser ? Brushes.White : pen.Brush;
                    drawingContext.DrawEllipse(null, new Pen(brush, 1.0 / o.scale), CursorPoint, radius, radius);
                }
            }
        }

        /// <summary>
        /// The zone editor's colours and limits.
        /// </summary>
        private class ZoneEditorDefaults : IZoneEditorSettings
        {
            public ZoneEditorDefaults(System.Drawing.Color labelColor, System.Drawing.Color matrixColor, System.Drawing.Color maskColor,
                System.Drawing.Color secondaryZoneColor, int minimumRectangleBaseShapeSize, byte pixelMapOverlayTransparency)
            {
                LabelColor = labelColor;
                MatrixColor = matrixColor;
                MaskColor = maskColor;
                SecondaryZoneColor = secondaryZoneColor;
                MinimumRectangleBaseShapeSize = minimumRectangleBaseShapeSize;
                PixelMapOverlayTransparency = pixelMapOverlayTransparency;
            }

            public System.Drawing.Color LabelColor { get; }
            public System.Drawing.Color MatrixColor { get; }
            public System.Drawing.Color MaskColor { get; }
            public System.Drawing.Color SecondaryZoneColor { get; }
            public int MinimumRectangleBaseShapeSize { get; }
            public byte PixelMapOverlayTransparency { get; }
        }
    }
}
