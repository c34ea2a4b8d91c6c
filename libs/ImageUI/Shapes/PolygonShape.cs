/*
 * Stores the polygon as a mutable list of image-pixel points. Every point is a handle, and moving
 * shifts all points. Hit testing combines an even-odd crossing test with a distance check against
 * each edge. DistanceToSegment is internal and static, so other code in the assembly can use it.
 */
using System;
using System.Collections.Generic;
using System.Drawing;
using System.Drawing.Drawing2D;
using System.Linq;

namespace ImageUI.Shapes
{
    /// <summary>
    /// A polygonal mask zone through Points (image pixels), closed from the last point back to the
    /// first; reshaped at each of its points.
    /// </summary>
    public class PolygonShape : Shape
    {
        private readonly List<Point> points;

        internal PolygonShape(IEnumerable<Point> points, Color color)
        {
            // The input is copied into the shape's own list, so later changes to the caller's
            // sequence do not affect the shape.
            this.points = points.ToList();
            Color = color;
        }

        public IReadOnlyList<Point> Points => points;

        public override Rectangle Bounds
        {
            get
            {
                if (points.Count == 0)
                {
                    return Rectangle.Empty;
                }
                // FromLTRB takes the maximum coordinates as right and bottom, so points at x 10
                // and x 20 give width 10.
                return Rectangle.FromLTRB(points.Min(p => p.X), points.Min(p => p.Y), points.Max(p => p.X), points.Max(p => p.Y));
            }
        }

        /// <summary>
        /// Returns a copy, so changes to the returned list do not reach the points; MoveHandle is
        /// the way to edit one.
        /// </summary>
        internal override IList<Point> Handles => points.ToArray();

        /// <summary>
        /// Inside the polygon (even-odd rule) or within the tolerance of one of its edges.
        /// </summary>
        internal override bool Contains(PointF point, float tolerance)
        {
            // With fewer than two points there is no edge to test, so nothing is inside.
            if (points.Count < 2)
            {
                return false;
            }
            bool inside = false;
            // j trails i by one and starts at the last point, so the first edge tested runs from
            // the last point back to the first and closes the polygon.
            for (int i = 0, j = points.Count - 1; i < points.Count; j = i++)
            {
                Point a = points[i];
                Point b = points[j];
                // Counts the edges that straddle the point's y and cross to the right of it; an
                // odd count means the point is inside. The straddle test guarantees that a.Y and
                // b.Y differ, so the divisor is never zero.
                if ((a.Y > point.Y) != (b.Y > point.Y) &&
                    point.X < (b.X - a.X) * (point.Y - a.Y) / (float)(b.Y - a.Y) + a.X)
                {
                    inside = !inside;
                }
                // Returns as soon as any edge lies within the tolerance, before the crossing count
                // is complete.
                if (DistanceToSegment(point, a, b) <= tolerance)
                {
                    return true;
                }
            }
            return inside;
        }

        internal override void Offset(int dx, int dy)
        {
            for (int i = 0; i < points.Count; i++)
            {
                points[i] = new Point(points[i].X + dx, points[i].Y + dy);
            }
        }

        internal override void MoveHandle(int index, Point point)
        {
            // The index must be a valid point index; nothing here checks the range.
            points[index] = point;
        }

        internal override void Draw(Graphics g, ImageView view)
        {
            if (points.Count < 2)
            {
                return;
            }
            PointF[] c = points.Select(p => view.ToClient(p)).ToArray();
            DrawOutline(g, view, (gr, b) => gr.FillPolygon(b, c, FillMode.Alternate), (gr, p) => gr.DrawPolygon(p, c));
        }

        internal static float DistanceToSegment(PointF p, PointF a, PointF b)
        {
            float dx = b.X - a.X;
            float dy = b.Y - a.Y;
            float lengthSquared = dx * dx + dy * dy;
            // t is the projection of p onto ab, clamped to 0..1 so the nearest point lies on the
            // segment; a zero-length segment uses a. Example: a (0,0), b (10,0) and p (15,3) give
            // t = 1.5, clamped to 1, so the distance from (10,0) is √34 ≈ 5.83.
            float t = lengthSquared == 0 ? 0 : Math.Max(0, Math.Min(1, ((p.X - a.X) * dx + (p.Y - a.Y) * dy) / lengthSquared));
            float x = a.X + t * dx - p.X;
            float y = a.Y + t * dy - p.Y;
            return (float)Math.Sqrt(x * x + y * y);
        }
    }
}
