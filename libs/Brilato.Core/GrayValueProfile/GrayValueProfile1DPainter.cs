using System;
using System.Drawing;
using System.Drawing.Drawing2D;
using System.Linq;

namespace Brilato.Core.GrayValueProfile
{
    /// <summary>
    /// Draws a gray value profile as a curve over its full length and the gray value range 0 to
    /// 255, with its edges as vertical lines (rising green, falling red, the selected edge thicker)
    /// and the centre of the processing area as a dashed line.
    /// </summary>
    public class GrayValueProfile1DPainter
    {
        private readonly GrayValueProfile1D m_Profile;

        public GrayValueProfile1DPainter(GrayValueProfile1D profile)
        {
            m_Profile = profile ?? throw new ArgumentNullException(nameof(profile));
        }

        /// <summary>
        /// The x of a profile position in <paramref name="bounds"/>: position 0 at the left edge,
        /// the last value at the right edge.
        /// </summary>
        public float ToX(double position, Rectangle bounds)
        {
            int last = Math.Max(1, m_Profile.Length - 1);
            return (float)(bounds.Left + position * (bounds.Width - 1) / last);
        }

        /// <summary>
        /// The y of a gray value in <paramref name="bounds"/>: 255 at the top, 0 at the bottom.
        /// </summary>
        public float ToY(double value, Rectangle bounds)
        {
            double clamped = Math.Max(0, Math.Min(255, value));
            return (float)(bounds.Bottom - 1 - clamped * (bounds.Height - 1) / 255.0);
        }

        /// <summary>
        /// Fills <paramref name="bounds"/> white and draws the profile into it.
        /// </summary>
        public void DrawBackgroundImage(Graphics g, Rectangle bounds)
        {
            g.FillRectangle(Brushes.White, bounds);
            if (m_Profile.Length == 0 || bounds.Width < 2 || bounds.Height < 2)
            {
                return;
            }

            SmoothingMode previous = g.SmoothingMode;
            g.SmoothingMode = SmoothingMode.AntiAlias;
            using (var centerPen = new Pen(Color.LightGray, 1f) { DashStyle = DashStyle.Dash })
            {
                float center = ToX((m_Profile.Length - 1) / 2.0, bounds);
                g.DrawLine(centerPen, center, bounds.Top, center, bounds.Bottom);
            }

            foreach (GrayValueEdge edge in m_Profile.Edges)
            {
                bool selected = ReferenceEquals(edge, m_Profile.SelectedEdge);
                using (var pen = new Pen(edge.Polarity > 0 ? Color.Green : Color.Red, selected ? 3f : 1f))
                {
                    float x = ToX(edge.Position, bounds);
                    g.DrawLine(pen, x, bounds.Top, x, bounds.Bottom);
                }
            }

            PointF[] curve = m_Profile.Values.Select((v, i) => new PointF(ToX(i, bounds), ToY(v, bounds))).ToArray();
            using (var pen = new Pen(Color.FromArgb(36, 109, 183), 2f))
            {
                if (curve.Length == 1)
                {
                    g.DrawLine(pen, bounds.Left, curve[0].Y, bounds.Right, curve[0].Y);
                }
                else
                {
                    g.DrawLines(pen, curve);
                }
            }
            g.SmoothingMode = previous;
        }
    }
}
