using System;
using System.Collections.Generic;
using System.Drawing;
using System.Drawing.Drawing2D;
using System.Linq;
using TubeContracts.Inspection;

namespace ImageUI.Shapes
{
    /// <summary>
    /// A distance measurement zone of the measurement tool: one reticle (a repeat zone, measured
    /// against the repeat) or two reticles joined by a line (a dual zone, measured between them).
    /// Its processing areas are filled in the processing area colour; the outline is green while
    /// the zone is valid on the reference image and red when not. A selected reticle is outlined
    /// thicker.
    /// </summary>
    public class MeasurementZone : Shape
    {
        internal MeasurementZone(IEnumerable<Reticle> reticles)
        {
            Reticles = reticles.ToList();
        }

        public List<Reticle> Reticles { get; }

        /// <summary>
        /// Raised by the drawing context before a drag changes the zone.
        /// </summary>
        internal event Action<MeasurementZone> Changing;

        /// <summary>
        /// Raised by the drawing context after a drag has changed the zone.
        /// </summary>
        internal event Action<MeasurementZone> Changed;

        internal bool IsValid { get; set; } = true;

        internal Reticle SelectedReticle { get; set; }

        internal Color AreaColor { get; set; } = Color.Blue;

        internal byte AreaAlpha { get; set; } = 64;

        public override Rectangle Bounds
        {
            get
            {
                Rectangle r = Reticles[0].Area;
                foreach (Reticle reticle in Reticles.Skip(1))
                {
                    r = Rectangle.Union(r, reticle.Area);
                }
                return r;
            }
        }

        /// <summary>
        /// Copies the zone into its data object: the zone's id, and for each reticle that has an
        /// entry in the list (in order) its id, zone id, centre and processing area.
        /// </summary>
        public void FillDataObject(ref IMeasurementData data, ref IList<IReticleData> reticles)
        {
            data.Id = Id;
            for (int i = 0; i < Reticles.Count && reticles != null && i < reticles.Count; i++)
            {
                IReticleData target = reticles[i];
                Reticle source = Reticles[i];
                target.Id = source.Id;
                target.ParentId = Id;
                target.Location = source.Location;
                target.ProcessingAreaWidth = source.ProcessingAreaWidth;
                target.ProcessingAreaHeight = source.ProcessingAreaHeight;
            }
        }

        /// <summary>
        /// The reticle whose processing area holds the image point (grown by the tolerance), the
        /// last one first; null when none does.
        /// </summary>
        internal Reticle ReticleAt(PointF point, float tolerance)
        {
            for (int i = Reticles.Count - 1; i >= 0; i--)
            {
                RectangleF area = Reticles[i].Area;
                area.Inflate(tolerance, tolerance);
                if (area.Contains(point))
                {
                    return Reticles[i];
                }
            }
            return null;
        }

        internal override bool Contains(PointF point, float tolerance)
        {
            if (ReticleAt(point, tolerance) != null)
            {
                return true;
            }
            for (int i = 1; i < Reticles.Count; i++)
            {
                if (PolygonShape.DistanceToSegment(point, Reticles[i - 1].Location, Reticles[i].Location) <= tolerance)
                {
                    return true;
                }
            }
            return false;
        }

        internal override void Offset(int dx, int dy)
        {
            foreach (Reticle reticle in Reticles)
            {
                reticle.Location = new Point(reticle.Location.X + dx, reticle.Location.Y + dy);
            }
        }

        internal void RaiseChanging()
        {
            Changing?.Invoke(this);
        }

        internal void RaiseChanged()
        {
            Changed?.Invoke(this);
        }

        internal override void Draw(Graphics g, ImageView view)
        {
            Color outline = IsValid ? Color.LimeGreen : Color.Red;
            using (var fill = new SolidBrush(Color.FromArgb(AreaAlpha, AreaColor)))
            using (var pen = new Pen(outline, 1f))
            using (var selectedPen = new Pen(outline, 3f))
            using (var linePen = new Pen(outline, IsSelected ? 2f : 1f) { DashStyle = DashStyle.Dash })
            {
                for (int i = 1; i < Reticles.Count; i++)
                {
                    g.DrawLine(linePen, view.ToClient(Reticles[i - 1].Location), view.ToClient(Reticles[i].Location));
                }
                foreach (Reticle reticle in Reticles)
                {
                    RectangleF area = view.ToClient(reticle.Area);
                    g.FillRectangle(fill, area);
                    Pen areaPen = IsSelected && (SelectedReticle == null || SelectedReticle == reticle) ? selectedPen : pen;
                    g.DrawRectangle(areaPen, area.X, area.Y, area.Width, area.Height);
                    PointF c = view.ToClient(reticle.Location);
                    g.DrawLine(pen, c.X - 4, c.Y, c.X + 4, c.Y);
                    g.DrawLine(pen, c.X, c.Y - 4, c.X, c.Y + 4);
                }
                PointF label = view.ToClient(Reticles[0].Area.Location);
                using (var font = new Font(FontFamily.GenericSansSerif, 8f))
                using (var text = new SolidBrush(outline))
                {
                    g.DrawString(Id.ToString(), font, text, label.X, label.Y - font.Height);
                }
            }
        }
    }
}
