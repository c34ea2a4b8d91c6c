/*
 * Groups child shapes so they act as one. Bounds, hit testing and moves all come from Children;
 * the group stores no geometry of its own. Drawing draws each child, then a dotted frame around
 * them all.
 */
using System.Drawing;
using System.Drawing.Drawing2D;
using System.Linq;

namespace ImageUI.Shapes
{
    /// <summary>
    /// A grid of measurement zones created and moved together; the zones are its Children and
    /// are framed by a dashed rectangle around them.
    /// </summary>
    public class MultiMeasurementZone : Shape
    {
        public override Rectangle Bounds
        {
            get
            {
                if (Children.Count == 0)
                {
                    return Rectangle.Empty;
                }
                // The union of all child bounds. Aggregate without a seed throws on an empty
                // sequence, which is why the count is checked above.
                return Children.Select(c => c.Bounds).Aggregate(Rectangle.Union);
            }
        }

        internal override bool Contains(PointF point, float tolerance)
        {
            // A hit on any child counts. Gaps between children are not hits, even inside the
            // frame.
            return Children.Any(c => c.Contains(point, tolerance));
        }

        internal override void Offset(int dx, int dy)
        {
            Children.ForEach(c => c.Offset(dx, dy));
        }

        internal override void Draw(Graphics g, ImageView view)
        {
            foreach (Shape child in Children)
            {
                // A child is drawn selected only while the group is selected and the child is a
                // MeasurementZone with a selected reticle. Every other child is drawn unselected.
                // The flag is overwritten on every draw.
                child.IsSelected = IsSelected && (child as MeasurementZone)?.SelectedReticle != null;
                child.Draw(g, view);
            }
            RectangleF frame = view.ToClient(Bounds);
            // The frame is grown by 3 client pixels on each side, so it lies outside the
            // children's outlines.
            frame.Inflate(3, 3);
            using (var pen = new Pen(IsSelected ? Color.White : Color.LightGray, IsSelected ? 2f : 1f) { DashStyle = DashStyle.Dot })
            {
                g.DrawRectangle(pen, frame.X, frame.Y, frame.Width, frame.Height);
            }
        }
    }
}
