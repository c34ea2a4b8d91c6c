/*
 * Shows an enlarged part of an image in a tool window and lets the user drag a rectangle over it.
 * The window owns a ZoneView, passes the image and zone updates to it, and turns the view's drag
 * result into RegistrationZonePositionChangedAction. The view keeps two rectangles in image
 * pixels: the zone itself and the framed area around it. Drawing and mouse handling share one
 * scale factor to map between element and image coordinates. Initialize should run before
 * UpdateRegistrationZone, because the margin is applied only when a zone is set.
 */
using System;
using System.ComponentModel;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Input;
using System.Windows.Media;
using TubeContracts.Configuration;

namespace ImageUI.WpfControls
{
    using DrawingContext = System.Windows.Media.DrawingContext;

    /// <summary>
    /// A small window that shows the registration zone enlarged on the image around it: the zone
    /// and ZoneToBorderDistanceInImagePixel image pixels on each side fill the window
    /// (WindowSize square). The zone can be dragged; on release its new top left corner (image
    /// pixels) goes to RegistrationZonePositionChangedAction. Closing the window hides it.
    /// </summary>
    public class ZoomToolWindow : Window
    {
        private readonly ZoneView view = new ZoneView();

        public ZoomToolWindow()
        {
            WindowStyle = WindowStyle.ToolWindow;
            ResizeMode = ResizeMode.NoResize;
            ShowInTaskbar = false;
            Topmost = true;
            Title = "Registration zone";
            Content = view;
            // The lambda reads RegistrationZonePositionChangedAction when a drag ends, so a
            // handler assigned after construction is still reached.
            view.ZoneMoved = location => RegistrationZonePositionChangedAction?.Invoke(location);
        }

        /// <summary>
        /// The zone was dragged to this top left corner (image pixels).
        /// </summary>
        public Action<System.Drawing.Point> RegistrationZonePositionChangedAction { get; set; }

        /// <summary>
        /// The image the zone lies on.
        /// </summary>
        public ImageSource Source
        {
            get { return view.Source; }
            set { view.Source = value; }
        }

        /// <summary>
        /// Takes the window size and the margin around the zone.
        /// </summary>
        public void Initialize(IRegistrationZoneZoomToolConfiguration settings)
        {
            // A size of zero or less leaves the window and view at their default sizes. Otherwise
            // the view gets a fixed square and the window is sized around it.
            if (settings.WindowSize > 0)
            {
                SizeToContent = SizeToContent.WidthAndHeight;
                view.Width = view.Height = settings.WindowSize;
            }
            // A negative margin is stored as 0. The new margin reaches the framed area only on the
            // next zone update.
            view.ZoneMargin = Math.Max(0, settings.ZoneToBorderDistanceInImagePixel);
        }

        /// <summary>
        /// Shows the zone (image pixels) and the image around it.
        /// </summary>
        public void UpdateRegistrationZone(Rect zoneInImagePixel)
        {
            view.Zone = zoneInImagePixel;
        }

        protected override void OnClosing(CancelEventArgs e)
        {
            base.OnClosing(e);
            // Closing handlers run first, but the close is always cancelled, so the window is only
            // hidden and the same instance can be shown again.
            e.Cancel = true;
            Hide();
        }

        /// <summary>
        /// The enlarged image part with the zone drawn over it.
        /// </summary>
        private class ZoneView : FrameworkElement
        {
            private ImageSource source;
            /// <summary>
            /// zone is the drawn, draggable rectangle and shown is the image area mapped onto the
            /// element. Both are in image pixels and are Empty until a zone is set.
            /// </summary>
            private Rect zone = Rect.Empty;
            private Rect shown = Rect.Empty;
            private Point? dragPoint;

            public double ZoneMargin { get; set; }

            public Action<System.Drawing.Point> ZoneMoved { get; set; }

            public ImageSource Source
            {
                get { return source; }
                set
                {
                    source = value;
                    InvalidateVisual();
                }
            }

