using System.Drawing;

namespace ImageUI
{
    /// <summary>
    /// A straight line between two pixels of an image, drawn with a stroke of StrokeThickness
    /// pixels: a contour edge or one segment of a pen or eraser stroke of the zone editor.
    /// </summary>
    public struct LineStruct
    {
        public LineStruct(Point p1, Point p2, double strokeThickness)
        {
            P1 = p1;
            P2 = p2;
            StrokeThickness = strokeThickness;
        }

        public Point P1 { get; }

        public Point P2 { get; }

        public double StrokeThickness { get; }
    }
}
