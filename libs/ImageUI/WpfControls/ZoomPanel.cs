using System;
using System.Windows;
using System.Windows.Input;
using System.Windows.Media;
using ImageUI.ImageAdjuster;
using TubeContracts.Enums;

namespace ImageUI.WpfControls
{
    using DrawingContext = System.Windows.Media.DrawingContext;

    /// <summary>
    /// The zoom of a camera image (the traversing camera's image adjuster): a frame of the image's
    /// AspectRatio, turned by Rotation, as large as the panel allows up to MaximumControlExtent,
    /// with the part the zoom shows marked in it. Zoom changes that part by ZoomStep up to
    /// MaximumZoomFactor; a drag moves it over the image.
    /// </summary>
    public class ZoomPanel : FrameworkElement
    {
        private static readonly Brush FrameBrush = Frozen(new SolidColorBrush(Color.FromRgb(64, 64, 64)));
        private static readonly Brush AreaBrush = Frozen(new SolidColorBrush(Color.FromArgb(96, 255, 140, 0)));
        private static readonly Pen AreaPen = Frozen(new Pen(new SolidColorBrush(Color.FromRgb(255, 140, 0)), 2));
        private static readonly Pen FramePen = Frozen(new Pen(Brushes.Gray, 1));

        private readonly ZoomArea area = new ZoomArea();
        private double aspectRatio = 4.0 / 3.0;
        private double maximumControlExtent = double.PositiveInfinity;
        private Rotation4 rotation;
        private Point? dragPoint;

        public ZoomPanel()
        {
            Focusable = false;
        }

        /// <summary>
        /// Width divided by height of the camera image.
        /// </summary>
        public double AspectRatio
        {
            get { return aspectRatio; }
            set
            {
                aspectRatio = value > 0 && !double.IsInfinity(value) ? value : 1.0;
                InvalidateVisual();
            }
        }

        /// <summary>
        /// The factor the side of the shown part is multiplied by per zoom-in step.
        /// </summary>
        public double ZoomStep
        {
            get { return area.ZoomStep; }
            set { area.ZoomStep = value; }
        }

        public double MaximumZoomFactor
        {
            get { return area.MaximumZoomFactor; }
            set
            {
                area.MaximumZoomFactor = value;
                InvalidateVisual();
            }
        }

        /// <summary>
        /// The largest width and height the image frame is drawn with.
        /// </summary>
        public double MaximumControlExtent
        {
            get { return maximumControlExtent; }
            set
            {
                maximumControlExtent = value > 0 ? value : double.PositiveInfinity;
                InvalidateVisual();
            }
        }

        public Rotation4 Rotation
        {
            get { return rotation; }
            set
            {
                rotation = value;
                InvalidateVisual();
            }
        }

        /// <summary>
        /// True zooms in one step, false out one step, null shows the whole image.
        /// </summary>
        public void Zoom(bool? zoomIn)
        {
            area.Zoom(zoomIn);
            InvalidateVisual();
        }

        protected override void OnRender(DrawingContext drawingContext)
        {
            drawingContext.DrawRectangle(Brushes.Transparent, null, new Rect(RenderSize));
            Rect frame = Frame;
            if (frame.IsEmpty || frame.Width <= 0 || frame.Height <= 0)
            {
                return;
            }
            drawingContext.DrawRectangle(FrameBrush, FramePen, frame);
            drawingContext.DrawRectangle(AreaBrush, AreaPen, AreaOnScreen(frame));
        }

        protected override void OnMouseLeftButtonDown(MouseButtonEventArgs e)
        {
            base.OnMouseLeftButtonDown(e);
            if (AreaOnScreen(Frame).Contains(e.GetPosition(this)))
            {
                dragPoint = e.GetPosition(this);
                CaptureMouse();
            }
        }

        protected override void OnMouseMove(MouseEventArgs e)
        {
            base.OnMouseMove(e);
            if (!dragPoint.HasValue)
            {
                return;
            }
            Rect frame = Frame;
            Point p = e.GetPosition(this);
            double dx = (p.X - dragPoint.Value.X) / frame.Width;
            double dy = (p.Y - dragPoint.Value.Y) / frame.Height;
            dragPoint = p;
            switch (rotation)
            {
                case Rotation4.Rotation90:
                    area.MoveBy(dy, -dx);
                    break;
                case Rotation4.Rotation180:
                    area.MoveBy(-dx, -dy);
                    break;
                case Rotation4.Rotation270:
                    area.MoveBy(-dy, dx);
                    break;
                default:
                    area.MoveBy(dx, dy);
                    break;
            }
            InvalidateVisual();
        }

        protected override void OnMouseLeftButtonUp(MouseButtonEventArgs e)
        {
            base.OnMouseLeftButtonUp(e);
            dragPoint = null;
            ReleaseMouseCapture();
        }

        /// <summary>
        /// The image frame: the turned image's aspect ratio, as large as fits, centred.
        /// </summary>
        private Rect Frame
        {
            get
            {
                bool quarterTurn = rotation == Rotation4.Rotation90 || rotation == Rotation4.Rotation270;
                double aspect = quarterTurn ? 1.0 / aspectRatio : aspectRatio;
                double width = Math.Min(ActualWidth, maximumControlExtent);
                double height = Math.Min(ActualHeight, maximumControlExtent);
                if (width <= 0 || height <= 0)
                {
                    return Rect.Empty;
                }
                if (width / height > aspect)
                {
                    width = height * aspect;
                }
                else
                {
                    height = width / aspect;
                }
                return new Rect((ActualWidth - width) / 2, (ActualHeight - height) / 2, width, height);
            }
        }

        /// <summary>
        /// The shown part of the image, turned like the frame, in panel coordinates.
        /// </summary>
        private Rect AreaOnScreen(Rect frame)
        {
            if (frame.IsEmpty)
            {
                return Rect.Empty;
            }
            double side = area.Side;
            double x, y;
            switch (rotation)
            {
                case Rotation4.Rotation90:
                    x = 1 - area.Top - side;
                    y = area.Left;
                    break;
                case Rotation4.Rotation180:
                    x = 1 - area.Left - side;
                    y = 1 - area.Top - side;
                    break;
                case Rotation4.Rotation270:
                    x = area.Top;
                    y = 1 - area.Left - side;
                    break;
                default:
                    x = area.Left;
                    y = area.Top;
                    break;
            }
            return new Rect(frame.X + x * frame.Width, frame.Y + y * frame.Height, side * frame.Width, side * frame.Height);
        }

        private static T Frozen<T>(T freezable) where T : Freezable
        {
            freezable.Freeze();
            return freezable;
        }
    }
}
