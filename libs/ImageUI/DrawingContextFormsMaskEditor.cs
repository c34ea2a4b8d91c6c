using System;
using System.Collections.Generic;
using System.Drawing;
using System.Linq;
using System.Windows.Forms;
using ImageUI.Shapes;

namespace ImageUI
{
    /// <summary>
    /// The drawing context of the no-inspection mask editor: rectangles and ellipses are created
    /// by a drag in their creation state, polygons by a press for each point, closed by a press on
    /// the first point, a double click or AcceptCreatedShape. A new shape is selected and the
    /// state returns to Normal. New shapes take the mask colour.
    /// </summary>
    public class DrawingContextFormsMaskEditor : DrawingContextForms
    {
        /// <summary>
        /// The mask colour the editor's window gives its zones.
        /// </summary>
        private static readonly Color NewShapeColor = Color.Yellow;

        /// <summary>
        /// Width and height in image pixels below which a dragged rectangle or ellipse is dropped.
        /// </summary>
        private const int MinimumShapeSize = 5;

        /// <summary>
        /// How near (client pixels) a press must be to the first point of a polygon to close it.
        /// </summary>
        private const float CloseDistance = 8f;

        private readonly List<Point> creationPoints = new List<Point>();
        private Point creationCursor;

        public DrawingContextFormsMaskEditor(PictureBox pictureBox) : base(pictureBox)
        {
        }

        public override void AcceptCreatedShape()
        {
            if (CurrentShapeCreationState == ShapeCreationState.Polygon && creationPoints.Count >= 3)
            {
                FinishPolygon();
            }
            else if (creationPoints.Count > 0)
            {
                CurrentShapeCreationState = ShapeCreationState.Normal;
            }
        }

        internal override void FillButtonStates(ButtonsActiveState states)
        {
            ShapeCreationState state = CurrentShapeCreationState;
            bool free = state == ShapeCreationState.Normal && !MoveAllShapes;
            states.CreateRectangle = free || state == ShapeCreationState.Rectangle;
            states.CreateEllipse = free || state == ShapeCreationState.Ellipse;
            states.CreatePolygon = free || state == ShapeCreationState.Polygon;
        }

        internal override void CancelCreation()
        {
            creationPoints.Clear();
        }

        internal override void CreationPress(Point imagePoint)
        {
            creationCursor = imagePoint;
            if (CurrentShapeCreationState != ShapeCreationState.Polygon)
            {
                creationPoints.Clear();
                creationPoints.Add(imagePoint);
                return;
            }
            if (creationPoints.Count >= 3 && IsNearFirstPoint(imagePoint))
            {
                FinishPolygon();
                return;
            }
            if (creationPoints.Count == 0 || creationPoints[creationPoints.Count - 1] != imagePoint)
            {
                creationPoints.Add(imagePoint);
            }
            Redraw();
        }

        internal override void CreationDrag(Point imagePoint)
        {
            creationCursor = imagePoint;
        }

        internal override void CreationRelease(Point imagePoint)
        {
            ShapeCreationState state = CurrentShapeCreationState;
            if (state == ShapeCreationState.Polygon || creationPoints.Count == 0)
            {
                return;
            }
            Rectangle r = Shape.Span(creationPoints[0], imagePoint);
            creationPoints.Clear();
            if (r.Width < MinimumShapeSize || r.Height < MinimumShapeSize)
            {
                Redraw();
                return;
            }
            Finish(state == ShapeCreationState.Rectangle ? (Shape)new RectangleShape(r, NewShapeColor) : new EllipseShape(r, NewShapeColor));
        }

        internal override void CreationDoubleClick(Point imagePoint)
        {
            if (CurrentShapeCreationState == ShapeCreationState.Polygon && creationPoints.Count >= 3)
            {
                FinishPolygon();
            }
        }

        internal override void DrawCreation(Graphics g)
        {
            if (creationPoints.Count == 0)
            {
                return;
            }
            using (var pen = new Pen(NewShapeColor, 1f) { DashStyle = System.Drawing.Drawing2D.DashStyle.Dash })
            {
                if (CurrentShapeCreationState == ShapeCreationState.Polygon)
                {
                    PointF[] points = creationPoints.Concat(new[] { creationCursor }).Select(p => View.ToClient(p)).ToArray();
                    if (points.Length > 1)
                    {
                        g.DrawLines(pen, points);
                    }
                    return;
                }
                RectangleF r = View.ToClient(Shape.Span(creationPoints[0], creationCursor));
                if (CurrentShapeCreationState == ShapeCreationState.Ellipse)
                {
                    g.DrawEllipse(pen, r);
                }
                else
                {
                    g.DrawRectangle(pen, r.X, r.Y, r.Width, r.Height);
                }
            }
        }

        private bool IsNearFirstPoint(Point imagePoint)
        {
            PointF first = View.ToClient(creationPoints[0]);
            PointF p = View.ToClient(imagePoint);
            return Math.Abs(first.X - p.X) <= CloseDistance && Math.Abs(first.Y - p.Y) <= CloseDistance;
        }

        private void FinishPolygon()
        {
            var points = new List<Point>(creationPoints);
            creationPoints.Clear();
            Finish(new PolygonShape(points, NewShapeColor));
        }

        private void Finish(Shape shape)
        {
            AddShape(shape);
            CurrentShapeCreationState = ShapeCreationState.Normal;
            Select(shape);
        }
    }
}
