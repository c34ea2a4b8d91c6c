using System;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Input;
using System.Windows.Media;
using System.Windows.Media.Imaging;

namespace JalbeNix.PdfValidation.UI.ViewControl
{
    /// <summary>
    /// Shows the merged validation image with zoom and pan. All points and moves it reports are in
    /// pixels of the source. A left drag moves the artwork (StartDrag, Drag, StopDrag) unless the
    /// artwork is locked; then it pans the view, as a right drag always does. The wheel zooms
    /// about the mouse; a double click or the size button asks for full size (ToggleSize).
    /// </summary>
    public partial class PDFValidatingControl : UserControl
    {
        private const double MinZoom = 0.01;
        private const double MaxZoom = 40;
        private const double WheelZoomFactor = 1.25;

        private enum DragKind
        {
            None,
            Artwork,
            View,
        }

        /// <summary>
        /// Move of the artwork in whole source pixels since the last Drag or StartDrag.
        /// </summary>
        public event Action<Vector> Drag = delegate { };

        /// <summary>
        /// The artwork drag starts at this point of the source.
        /// </summary>
        public event Action<Point> StartDrag = delegate { };

        /// <summary>
        /// The artwork drag ends; the move in whole source pixels since the last Drag.
        /// </summary>
        public event Action<Vector> StopDrag = delegate { };

        /// <summary>
        /// The user asks to switch between normal and full size.
        /// </summary>
        public event Action ToggleSize = delegate { };

        private WriteableBitmap source;
        private Point anchorPoint;
        /// <summary>
        /// The view follows size changes by fitting the image until the user zooms or pans.
        /// </summary>
        private bool autoFit = true;
        private DragKind dragKind = DragKind.None;
        /// <summary>
        /// Source point up to which the artwork drag has been reported; the rest of a move below
        /// one pixel is kept for the next one.
        /// </summary>
        private Point dragReported;
        private Point panStart;
        private Matrix panStartMatrix;

        public PDFValidatingControl()
        {
            InitializeComponent();
        }

        /// <summary>
        /// The image shown. A source of another size is fitted into the view.
        /// </summary>
        public WriteableBitmap Source
        {
            get { return source; }
            set
            {
                bool newSize = source == null || value == null ||
                               source.PixelWidth != value.PixelWidth || source.PixelHeight != value.PixelHeight;
                source = value;
                image.Source = value;

                // Canvas units are source pixels, whatever the bitmap's dpi.
                double width = value?.PixelWidth ?? 0;
                double height = value?.PixelHeight ?? 0;
                image.Width = width;
                image.Height = height;
                imageCanvas.Width = width;
                imageCanvas.Height = height;

                if (newSize)
                {
                    autoFit = true;
                    FitToView();
                }

                Redraw();
            }
        }

        /// <summary>
        /// Where the anchor mark is drawn, in source pixels.
        /// </summary>
        public Point AnchorPoint
        {
            get { return anchorPoint; }
            set
            {
                anchorPoint = value;
                PlaceAnchorMarker();
            }
        }

        public bool AnchorPointVisible
        {
            get { return anchorMarker.Visibility == Visibility.Visible; }
            set { anchorMarker.Visibility = value ? Visibility.Visible : Visibility.Collapsed; }
        }

        /// <summary>
        /// The artwork is locked: a left drag pans the view and reports no drag.
        /// </summary>
        public bool Locked
        {
            get { return lockButton.IsChecked == true; }
            set { lockButton.IsChecked = value; }
        }

        public bool LockingButtonIsEnabled
        {
            get { return lockButton.IsEnabled; }
            set { lockButton.IsEnabled = value; }
        }

        /// <summary>
        /// Screen units per source pixel, horizontally and vertically.
        /// </summary>
        public Vector Zoom
        {
            get
            {
                var matrix = viewTransform.Matrix;
                return new Vector(matrix.M11, matrix.M22);
            }
        }

        /// <summary>
        /// Size of the view in source pixels.
        /// </summary>
        public Size VisibleSize
        {
            get
            {
                var zoom = Zoom;
                return new Size(viewport.ActualWidth / zoom.X, viewport.ActualHeight / zoom.Y);
            }
        }

        /// <summary>
        /// Shows the current content of the source, which is written in place, and moves the
        /// anchor mark.
        /// </summary>
        public void Redraw()
        {
            if (source != null && !source.IsFrozen)
            {
                source.Lock();
                source.AddDirtyRect(new Int32Rect(0, 0, source.PixelWidth, source.PixelHeight));
                source.Unlock();
            }

            PlaceAnchorMarker();
        }