            public Rect Zone
            {
                get { return zone; }
                set
                {
                    zone = value;
                    // Example: zone (100, 50, 40, 20) with margin 10 gives shown (90, 40, 60, 40).
                    shown = value.IsEmpty ? Rect.Empty : new Rect(value.X - ZoneMargin, value.Y - ZoneMargin, value.Width + 2 * ZoneMargin, value.Height + 2 * ZoneMargin);
                    InvalidateVisual();
                }
            }

            /// <summary>
            /// This is the largest factor at which the whole framed area fits the element, which
            /// leaves a black band along the other direction. Example: a 200 × 200 element and
            /// shown 60 × 40 give min(3.33, 5) = 3.33. The fallback of 1 avoids dividing by a zero
            /// size.
            /// </summary>
            private double Scale => shown.IsEmpty || shown.Width <= 0 || shown.Height <= 0 ? 1.0 : Math.Min(ActualWidth / shown.Width, ActualHeight / shown.Height);

            protected override void OnRender(DrawingContext drawingContext)
            {
                drawingContext.DrawRectangle(Brushes.Black, null, new Rect(RenderSize));
                if (shown.IsEmpty)
                {
                    return;
                }
                double scale = Scale;
                // The clip keeps the rest of the image, which the transform moves outside the
                // element, from drawing past its bounds.
                drawingContext.PushClip(new RectangleGeometry(new Rect(RenderSize)));
                // Maps image point (x, y) to ((x - shown.X) · scale, (y - shown.Y) · scale), so
                // the framed corner lands at the element's origin. ToImage is the inverse.
                drawingContext.PushTransform(new MatrixTransform(scale, 0, 0, scale, -shown.X * scale, -shown.Y * scale));
                if (source != null)
                {
                    // Drawing at the pixel size makes one unit here one image pixel, whatever DPI
                    // the bitmap carries.
                    drawingContext.DrawImage(source, new Rect(0, 0, PixelWidth(source), PixelHeight(source)));
                }
                // Dividing by scale keeps the outline 2 units wide on screen after scaling.
                drawingContext.DrawRectangle(null, new Pen(Brushes.Lime, 2 / scale), zone);
                drawingContext.Pop();
                drawingContext.Pop();
            }

            protected override void OnMouseLeftButtonDown(MouseButtonEventArgs e)
            {
                base.OnMouseLeftButtonDown(e);
                Point p = ToImage(e.GetPosition(this));
                // A drag starts only inside the zone. Capturing the mouse keeps move and release
                // events coming when the pointer leaves the element.
                if (!zone.IsEmpty && zone.Contains(p))
                {
                    dragPoint = p;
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
                Point p = ToImage(e.GetPosition(this));
                // The field is changed in place, since Rect is a struct. Each step moves the zone
                // by the image-pixel difference since the last step. shown is left unchanged, so
                // the view does not follow and the zone can be dragged out of sight.
                zone.Offset(p - dragPoint.Value);
                dragPoint = p;
                InvalidateVisual();
            }

            protected override void OnMouseLeftButtonUp(MouseButtonEventArgs e)
            {
                base.OnMouseLeftButtonUp(e);
                if (!dragPoint.HasValue)
                {
                    return;
                }
                dragPoint = null;
                ReleaseMouseCapture();
                // Only the release reports, with the corner rounded to whole pixels, e.g. 97.6
                // becomes 98.
                ZoneMoved?.Invoke(new System.Drawing.Point((int)Math.Round(zone.X), (int)Math.Round(zone.Y)));
            }

            private Point ToImage(Point p)
            {
                double scale = Scale;
                // Example: with shown.X = 90 and scale 3.33, element x 33.3 maps back to image x
                // 100.
                return new Point(shown.X + p.X / scale, shown.Y + p.Y / scale);
            }

            private static double PixelWidth(ImageSource image)
            {
                // Sources that are not bitmaps fall back to their Width in device-independent
                // units.
                return image is System.Windows.Media.Imaging.BitmapSource bitmap ? bitmap.PixelWidth : image.Width;
            }

            private static double PixelHeight(ImageSource image)
            {
                return image is System.Windows.Media.Imaging.BitmapSource bitmap ? bitmap.PixelHeight : image.Height;
            }
        }
    }
}
