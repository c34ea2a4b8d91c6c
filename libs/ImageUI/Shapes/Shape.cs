using System;
using System.Collections.Generic;
using System.Drawing;

namespace ImageUI.Shapes
{
    /// <summary>
    /// A shape a WinForms drawing context shows over its image, in image pixel coordinates: a mask
    /// rectangle, ellipse or polygon, or a measurement zone. A shape made of others (a multi
    /// measurement zone) holds them in Children, whose Parent it is. Tag carries the caller's data
    /// object of the shape.
    /// </summary>
    public abstract class Shape
    {
        /// <summary>
        /// Half the side of a handle square, in client pixels.
        /// </summary>
        internal const float HandleRadius = 5f;

        public int Id { get; set; }

        public object Tag { get; set; }

        public List<Shape> Children { get; } = new List<Shape>();

        public bool HasParent => Parent != null;

        internal Shape Parent { get; set; }

        /// <summary>
        /// The smallest rectangle holding the shape, in image pixels.
        /// </summary>
        public abstract Rectangle Bounds { get; }

        internal Color Color { get; set; } = Color.Yellow;

        internal bool IsSelected { get; set; }

        /// <summary>
        /// True when the image point lies on the shape or within the tolerance (image pixels) of its
        /// outline.
        /// </summary>
        internal abstract bool Contains(PointF point, float tolerance);

        internal abstract void Offset(int dx, int dy);

        /// <summary>
        /// The points a selected shape can be reshaped at, in image pixels.
        /// </summary>
        internal virtual IList<Point> Handles => new Point[0];

        internal virtual void MoveHandle(int index, Point point)
        {
        }

        internal abstract void Draw(Graphics g, ImageView view);

        /// <summary>
        /// The index of the handle at the client point, or -1.
        /// </summary>
        internal int HandleAt(Point client, ImageView view)
        {
            IList<Point> handles = Handles;
            for (int i = handles.Count - 1; i >= 0; i--)
            {
                PointF c = view.ToClient(handles[i]);
                if (Math.Abs(c.X - client.X) <= HandleRadius && Math.Abs(c.Y - client.Y) <= HandleRadius)
                {
                    return i;
                }
            }
            return -1;
        }

        /// <summary>
        /// Fill (a quarter opaque), outline and, when selected, the handles of a closed outline
        /// given in client pixels.
        /// </summary>
        internal void DrawOutline(Graphics g, ImageView view, Action<Graphics, Brush> fill, Action<Graphics, Pen> outline)
        {
            using (var brush = new SolidBrush(Color.FromArgb(64, Color)))
            using (var pen = new Pen(Color, IsSelected ? 2f : 1f))
            {
                fill(g, brush);
                outline(g, pen);
            }
            if (IsSelected)
            {
                DrawHandles(g, view);
            }
        }

        internal void DrawHandles(Graphics g, ImageView view)
        {
            foreach (Point handle in Handles)
            {
                PointF c = view.ToClient(handle);
                var r = new RectangleF(c.X - HandleRadius, c.Y - HandleRadius, 2 * HandleRadius, 2 * HandleRadius);
                g.FillRectangle(Brushes.White, r);
                g.DrawRectangle(Pens.Black, r.X, r.Y, r.Width, r.Height);
            }
        }

        /// <summary>
        /// The rectangle spanned by two corners, whichever way round they are given.
        /// </summary>
        internal static Rectangle Span(Point a, Point b)
        {
            return Rectangle.FromLTRB(Math.Min(a.X, b.X), Math.Min(a.Y, b.Y), Math.Max(a.X, b.X), Math.Max(a.Y, b.Y));
        }

        internal static Point[] Corners(Rectangle r)
        {
            return new[] { r.Location, new Point(r.Right, r.Top), new Point(r.Right, r.Bottom), new Point(r.Left, r.Bottom) };
        }

        /// <summary>
        /// The rectangle with one corner (0 top left, 1 top right, 2 bottom right, 3 bottom left)
        /// moved to the point and the opposite corner kept.
        /// </summary>
        internal static Rectangle MoveCorner(Rectangle r, int index, Point point)
        {
            Point opposite = Corners(r)[(index + 2) % 4];
            return Span(opposite, point);
        }
    }
}
