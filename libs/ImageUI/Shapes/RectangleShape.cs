/*
 * Keeps a single rectangle in image pixels. Hit testing inflates it by the tolerance, moving
 * offsets it and reshaping replaces it through MoveCorner. Drawing passes the fill and the outline
 * to the base class's DrawOutline.
 */
using System.Collections.Generic;
using System.Drawing;

namespace ImageUI.Shapes
{
    /// <summary>
    /// A rectangular mask zone; reshaped at its four corners.
    /// </summary>
    public class RectangleShape : Shape
    {
        private Rectangle bounds;

        internal RectangleShape(Rectangle bounds, Color color)
        {
            this.bounds = bounds;
            Color = color;
        }

        public override Rectangle Bounds => bounds;

        internal override IList<Point> Handles => Corners(bounds);

        internal override bool Contains(PointF point, float tolerance)
        {
            RectangleF r = bounds;
            // Inflate grows every side by the tolerance. Bounds (10,10,20,20) with tolerance 2
            // cover 8 up to, but not including, 32 on both axes, because RectangleF.Contains
            // excludes the right and bottom edges.
            r.Inflate(tolerance, tolerance);
            return r.Contains(point);
        }

        internal override void Offset(int dx, int dy)
        {
            bounds.Offset(dx, dy);
        }

        internal override void MoveHandle(int index, Point point)
        {
            bounds = MoveCorner(bounds, index, point);
        }

        internal override void Draw(Graphics g, ImageView view)
        {
            RectangleF c = view.ToClient(bounds);
            DrawOutline(g, view, (gr, b) => gr.FillRectangle(b, c), (gr, p) => gr.DrawRectangle(p, c.X, c.Y, c.Width, c.Height));
        }
    }
}
