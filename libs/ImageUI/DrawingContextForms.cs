using System;
using System.Drawing;
using System.Drawing.Drawing2D;
using System.Linq;
using System.Windows.Forms;
using ImageUI.Shapes;

namespace ImageUI
{
    /// <summary>
    /// A drawing context shown in a WinForms picture box: it paints the visible part of Image at
    /// the current zoom with the shapes over it, and works the mouse. A press on a shape selects it
    /// and a drag moves it; a drag on a handle of the selected shape reshapes it; a drag on the
    /// empty image moves the view (when zoomed in). While MoveAllShapes is on a drag moves all
    /// shapes. In a creation state the subclass takes the presses to create its shapes.
    /// </summary>
    public class DrawingContextForms : DrawingContext
    {
        /// <summary>
        /// How near (client pixels) a press must be to a shape's outline to hit it.
        /// </summary>
        private const float HitTolerance = 4f;

        private enum DragKind
        {
            None,
            Pan,
            Move,
            MoveAll,
            Handle,
            Create
        }

        private readonly PictureBox pictureBox;
        private Bitmap image;
        private DragKind drag;
        private Point lastClient;
        private Point lastImagePoint;
        private int handleIndex;
        private bool moved;

        public DrawingContextForms(PictureBox pictureBox)
        {
            this.pictureBox = pictureBox;
            pictureBox.Paint += OnPaint;
            pictureBox.MouseDown += OnMouseDown;
            pictureBox.MouseMove += OnMouseMove;
            pictureBox.MouseUp += OnMouseUp;
            pictureBox.MouseDoubleClick += OnMouseDoubleClick;
            pictureBox.SizeChanged += (sender, e) =>
            {
                View.SetSizes(View.ImageSize, pictureBox.ClientSize);
                Redraw();
            };
        }

        /// <summary>
        /// The image the shapes are drawn on, in whose pixel coordinates they are given. A new
        /// image is shown whole.
        /// </summary>
        public Bitmap Image
        {
            get { return image; }
            set
            {
                image = value;
                View.SetSizes(value?.Size ?? Size.Empty, pictureBox.ClientSize);
                View.Zoom(null);
                ChangeButtonStates();
                Redraw();
            }
        }

        internal PictureBox PictureBox => pictureBox;

        public override void Redraw()
        {
            pictureBox.Invalidate();
        }

        internal override void FillButtonStates(ButtonsActiveState states)
        {
        }

        /// <summary>
        /// A press on the image in a creation state; the subclass creates its shape.
        /// </summary>
        internal virtual void CreationPress(Point imagePoint)
        {
        }

        internal virtual void CreationDrag(Point imagePoint)
        {
        }

        internal virtual void CreationRelease(Point imagePoint)
        {
        }

        internal virtual void CreationDoubleClick(Point imagePoint)
        {
        }

        /// <summary>
        /// Draws the shape being created over the image.
        /// </summary>
        internal virtual void DrawCreation(Graphics g)
        {
        }

        /// <summary>
        /// A press on a shape: selects it.
        /// </summary>
        internal virtual void PressShape(Shape shape, PointF imagePoint)
        {
            Select(shape);
        }

        /// <summary>
        /// A drag of the selected shape by the given image pixels.
        /// </summary>
        internal virtual void MoveSelected(int dx, int dy, bool first)
        {
            SelectedShape.Offset(dx, dy);
        }

        /// <summary>
        /// The end of a drag that moved or reshaped shapes (all of them when moveAll).
        /// </summary>
        internal virtual void ShapesMoved(bool moveAll)
        {
        }

        /// <summary>
        /// The topmost shape at the image point, or null.
        /// </summary>
        internal Shape HitTest(PointF imagePoint)
        {
            float tolerance = HitTolerance / View.Scale;
            for (int i = Shapes.Count - 1; i >= 0; i--)
            {
                if (Shapes[i].Contains(imagePoint, tolerance))
                {
                    return Shapes[i];
                }
            }
            return null;
        }

        internal Point ToImagePoint(Point client)
        {
            PointF p = View.ToImage(client);
            return new Point((int)Math.Round(p.X), (int)Math.Round(p.Y));
        }

        /// <summary>
        /// Limits a move of a shape with the given bounds so that it stays on the image (as far as it
        /// fits).
        /// </summary>
        internal Point LimitMove(Rectangle bounds, int dx, int dy)
        {
            if (image == null)
            {
                return new Point(dx, dy);
            }
            return new Point(LimitAxis(bounds.Left, bounds.Right, dx, image.Width), LimitAxis(bounds.Top, bounds.Bottom, dy, image.Height));
        }

        private static int LimitAxis(int low, int high, int delta, int extent)
        {
            if (high - low > extent)
            {
                return delta;
            }
            if (low + delta < 0)
            {
                return -low;
            }
            if (high + delta > extent)
            {
                return extent - high;
            }
            return delta;
        }

