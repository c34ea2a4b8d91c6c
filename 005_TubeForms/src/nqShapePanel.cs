/*
 * Draws one rectangle, ellipse or polygon on a transparent, double-buffered control and builds it
 * from the mouse events of its parent. While open, a press places the shape or adds a vertex, a
 * drag with the button held resizes it or moves the last vertex, and a release closes rectangles
 * and ellipses. Polygons stay open until CloseShape is called. Closing fixes the clipping region,
 * marks the panel selected and raises the closed event. Polygon points are kept in parent
 * coordinates and are shifted by the saved location each time they are drawn or turned into a
 * region.
 */
using Brilato.Core;
using System;
using System.Collections.Generic;
using System.Drawing;
using System.Drawing.Drawing2D;
using System.Drawing.Imaging;
using System.Linq;
using System.Windows.Forms;

namespace TubeForms
{
    public class nqShapePanel : UserControl
    {
        public EventHandler ShapePanelClosedEvent;
        public nqShapeType ShapeType { get; private set; }
        private Point m_locationSaved;

        private bool selected = false;

        public bool Selected
        {
            get { return selected; }
            set { selected = value; Invalidate(); }
        }

        /// <summary>
        /// Half transparent fill in the fore colour. A new brush is made on each read.
        /// </summary>
        private Brush ForeBrush { get { return new SolidBrush(Color.FromArgb(128, ForeColor)); } }

        private Pen ForePen { get { return new Pen(Color.Blue, 4F); } }

        /// <summary>
        /// Used when we reposition a shape by panning the image.
        /// The original position allows us to keep track on a shape's original location with respect to the image.
        /// </summary>
        private int OriginalTop { get; set; }

        public Point StartPoint;
        private bool ResizeWithMouse = false;

        public List<Point> PolygonPoints = new List<Point>();

        public nqShapePanel(nqShapeType shapeType)
        {
            // The control is disabled, so it raises no mouse events of its own, and drawing
            // follows the parent's mouse events instead.
            SetStyle(ControlStyles.OptimizedDoubleBuffer, true);
            SetStyle(ControlStyles.DoubleBuffer, true);
            SetStyle(ControlStyles.UserPaint | ControlStyles.SupportsTransparentBackColor, true);
            SetStyle(ControlStyles.AllPaintingInWmPaint, true);
            BackColor = Color.Transparent;
            ShapeType = shapeType;
            Enabled = false;
        }

        /// <summary>
        /// Vertically reposition the shape
        /// </summary>
        public void ApplyVerticalShift(int yShift)
        {
            // Placed at a fixed offset from the top recorded in MakeRegion, not from the current
            // top.
            Top = OriginalTop + yShift;
        }

        public void AttachToParentEvents()
        {
            this.Parent.MouseDown += new MouseEventHandler(parent_MouseDown);
            this.Parent.MouseMove += new MouseEventHandler(parent_MouseMove);
            this.Parent.MouseUp += new MouseEventHandler(parent_MouseUp);
        }

        /// <summary>
        /// Records the top used for vertical shifts and the location used for polygon drawing, then
        /// clips the control to its shape in client coordinates. For example, a vertex at (120,80)
        /// on a panel at (100,50) becomes (20,30). A polygon with fewer than three points gets an
        /// empty region, so nothing of it shows.
        /// </summary>
        public void MakeRegion()
        {
            OriginalTop = Top;
            GraphicsPath path = new GraphicsPath();
            m_locationSaved = Location;
            switch (ShapeType)
            {
                case nqShapeType.Rectangle:
                    path.AddRectangle(this.DisplayRectangle);
                    break;
                case nqShapeType.Ellipse:
                    path.AddEllipse(this.DisplayRectangle);
                    break;
                case nqShapeType.Polygon:
                    if (PolygonPoints.Count >= 3)
                    {
                        Point[] polygonPoints = new Point[PolygonPoints.Count];
                        for (int i = 0, j = PolygonPoints.Count; i < j; i++)
                        {
                            polygonPoints[i].X = PolygonPoints[i].X - Location.X + DisplayRectangle.X;
                            polygonPoints[i].Y = PolygonPoints[i].Y - Location.Y + DisplayRectangle.Y;
                        }
                        path.AddPolygon(polygonPoints);
                    }
                    break;
            }
            Region = new Region(path);
        }

        public nqMask GetMask()
        {
            // Paints the shape in blue onto a transparent bitmap the size of the panel, and the
            // mask takes the panel's location and fore colour.
            Bitmap bmp = new Bitmap(Size.Width, Size.Height, PixelFormat.Format32bppArgb);
            using (Graphics gr = Graphics.FromImage(bmp))
            {
                DrawShape(gr, Brushes.Blue, new Rectangle(Point.Empty, Bounds.Size));
            }
            return new nqMask(Location.X, Location.Y, bmp, ForeColor);
        }

        public void CloseShape()
        {
            // Detaches from the parent before the region is fixed, so later presses on the parent
            // no longer change this shape.
            Parent.MouseDown -= parent_MouseDown;
            Parent.MouseMove -= parent_MouseMove;
            Parent.MouseUp -= parent_MouseUp;
            MakeRegion();
            Selected = true;
            if (ShapePanelClosedEvent != null)
            {
                ShapePanelClosedEvent(this, null);
            }
        }

        protected override void OnPaint(PaintEventArgs e)
        {
            DrawShape(e.Graphics, ForeBrush, DisplayRectangle);
            // The outline shows while the shape is selected or while the mouse is still shaping
            // it.
            if (Selected || ResizeWithMouse)
            {
                DrawOutline(e.Graphics, ForePen, DisplayRectangle);
            }
            if (Selected)
            {
                BringToFront();
            }
        }

