using System;
using System.Collections.Generic;
using System.Windows;
using System.Windows.Media;

namespace ImageUI.WpfControls.Shapes
{
    using DrawingContext = System.Windows.Media.DrawingContext;

    /// <summary>
    /// An element the zone editor draws over its image, in the image's pixel coordinates: its
    /// geometry is filled in its layout's colour at the editor's overlay transparency and outlined
    /// in the opaque colour. Lines and handles keep their screen size at any zoom (Scale is the
    /// number of screen pixels per image pixel). A selected element is outlined thicker and shows
    /// its handles; an enhanced (text or texture) inspection zone is only outlined, dashed, as the
    /// editor's overlay shows the inspection zones found in it.
    /// </summary>
    public abstract class FrameworkElementBase : FrameworkElement
    {
        /// <summary>
        /// Half the side of a handle square, in screen pixels.
        /// </summary>
        internal const double HandleRadius = 6.0;

        private bool isSelected;
        private bool isEnhancedInspectionZone;
        private double scale = 1.0;

        protected FrameworkElementBase(ShapeLayout layout)
        {
            Layout = layout;
            IsHitTestVisible = false;
        }

        public ShapeLayout Layout { get; }

        /// <summary>
        /// The smallest rectangle holding the element, in image pixels; null while it has no extent.
        /// </summary>
        public abstract Rect? BoundingBox { get; }

        internal bool IsSelected
        {
            get { return isSelected; }
            set { isSelected = value; InvalidateVisual(); }
        }

        internal bool IsEnhancedInspectionZone
        {
            get { return isEnhancedInspectionZone; }
            set { isEnhancedInspectionZone = value; InvalidateVisual(); }
        }

        internal double Scale
        {
            get { return scale; }
            set { scale = value > 0 ? value : 1.0; InvalidateVisual(); }
        }

        /// <summary>
        /// The points the element can be reshaped at, in image pixels.
        /// </summary>
        internal virtual IList<Point> Handles => new Point[0];

        /// <summary>
        /// True when the image point lies on the element or within the tolerance (image pixels) of
        /// its outline.
        /// </summary>
        internal abstract bool Contains(Point point, double tolerance);

        internal abstract void MoveBy(Vector offset);

        internal virtual void MoveHandle(int index, Point point)
        {
        }

        /// <summary>
        /// The index of the handle at the image point, or -1.
        /// </summary>
        internal int HandleAt(Point point)
        {
            double radius = HandleRadius / scale;
            IList<Point> handles = Handles;
            for (int i = handles.Count - 1; i >= 0; i--)
            {
                if (Math.Abs(handles[i].X - point.X) <= radius && Math.Abs(handles[i].Y - point.Y) <= radius)
                {
                    return i;
                }
            }
            return -1;
        }

        protected abstract Geometry CreateGeometry();

        protected override void OnRender(DrawingContext drawingContext)
        {
            Geometry geometry = CreateGeometry();
            if (geometry == null)
            {
                return;
            }
            Brush fill = Layout?.Fill ?? Brushes.Gray;
            Color color = fill is SolidColorBrush solid ? solid.Color : Colors.Gray;
            var outline = new Pen(new SolidColorBrush(Color.FromRgb(color.R, color.G, color.B)), (isSelected ? 3.0 : 1.5) / scale);
            if (isEnhancedInspectionZone)
            {
                outline.DashStyle = DashStyles.Dash;
            }
            else
            {
                drawingContext.PushOpacity(ZoneEditingControl.Settings.PixelMapOverlayTransparency / 255.0);
                drawingContext.DrawGeometry(fill, null, geometry);
                drawingContext.Pop();
            }
            drawingContext.DrawGeometry(null, outline, geometry);
            if (isSelected)
            {
                double radius = HandleRadius / scale;
                var handlePen = new Pen(Brushes.Black, 1.0 / scale);
                foreach (Point handle in Handles)
                {
                    drawingContext.DrawRectangle(Brushes.White, handlePen, new Rect(handle.X - radius, handle.Y - radius, 2 * radius, 2 * radius));
                }
            }
        }
    }

    /// <summary>
    /// A zone shape the operator draws: rectangle, ellipse or polygon.
    /// </summary>
    public abstract class ShapeBase : FrameworkElementBase
    {
        protected ShapeBase(ShapeLayout layout) : base(layout)
        {
        }

        internal static Point[] Corners(Rect r)
        {
            return new[] { r.TopLeft, r.TopRight, r.BottomRight, r.BottomLeft };
        }

        /// <summary>
        /// The rectangle with one corner (0 top left, 1 top right, 2 bottom right, 3 bottom left)
        /// moved to the point and the opposite corner kept.
        /// </summary>
        internal static Rect MoveCorner(Rect r, int index, Point point)
        {
            return new Rect(Corners(r)[(index + 2) % 4], point);
        }
    }
}