        private void OnPaint(object sender, PaintEventArgs e)
        {
            Graphics g = e.Graphics;
            g.Clear(pictureBox.BackColor);
            if (image != null)
            {
                View.SetSizes(image.Size, pictureBox.ClientSize);
                g.InterpolationMode = View.Scale >= 1f ? InterpolationMode.NearestNeighbor : InterpolationMode.HighQualityBilinear;
                g.PixelOffsetMode = PixelOffsetMode.Half;
                g.DrawImage(image, View.ToClient(new RectangleF(0, 0, image.Width, image.Height)));
                g.PixelOffsetMode = PixelOffsetMode.Default;
            }
            g.SmoothingMode = SmoothingMode.AntiAlias;
            foreach (Shape shape in Shapes)
            {
                shape.Draw(g, View);
            }
            if (MoveAllShapes && Shapes.Count > 0)
            {
                Rectangle all = Shapes.Select(s => s.Bounds).Aggregate(Rectangle.Union);
                RectangleF frame = View.ToClient(all);
                frame.Inflate(4, 4);
                using (var pen = new Pen(Color.White, 1f) { DashStyle = DashStyle.Dash })
                {
                    g.DrawRectangle(pen, frame.X, frame.Y, frame.Width, frame.Height);
                }
            }
            DrawCreation(g);
        }

        private void OnMouseDown(object sender, MouseEventArgs e)
        {
            if (e.Button != MouseButtons.Left)
            {
                return;
            }
            lastClient = e.Location;
            lastImagePoint = ToImagePoint(e.Location);
            moved = false;
            if (CurrentShapeCreationState != ShapeCreationState.Normal)
            {
                drag = DragKind.Create;
                CreationPress(lastImagePoint);
                return;
            }
            if (MoveAllShapes)
            {
                drag = Shapes.Count > 0 ? DragKind.MoveAll : DragKind.Pan;
                return;
            }
            if (SelectedShape != null && (handleIndex = SelectedShape.HandleAt(e.Location, View)) >= 0)
            {
                drag = DragKind.Handle;
                return;
            }
            Shape hit = HitTest(View.ToImage(e.Location));
            if (hit != null)
            {
                PressShape(hit, View.ToImage(e.Location));
                drag = DragKind.Move;
            }
            else
            {
                UnselectAllShapes();
                drag = DragKind.Pan;
            }
        }

        private void OnMouseMove(object sender, MouseEventArgs e)
        {
            if (drag == DragKind.None)
            {
                return;
            }
            Point imagePoint = ToImagePoint(e.Location);
            int dx = imagePoint.X - lastImagePoint.X;
            int dy = imagePoint.Y - lastImagePoint.Y;
            switch (drag)
            {
                case DragKind.Create:
                    CreationDrag(imagePoint);
                    break;
                case DragKind.Pan:
                    View.Pan((lastClient.X - e.X) / View.Scale, (lastClient.Y - e.Y) / View.Scale);
                    break;
                case DragKind.Move:
                    if (dx != 0 || dy != 0)
                    {
                        Point limited = LimitMove(SelectedShape.Bounds, dx, dy);
                        MoveSelected(limited.X, limited.Y, !moved);
                        moved = true;
                    }
                    break;
                case DragKind.MoveAll:
                    if (dx != 0 || dy != 0)
                    {
                        Point limited = LimitMove(Shapes.Select(s => s.Bounds).Aggregate(Rectangle.Union), dx, dy);
                        Shapes.ForEach(s => s.Offset(limited.X, limited.Y));
                        moved = true;
                    }
                    break;
                case DragKind.Handle:
                    if (dx != 0 || dy != 0)
                    {
                        SelectedShape.MoveHandle(handleIndex, imagePoint);
                        moved = true;
                    }
                    break;
            }
            lastClient = e.Location;
            lastImagePoint = imagePoint;
            Redraw();
        }

        private void OnMouseUp(object sender, MouseEventArgs e)
        {
            if (e.Button != MouseButtons.Left)
            {
                return;
            }
            DragKind finished = drag;
            drag = DragKind.None;
            if (finished == DragKind.Create)
            {
                CreationRelease(ToImagePoint(e.Location));
            }
            else if (moved && finished != DragKind.Pan)
            {
                ShapesMoved(finished == DragKind.MoveAll);
            }
            ChangeButtonStates();
            Redraw();
        }

        private void OnMouseDoubleClick(object sender, MouseEventArgs e)
        {
            if (e.Button == MouseButtons.Left && CurrentShapeCreationState != ShapeCreationState.Normal)
            {
                CreationDoubleClick(ToImagePoint(e.Location));
            }
        }
    }
}
