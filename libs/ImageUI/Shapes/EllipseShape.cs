/*
 * Keeps the ellipse only as its bounding rectangle. Hit testing uses the ellipse equation, while
 * moving and reshaping change only the rectangle. Drawing converts the rectangle to client
 * coordinates and passes fill and outline callbacks to the base class's DrawOutline.
 */
using System.Collections.Generic;
using System.Drawing;

namespace ImageUI.Shapes
{
    /// <summary>
    /// An elliptic mask zone inside Bounds; reshaped at the corners of its bounds.
    /// </summary>
    public class EllipseShape : Shape
    {
        private Rectangle bounds;

        internal EllipseShape(Rectangle bounds, Color color)
        {
            this.bounds = bounds;
            Color = color;
        }

        public override Rectangle Bounds => bounds;

        internal override IList<Point> Handles => Corners(bounds);

        /// <summary>
        /// Inside the ellipse grown by the tolerance: (dx/a)² + (dy/b)² ≤ 1.
        /// </summary>
        internal override bool Contains(PointF point, float tolerance)
        {
            // The semi-axes grow by the tolerance: bounds of 40×20 with tolerance 2 give a = 22
            // and b = 12.
            double a = bounds.Width / 2.0 + tolerance;
            double b = bounds.Height / 2.0 + tolerance;
            // A zero or negative semi-axis can occur only when the size plus tolerance is not
            // positive. Any point then counts as outside.
            if (a <= 0 || b <= 0)
            {
                return false;
            }
            double dx = point.X - (bounds.Left + bounds.Width / 2.0);
            double dy = point.Y - (bounds.Top + bounds.Height / 2.0);
            // Example: centre (20,10), a = 22, b = 12 and point (40,10) give dx = 20 and 400/484 ≈
            // 0.83, which is at most 1, so the point is inside.
            return dx * dx / (a * a) + dy * dy / (b * b) <= 1.0;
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
            DrawOutline(g, view, (gr, b) => gr.FillEllipse(b, c), (gr, p) => gr.DrawEllipse(p, c));
        }
    }
}
