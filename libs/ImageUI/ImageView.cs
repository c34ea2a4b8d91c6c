using System;
using System.Drawing;

namespace ImageUI
{
    /// <summary>
    /// The part of an image a drawing context shows in its picture box: at zoom factor 1 the whole
    /// image fits the box and is centred; each zoom step enlarges it by ZoomStep around the centre
    /// of the view, up to MaximumZoomFactor. The view centre is kept so that the image covers the
    /// box wherever it is larger than the box.
    /// </summary>
    internal class ImageView
    {
        public const double ZoomStep = 1.5;
        public const double MaximumZoomFactor = 16.0;

        private PointF center;

        public Size ImageSize { get; private set; }

        public Size ClientSize { get; private set; }

        public double ZoomFactor { get; private set; } = 1.0;

        public bool CanZoomOut => ZoomFactor > 1.0;

        /// <summary>
        /// Client pixels per image pixel.
        /// </summary>
        public float Scale
        {
            get
            {
                if (ImageSize.Width <= 0 || ImageSize.Height <= 0 || ClientSize.Width <= 0 || ClientSize.Height <= 0)
                {
                    return 1f;
                }
                double fit = Math.Min((double)ClientSize.Width / ImageSize.Width, (double)ClientSize.Height / ImageSize.Height);
                return (float)(fit * ZoomFactor);
            }
        }

        /// <summary>
        /// The image point shown at the top left corner of the client area.
        /// </summary>
        public PointF Origin
        {
            get
            {
                float s = Scale;
                return new PointF(center.X - ClientSize.Width / 2f / s, center.Y - ClientSize.Height / 2f / s);
            }
        }

        /// <summary>
        /// A new image or client size: the zoom stays, the centre is clamped again; a new image size
        /// shows the whole new image.
        /// </summary>
        public void SetSizes(Size imageSize, Size clientSize)
        {
            bool newImage = imageSize != ImageSize;
            ImageSize = imageSize;
            ClientSize = clientSize;
            if (newImage)
            {
                ZoomFactor = 1.0;
                center = new PointF(imageSize.Width / 2f, imageSize.Height / 2f);
            }
            Clamp();
        }

        /// <summary>
        /// Null shows the whole image; false zooms in by one step, true zooms out by one step.
        /// </summary>
        public void Zoom(bool? zoomOut)
        {
            if (zoomOut == null)
            {
                ZoomFactor = 1.0;
                center = new PointF(ImageSize.Width / 2f, ImageSize.Height / 2f);
            }
            else if (zoomOut.Value)
            {
                ZoomFactor = Math.Max(1.0, ZoomFactor / ZoomStep);
            }
            else
            {
                ZoomFactor = Math.Min(MaximumZoomFactor, ZoomFactor * ZoomStep);
            }
            Clamp();
        }

        /// <summary>
        /// Moves the shown part by the given distance in image pixels.
        /// </summary>
        public void Pan(float dx, float dy)
        {
            center = new PointF(center.X + dx, center.Y + dy);
            Clamp();
        }

        public PointF ToImage(Point client)
        {
            float s = Scale;
            PointF o = Origin;
            return new PointF(o.X + client.X / s, o.Y + client.Y / s);
        }

        public PointF ToClient(PointF image)
        {
            float s = Scale;
            PointF o = Origin;
            return new PointF((image.X - o.X) * s, (image.Y - o.Y) * s);
        }

        public RectangleF ToClient(RectangleF image)
        {
            PointF p = ToClient(image.Location);
            float s = Scale;
            return new RectangleF(p.X, p.Y, image.Width * s, image.Height * s);
        }

        private void Clamp()
        {
            float s = Scale;
            center = new PointF(ClampAxis(center.X, ImageSize.Width, ClientSize.Width / s),
                ClampAxis(center.Y, ImageSize.Height, ClientSize.Height / s));
        }

        private static float ClampAxis(float value, float imageExtent, float visibleExtent)
        {
            if (visibleExtent >= imageExtent)
            {
                return imageExtent / 2f;
            }
            return Math.Max(visibleExtent / 2f, Math.Min(imageExtent - visibleExtent / 2f, value));
        }
    }
}