        /// <summary>
        /// Zooms so the whole source shows, centred. Does nothing before the first layout.
        /// </summary>
        private void FitToView()
        {
            if (source == null || viewport.ActualWidth <= 0 || viewport.ActualHeight <= 0)
                return;

            double scale = Math.Min(viewport.ActualWidth / source.PixelWidth, viewport.ActualHeight / source.PixelHeight);
            scale = Math.Max(MinZoom, Math.Min(MaxZoom, scale));

            var matrix = new Matrix(scale, 0, 0, scale,
                (viewport.ActualWidth - source.PixelWidth * scale) / 2,
                (viewport.ActualHeight - source.PixelHeight * scale) / 2);
            SetView(matrix);
        }

        private void SetView(Matrix matrix)
        {
            viewTransform.Matrix = matrix;
            // The crop frame stays about two screen pixels wide.
            cropRectangle.StrokeThickness = 2 / matrix.M11;
            PlaceAnchorMarker();
        }

        private void PlaceAnchorMarker()
        {
            var point = viewTransform.Matrix.Transform(anchorPoint);
            Canvas.SetLeft(anchorMarker, point.X);
            Canvas.SetTop(anchorMarker, point.Y);
        }

        private static Vector WholePixels(Vector move)
        {
            return new Vector(Math.Round(move.X), Math.Round(move.Y));
        }

        private void StartPan(MouseButtonEventArgs e)
        {
            dragKind = DragKind.View;
            panStart = e.GetPosition(viewport);
            panStartMatrix = viewTransform.Matrix;
            viewport.CaptureMouse();
        }

        private void viewport_MouseLeftButtonDown(object sender, MouseButtonEventArgs e)
        {
            if (dragKind != DragKind.None)
                return;

            if (e.ClickCount == 2)
            {
                ToggleSize();
                return;
            }

            if (Locked)
            {
                StartPan(e);
                return;
            }

            dragKind = DragKind.Artwork;
            dragReported = e.GetPosition(imageCanvas);
            viewport.CaptureMouse();
            StartDrag(dragReported);
        }

        private void viewport_MouseMove(object sender, MouseEventArgs e)
        {
            switch (dragKind)
            {
                case DragKind.Artwork:
                    var step = WholePixels(e.GetPosition(imageCanvas) - dragReported);
                    if (step.X != 0 || step.Y != 0)
                    {
                        dragReported += step;
                        Drag(step);
                    }
                    break;
                case DragKind.View:
                    var matrix = panStartMatrix;
                    var shift = e.GetPosition(viewport) - panStart;
                    matrix.Translate(shift.X, shift.Y);
                    autoFit = false;
                    SetView(matrix);
                    break;
            }
        }

        /// <summary>
        /// Ends an artwork drag with the rest of the move, or a pan.
        /// </summary>
        private void EndDrag(Point? position)
        {
            var kind = dragKind;
            // Reset before the capture is released, because releasing raises LostMouseCapture.
            dragKind = DragKind.None;
            if (viewport.IsMouseCaptured)
            {
                viewport.ReleaseMouseCapture();
            }

            if (kind == DragKind.Artwork)
            {
                var rest = position.HasValue ? WholePixels(position.Value - dragReported) : new Vector();
                StopDrag(rest);
            }
        }

        private void viewport_MouseLeftButtonUp(object sender, MouseButtonEventArgs e)
        {
            if (dragKind != DragKind.None)
            {
                EndDrag(e.GetPosition(imageCanvas));
            }
        }

        private void viewport_MouseRightButtonDown(object sender, MouseButtonEventArgs e)
        {
            if (dragKind == DragKind.None)
            {
                StartPan(e);
            }
        }

        private void viewport_MouseRightButtonUp(object sender, MouseButtonEventArgs e)
        {
            if (dragKind == DragKind.View)
            {
                EndDrag(null);
            }
        }

        /// <summary>
        /// The capture can be lost without a button release (another window takes the mouse);
        /// the drag then ends where it was last reported.
        /// </summary>
        private void viewport_LostMouseCapture(object sender, MouseEventArgs e)
        {
            if (dragKind != DragKind.None)
            {
                EndDrag(null);
            }
        }

        private void viewport_MouseWheel(object sender, MouseWheelEventArgs e)
        {
            var matrix = viewTransform.Matrix;
            double factor = e.Delta > 0 ? WheelZoomFactor : 1 / WheelZoomFactor;
            double scale = Math.Max(MinZoom, Math.Min(MaxZoom, matrix.M11 * factor));
            factor = scale / matrix.M11;

            var position = e.GetPosition(viewport);
            matrix.ScaleAt(factor, factor, position.X, position.Y);
            autoFit = false;
            SetView(matrix);
            e.Handled = true;
        }

        private void viewport_SizeChanged(object sender, SizeChangedEventArgs e)
        {
            if (autoFit)
            {
                FitToView();
            }
            else
            {
                PlaceAnchorMarker();
            }
        }

        private void fitButton_Click(object sender, RoutedEventArgs e)
        {
            autoFit = true;
            FitToView();
        }

        private void sizeButton_Click(object sender, RoutedEventArgs e)
        {
            ToggleSize();
        }
    }
}
