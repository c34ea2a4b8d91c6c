using System;
using System.Collections.Generic;
using System.Drawing;
using System.Linq;
using System.Xml.Serialization;
using JalbeNix.ServiceRegistry.ServiceContracts;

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
    [XmlInclude(typeof(nqShapeRectangle))]
    [XmlInclude(typeof(nqShapeEllipse))]
    [XmlInclude(typeof(nqShapePolygon))]
    public class nqShape
    {
        public nqShapeType ShapeType { get; set; }

        public Point Location { get; set; }

        public Size Size { get; set; }

        /// <summary>
        /// Corner points of a polygon; empty for the other kinds.
        /// </summary>
        public List<Point> PolygonPoints { get; set; } = new List<Point>();

        /// <summary>
        /// A shape of the same kind with the same bounds and its own list of points.
        /// </summary>
        public nqShape Copy()
        {
            return Moved(0, 0);
        }

        /// <summary>
        /// The shape turned by 180 degrees inside an image of width by height, as the rotated
        /// live image shows it: a 100 by 50 box at (200, 100) in a 1000 by 800 image goes to
        /// (700, 650), a polygon point (320, 40) to (680, 760). Turning twice gives the shape back.
        /// </summary>
        public nqShape Rotate(int width, int height)
        {
            nqShape rotated = Copy();
            rotated.Location = new Point(width - (Location.X + Size.Width), height - (Location.Y + Size.Height));
            rotated.PolygonPoints = PolygonPoints.Select(p => new Point(width - p.X, height - p.Y)).ToList();
            return rotated;
        }

        /// <summary>
        /// The shape repeated on every web lane: the lane holding the shape's left edge is its
        /// own, and each lane gets a copy moved by the distance between the lanes' left edges. A
        /// shape outside all lanes is only copied.
        /// </summary>
        public IEnumerable<nqShape> Multiply(IWebLane[] webLanes)
        {
            IWebLane own = webLanes?.FirstOrDefault(l => Location.X >= l.Left && Location.X < l.Right);
            if (own == null)
            {
                return new[] { Copy() };
            }

            return webLanes.Select(lane => Moved((int)Math.Round(lane.Left - own.Left), 0)).ToList();
        }

        private nqShape Moved(int dx, int dy)
        {
            nqShape shape;
            switch (ShapeType)
            {
                case nqShapeType.Ellipse:
                    shape = new nqShapeEllipse(Location, Size);
                    break;
                case nqShapeType.Polygon:
                    shape = new nqShapePolygon(Location, Size, PolygonPoints);
                    break;
                default:
                    shape = new nqShapeRectangle(Location, Size);
                    break;
            }
            shape.Location = new Point(Location.X + dx, Location.Y + dy);
            shape.PolygonPoints = PolygonPoints.Select(p => new Point(p.X + dx, p.Y + dy)).ToList();
            return shape;
        }
    }

    /// <summary>
    /// A rectangle given by its corner and size.
    /// </summary>
    public class nqShapeRectangle : nqShape
    {
        public nqShapeRectangle()
        {
            ShapeType = nqShapeType.Rectangle;
        }

        public nqShapeRectangle(Point location, Size size) : this()
        {
            Location = location;
            Size = size;
        }
    }

    /// <summary>
    /// An ellipse inside the rectangle given by its corner and size.
    /// </summary>
    public class nqShapeEllipse : nqShape
    {
        public nqShapeEllipse()
        {
            ShapeType = nqShapeType.Ellipse;
        }

        public nqShapeEllipse(Point location, Size size) : this()
        {
            Location = location;
            Size = size;
        }
    }

    /// <summary>
    /// A polygon: its corner points in image coordinates and their bounding rectangle.
    /// </summary>
    public class nqShapePolygon : nqShape
    {
        public nqShapePolygon()
        {
            ShapeType = nqShapeType.Polygon;
        }

        public nqShapePolygon(Point location, Size size, IEnumerable<Point> points) : this()
        {
            Location = location;
            Size = size;
            PolygonPoints = points.ToList();
        }
    }
}