        private void DrawShape(Graphics gr, Brush brush, Rectangle rect)
        {
            switch (ShapeType)
            {
                case nqShapeType.Rectangle:
                    gr.FillRectangle(brush, rect);
                    break;
                case nqShapeType.Ellipse:
                    gr.FillEllipse(brush, rect);
                    break;
                case nqShapeType.Polygon:
                    if (PolygonPoints.Count >= 2)
                    {
                        PointF[] polygonPoints = new PointF[PolygonPoints.Count];
                        for (int i = 0, j = PolygonPoints.Count; i < j; i++)
                        {
                            polygonPoints[i].X = PolygonPoints[i].X - m_locationSaved.X + rect.X;
                            polygonPoints[i].Y = PolygonPoints[i].Y - m_locationSaved.Y + rect.Y;
                        }
                        // Two points cannot be filled, so they are drawn as a line in the brush
                        // colour; this needs a SolidBrush. A single point draws nothing.
                        if (PolygonPoints.Count == 2)
                        {
                            using (Pen pen = new Pen((brush as SolidBrush).Color))
                            {
                                gr.DrawLine(pen, polygonPoints[0], polygonPoints[1]);
                            }
                        }
                        else
                        {
                            gr.FillPolygon(brush, polygonPoints);
                        }
                    }
                    break;
            }
        }

        private void DrawOutline(Graphics gr, Pen pen, Rectangle rect)
        {
            switch (ShapeType)
            {
                case nqShapeType.Rectangle:
                    // Moves the outline in by one pixel, because DrawRectangle and DrawEllipse
                    // reach one pixel past the width and height and would otherwise be clipped on
                    // the right and bottom.
                    rect.Inflate(-1, -1);
                    gr.DrawRectangle(pen, rect);
                    break;
                case nqShapeType.Ellipse:
                    rect.Inflate(-1, -1);
                    gr.DrawEllipse(pen, rect);
                    break;
                case nqShapeType.Polygon:
                    if (PolygonPoints.Count >= 2)
                    {
                        PointF[] polygonPoints = new PointF[PolygonPoints.Count];
                        for (int i = 0, j = PolygonPoints.Count; i < j; i++)
                        {
                            polygonPoints[i].X = PolygonPoints[i].X - m_locationSaved.X + rect.X;
                            polygonPoints[i].Y = PolygonPoints[i].Y - m_locationSaved.Y + rect.Y;
                        }
                        if (PolygonPoints.Count == 2)
                        {
                            gr.DrawLine(pen, polygonPoints[0], polygonPoints[1]);
                        }
                        else
                        {
                            gr.DrawPolygon(pen, polygonPoints);
                        }
                    }
                    break;
            }
        }

        private void SetPolygonBoundingBox()
        {
            // Fits the control to the vertices, with both edges included. For example, points
            // (10,20) and (40,25) give location (10,20) and size 31 by 6. The saved location is
            // updated too, so the drawing offsets match the new position.
            int min_x = PolygonPoints.Min(p => p.X);
            int min_y = PolygonPoints.Min(p => p.Y);
            int max_x = PolygonPoints.Max(p => p.X);
            int max_y = PolygonPoints.Max(p => p.Y);
            Left = min_x;
            Top = min_y;
            m_locationSaved = Location;
            Size = new Size(max_x - min_x + 1, max_y - min_y + 1);
            Invalidate();
        }

        void parent_MouseDown(object sender, MouseEventArgs e)
        {
            // Rectangles and ellipses restart at each press. A polygon takes its location only
            // from the first press, and every press adds a vertex.
            if ((ShapeType == nqShapeType.Rectangle) ||
                (ShapeType == nqShapeType.Ellipse) ||
                ((ShapeType == nqShapeType.Polygon) && (PolygonPoints.Count == 0)))
            {
                Location = e.Location;
                StartPoint = Location;
            }
            if (ShapeType == nqShapeType.Polygon)
            {
                PolygonPoints.Add(e.Location);
                SetPolygonBoundingBox();
            }
            ResizeWithMouse = true;
        }

        void parent_MouseMove(object sender, MouseEventArgs e)
        {
            if (ResizeWithMouse)
            {
                if ((ShapeType == nqShapeType.Rectangle) || (ShapeType == nqShapeType.Ellipse))
                {
                    // Spans the press point and the cursor in any direction. A start of (50,50)
                    // and a cursor at (30,80) give location (30,50) and size 20 by 30.
                    Location = new Point(Math.Min(StartPoint.X, e.Location.X), Math.Min(StartPoint.Y, e.Location.Y));
                    Size = new Size(Math.Abs(StartPoint.X - e.Location.X), Math.Abs(StartPoint.Y - e.Location.Y));
                    Invalidate();
                }
                else if ((ShapeType == nqShapeType.Polygon) && PolygonPoints.Count > 0)
                {
                    // The vertex added by the press follows the cursor until the button is
                    // released.
                    PolygonPoints[PolygonPoints.Count - 1] = e.Location;
                    SetPolygonBoundingBox();
                }
            }
        }

        void parent_MouseUp(object sender, MouseEventArgs e)
        {
            // Ends the drag. Polygons stay open, so more presses keep adding vertices.
            ResizeWithMouse = false;
            if ((ShapeType == nqShapeType.Rectangle) || (ShapeType == nqShapeType.Ellipse))
            {
                // Close shape automatically
                CloseShape();
            }
        }

    }
}
