/*
 * Holds one Rect as the zone. Hit testing inflates a copy by the tolerance. Moves and corner drags
 * change the Rect and request a new render, and the geometry is a RectangleGeometry of the current
 * Rect.
 */
using System.Collections.Generic;
using System.Windows;
using System.Windows.Media;

namespace ImageUI.WpfControls.Shapes
{
    /// <summary>
    /// A rectangular zone; reshaped at its corners.
    /// </summary>
    public class Rectangle : ShapeBase
    {
        private Rect rect;

        public Rectangle(Rect rect, ShapeLayout layout) : base(layout)
        {
            this.rect = rect;
        }

        public override Rect? BoundingBox => rect;

        internal override IList<Point> Handles => Corners(rect);

        internal override bool Contains(Point point, double tolerance)
        {
            // Rect is a struct, so inflating this copy leaves the stored rect unchanged.
            Rect r = rect;
            r.Inflate(tolerance, tolerance);
            return r.Contains(point);
        }

        internal override void MoveBy(Vector offset)
        {
            // rect is a mutable struct field, so Offset changes the stored value in place.
            rect.Offset(offset);
            InvalidateVisual();
        }

        internal override void MoveHandle(int index, Point point)
        {
            rect = MoveCorner(rect, index, point);
            InvalidateVisual();
        }

        protected override Geometry CreateGeometry()
        {
            return new RectangleGeometry(rect);
        }
    }
}
