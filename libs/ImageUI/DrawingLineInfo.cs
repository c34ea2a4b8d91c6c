using System;
using System.Drawing;

namespace ImageUI
{
    /// <summary>
    /// A line the zone editor reports for drawing into the zone pixel map: the line itself and the
    /// two squares at its ends (R1, R2) that fill the caps of a thick stroke, so that consecutive
    /// segments join without gaps. The zone editor gives the line in the coordinates of the shown
    /// image; the window moves it into reference image coordinates with AddOffsetToLine and Rotate.
    /// </summary>
    public class DrawingLineInfo
    {
        public DrawingLineInfo(LineStruct line)
        {
            Line = line;
        }

        public LineStruct Line { get; private set; }

        public Point P1 => Line.P1;

        public Point P2 => Line.P2;

        public double StrokeThickness => Line.StrokeThickness;

        /// <summary>
        /// The square of the stroke's width centred on P1; at least one pixel.
        /// </summary>
        public Rectangle R1 => CapAround(P1);

        /// <summary>
        /// The square of the stroke's width centred on P2; at least one pixel.
        /// </summary>
        public Rectangle R2 => CapAround(P2);

        /// <summary>
        /// Moves both end points by the offset, e.g. from the shown part of the reference image to the
        /// whole image.
        /// </summary>
        public void AddOffsetToLine(Point offset)
        {
            Line = new LineStruct(new Point(P1.X + offset.X, P1.Y + offset.Y),
                new Point(P2.X + offset.X, P2.Y + offset.Y), StrokeThickness);
        }

        /// <summary>
        /// The line turned by 180 degrees within an image of the given size: a point (x, y) goes to
        /// (width - x, height - y), as the zone editor window mirrors its shapes and points.
        /// </summary>
        public DrawingLineInfo Rotate(int width, int height)
        {
            return new DrawingLineInfo(new LineStruct(new Point(width - P1.X, height - P1.Y),
                new Point(width - P2.X, height - P2.Y), StrokeThickness));
        }

        private Rectangle CapAround(Point p)
        {
            int size = Math.Max(1, (int)Math.Round(StrokeThickness));
            return new Rectangle(p.X - size / 2, p.Y - size / 2, size, size);
        }
    }
}
