using System.Drawing;
using System.Windows.Forms;

namespace TubeControls
{
    /// <summary>
    /// Marker that draws a cross through its centre in ForeColor (red unless set) over whatever
    /// lies behind it, e.g. an image; its location puts the cross on a point.
    /// </summary>
    public class nqCrossBox : Control
    {
        public nqCrossBox()
        {
            SetStyle(ControlStyles.SupportsTransparentBackColor | ControlStyles.OptimizedDoubleBuffer
                | ControlStyles.AllPaintingInWmPaint | ControlStyles.UserPaint | ControlStyles.ResizeRedraw, true);
            BackColor = Color.Transparent;
            ForeColor = Color.Red;
            Size = new Size(20, 20);
        }

        protected override void OnPaint(PaintEventArgs e)
        {
            base.OnPaint(e);
            int middleX = (ClientSize.Width - 1) / 2;
            int middleY = (ClientSize.Height - 1) / 2;
            using (var pen = new Pen(ForeColor, 2f))
            {
                e.Graphics.DrawLine(pen, middleX, 0, middleX, ClientSize.Height - 1);
                e.Graphics.DrawLine(pen, 0, middleY, ClientSize.Width - 1, middleY);
            }
        }
    }
}
