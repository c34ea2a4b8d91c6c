/*
 * An elliptic zone shape stored only as its bounding rectangle in image pixels. Hit tests, moves
 * and corner drags all read or replace that rectangle. Each change calls InvalidateVisual, so the
 * base OnRender builds a new EllipseGeometry from it.
 */
using System.Collections.Generic;
using System.Windows;
using System.Windows.Media;

namespace ImageUI.WpfControls.Shapes
{
    /// <summary>
    /// An elliptic zone inside its bounding box; reshaped at the corners of the box.
    /// </summary>
    public class Ellipse : ShapeBase
    {
        private Rect rect;

        public Ellipse(Rect rect, ShapeLayout layout) : base(layout)
        {
            this.rect = rect;
        }

        public override Rect? BoundingBox => rect;

        internal override IList<Point> Handles => Corners(rect);

        /// <summary>
        /// Inside the ellipse grown by the tolerance: (dx/a)² + (dy/b)² ≤ 1.
        /// </summary>
        internal override bool Contains(Point point, double tolerance)
        {
            // Semi-axes are grown by the tolerance. For example, a 10×4 box with tolerance 1 gives
            // a=6 and b=3, so a point 6 right of the centre still counts as inside.
            double a = rect.Width / 2 + tolerance;
            double b = rect.Height / 2 + tolerance;
            double dx = point.X - (rect.Left + rect.Width / 2);
            double dy = point.Y - (rect.Top + rect.Height / 2);
            return a > 0 && b > 0 && dx * dx / (a * a) + dy * dy / (b * b) <= 1.0;
        }

        internal override void MoveBy(Vector offset)
        {
            rect.Offset(offset);
            InvalidateVisual();
        }

        internal override void MoveHandle(int index, Point point)
        {
            // The opposite corner is kept, and Rect normalises its two points, so dragging past
            // that corner flips the box instead of giving it a negative size.
            rect = MoveCorner(rect, index, point);
            InvalidateVisual();
        }

        protected override Geometry CreateGeometry()
        {
            return new EllipseGeometry(rect);
        }
    }
}
