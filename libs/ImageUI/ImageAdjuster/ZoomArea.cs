using System;

namespace ImageUI.ImageAdjuster
{
    /// <summary>
    /// The part of a camera image a zoom shows, in coordinates relative to the image (0 to 1 across
    /// and down): a square of relative side 1 / ZoomFactor at (Left, Top). Zooming in divides the
    /// side by ZoomStep's inverse (a step of 0.75 shows three quarters of the side before), up to
    /// MaximumZoomFactor, around the centre of the area; the area always stays on the image.
    /// </summary>
    public class ZoomArea
    {
        private double zoomStep = 0.75;
        private double maximumZoomFactor = 4.0;

        /// <summary>
        /// The factor the side of the area is multiplied by per zoom-in step; a factor above 1 is
        /// taken as its inverse.
        /// </summary>
        public double ZoomStep
        {
            get { return zoomStep; }
            set
            {
                if (value > 0)
                {
                    zoomStep = value < 1 ? value : 1 / value;
                }
            }
        }

        public double MaximumZoomFactor
        {
            get { return maximumZoomFactor; }
            set
            {
                maximumZoomFactor = Math.Max(1.0, value);
                SetZoomFactor(ZoomFactor);
            }
        }

        public double ZoomFactor { get; private set; } = 1.0;

        public double Left { get; private set; }

        public double Top { get; private set; }

        /// <summary>
        /// The relative width and height of the area.
        /// </summary>
        public double Side => 1.0 / ZoomFactor;

        /// <summary>
        /// True zooms in one step, false out one step, null shows the whole image.
        /// </summary>
        public void Zoom(bool? zoomIn)
        {
            if (zoomIn == null)
            {
                ZoomFactor = 1.0;
                Left = Top = 0;
                return;
            }
            SetZoomFactor(zoomIn.Value ? ZoomFactor / zoomStep : ZoomFactor * zoomStep);
        }

        /// <summary>
        /// Moves the area by the relative distance, as far as it stays on the image.
        /// </summary>
        public void MoveBy(double dx, double dy)
        {
            Left = Clamp(Left + dx);
            Top = Clamp(Top + dy);
        }

        private void SetZoomFactor(double factor)
        {
            double centerX = Left + Side / 2;
            double centerY = Top + Side / 2;
            ZoomFactor = Math.Max(1.0, Math.Min(maximumZoomFactor, factor));
            Left = Clamp(centerX - Side / 2);
            Top = Clamp(centerY - Side / 2);
        }

        private double Clamp(double value)
        {
            return Math.Max(0, Math.Min(1 - Side, value));
        }
    }
}
