using System;
using System.Drawing;
using System.Drawing.Drawing2D;
using System.Windows.Forms;

namespace TubeControls
{
    /// <summary>
    /// A level bar: the part FillLevel (0..1) of the control, from the bottom (vertical mode) or
    /// the left, is filled with a gradient from GradientColorOne to GradientColorTwo.
    /// </summary>
    public class nqGradientFillLevel : Control
    {
        private double fillLevel;

        public nqGradientFillLevel()
        {
            SetStyle(ControlStyles.AllPaintingInWmPaint | ControlStyles.OptimizedDoubleBuffer | ControlStyles.ResizeRedraw | ControlStyles.UserPaint, true);
        }

        /// <summary>
        /// Values outside 0..1 are shown as empty or full.
        /// </summary>
        public double FillLevel
        {
            get { return fillLevel; }
            set { fillLevel = value; Invalidate(); }
        }

        public Color GradientColorOne { get; set; } = Color.OrangeRed;
        public Color GradientColorTwo { get; set; } = Color.Lime;
        public LinearGradientMode GradientMode { get; set; } = LinearGradientMode.Vertical;

        protected override void OnPaint(PaintEventArgs e)
        {
            base.OnPaint(e);
            if (Width <= 0 || Height <= 0)
            {
                return;
            }
            double level = Math.Max(0, Math.Min(1, fillLevel));
            Rectangle fill = GradientMode == LinearGradientMode.Vertical
                ? new Rectangle(0, Height - (int)(Height * level), Width, (int)(Height * level))
                : new Rectangle(0, 0, (int)(Width * level), Height);
            if (fill.Width > 0 && fill.Height > 0)
            {
                using (var brush = new LinearGradientBrush(ClientRectangle, GradientColorOne, GradientColorTwo, GradientMode))
                {
                    e.Graphics.FillRectangle(brush, fill);
                }
            }
            e.Graphics.DrawRectangle(Pens.Gray, 0, 0, Width - 1, Height - 1);
        }
    }
}
