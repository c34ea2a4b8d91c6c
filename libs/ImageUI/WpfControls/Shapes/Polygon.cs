/*
 * A polygon zone for WPF, with points as double-precision image coordinates. Hit testing uses the
 * same even-odd crossing and edge-distance test as the other polygon shape. Every edit calls
 * InvalidateVisual, so the shape is rendered again from the current point list, and CreateGeometry
 * turns that list into a closed even-odd path.
 */
using System.Collections.Generic;
using System.Linq;
using System.Windows;
using System.Windows.Media;

namespace ImageUI.WpfControls.Shapes
{
    /// <summary>
    /// A polygonal zone through Points (image pixels), closed from the last point to the first;
    /// reshaped at each of its points.
    /// </summary>
    public class Polygon : ShapeBase
    {
        private readonly List<Point> points;

        public Polygon(IEnumerable<Point> points, ShapeLayout layout) : base(layout)
        {
            this.points = points.ToList();
        }

        public IReadOnlyList<Point> Points => points;

        public override Rect? BoundingBox
        {
            get
            {
                if (points.Count == 0)
                {
                    return null;
                }
                // Starts from a zero-size box at the first point and unions in every point, so a
                // single point gives a zero-size box there instead of null.
                var box = new Rect(points[0], points[0]);
                points.ForEach(p => box.Union(p));
                return box;
            }
        }

        /// <summary>
        /// Returns a copy of the points; edits go through MoveHandle.
        /// </summary>
        internal override IList<Point> Handles => points.ToArray();

        /// <summary>
        /// Inside the polygon (even-odd rule) or within the tolerance of one of its edges.
        /// </summary>
        internal override bool Contains(Point point, double tolerance)
        {
            if (points.Count < 2)
            {
                return false;
            }
            bool inside = false;
            for (int i = 0, j = points.Count - 1; i < points.Count; j = i++)
            {
                Point a = points[i];
                Point b = points[j];
                // The straddle test guarantees that a.Y and b.Y differ, so the division in the
                // crossing test never has a zero divisor.
                if ((a.Y > point.Y) != (b.Y > point.Y) && point.X < (b.X - a.X) * (point.Y - a.Y) / (b.Y - a.Y) + a.X)
                {
                    inside = !inside;
                }
                if (DistanceToSegment(point, a, b) <= tolerance)
                {
                    return true;
                }
            }
            return inside;
        }

        internal override void MoveBy(Vector offset)
        {
            for (int i = 0; i < points.Count; i++)
            {
                // Point is a value type, so the moved point has to be written back into its list
                // slot.
                points[i] += offset;
            }
            InvalidateVisual();
        }

        internal override void MoveHandle(int index, Point point)
        {
            points[index] = point;
            InvalidateVisual();
        }

        protected override Geometry CreateGeometry()
        {
            if (points.Count < 2)
            {
                // No geometry for fewer than two points; Contains also treats such a polygon as
                // empty.
                return null;
            }
            // The last argument closes the figure from the last point back to the first. Together
            // with the EvenOdd fill, the painted area matches what Contains accepts, including for
            // self-intersecting polygons.
            var figure = new PathFigure(points[0], points.Skip(1).Select(p => (PathSegment)new LineSegment(p, true)), true);
            return new PathGeometry(new[] { figure }) { FillRule = FillRule.EvenOdd };
        }

        internal static double DistanceToSegment(Point p, Point a, Point b)
        {
            Vector ab = b - a;
            double lengthSquared = ab.LengthSquared;
            // (p - a) * ab is the dot product, and t is clamped to 0..1. Example: a (0,0), b
            // (0,10) and p (4,5) give t = 0.5, a nearest point of (0,5) and a distance of 4.
            double t = lengthSquared == 0 ? 0 : System.Math.Max(0, System.Math.Min(1, (p - a) * ab / lengthSquared));
            return (a + t * ab - p).Length;
        }
    }
}
