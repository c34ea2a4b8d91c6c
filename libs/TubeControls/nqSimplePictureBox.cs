using System.ComponentModel;
using System.Drawing.Drawing2D;
using System.Windows.Forms;

namespace TubeControls
{
    /// <summary>
    /// Picture box that scales its image with a chosen InterpolationMode (e.g. NearestNeighbor to
    /// keep single pixels sharp when zoomed).
    /// </summary>
    public class nqSimplePictureBox : PictureBox
    {
        private InterpolationMode m_InterpolationMode = InterpolationMode.Default;

        /// <summary>
        /// How the image is scaled to the box.
        /// </summary>
        [DefaultValue(InterpolationMode.Default)]
        public InterpolationMode InterpolationMode
        {
            get { return m_InterpolationMode; }
            set
            {
                m_InterpolationMode = value;
                Invalidate();
            }
        }

        protected override void OnPaint(PaintEventArgs pe)
        {
            pe.Graphics.InterpolationMode = m_InterpolationMode;
            if (m_InterpolationMode == InterpolationMode.NearestNeighbor)
                pe.Graphics.PixelOffsetMode = PixelOffsetMode.Half;
            base.OnPaint(pe);
        }
    }
}
