using System.Collections.Generic;
using System.Drawing;

namespace Brilato.Core
{
    /// <summary>
    /// Kinds of shape a zone or mask is drawn with.
    /// </summary>
    public enum nqShapeType
    {
        Rectangle,
        Ellipse,
        Polygon
    }

    /// <summary>
    /// A shape drawn on the web image: its bounds and, for a polygon, its corner points.
    /// </summary>
    public class nqShape
    {
        public nqShapeType ShapeType { get; set; }

        public Point Location { get; set; }

        public Size Size { get; set; }

        /// <summary>
        /// Corner points of a polygon; empty for the other kinds.
        /// </summary>
        public List<Point> PolygonPoints { get; set; } = new List<Point>();
    }
}
