using System.Collections.Generic;
using System.Drawing;
using System.Linq;
using ImageUI.Shapes;

namespace ImageUI
{
    /// <summary>
    /// The shapes an editor window draws over an image and what its buttons do with them: the
    /// shape list, the selection, the creation state, moving all shapes at once and the zoom. A
    /// subclass shows them (DrawingContextForms) and says which buttons can be used; every change
    /// of that is handed to OnButtonStateChangedAction.
    /// </summary>
    public abstract class DrawingContext
    {
        /// <summary>
        /// How many zones a new multi measurement zone gets across (Horizontal) and down (Vertical).
        /// </summary>
        public class NumberOfMultiZones
        {
            public int Horizontal { get; set; }

            public int Vertical { get; set; }
        }

        private ShapeCreationState currentShapeCreationState = ShapeCreationState.Normal;
        private bool moveAllShapes;

        /// <summary>
        /// The shapes in drawing order; the last is on top and is hit first.
        /// </summary>
        public List<Shape> Shapes { get; } = new List<Shape>();

        public System.Action<ButtonsActiveState> OnButtonStateChangedAction { get; set; }

        /// <summary>
        /// Setting it drops a shape still being created; a creation state other than Normal clears
        /// the selection.
        /// </summary>
        public ShapeCreationState CurrentShapeCreationState
        {
            get { return currentShapeCreationState; }
            set
            {
                CancelCreation();
                currentShapeCreationState = value;
                if (value != ShapeCreationState.Normal)
                {
                    UnselectAllShapes();
                }
                ChangeButtonStates();
                Redraw();
            }
        }

        /// <summary>
        /// While true a drag anywhere on the image moves all shapes together.
        /// </summary>
        public bool MoveAllShapes
        {
            get { return moveAllShapes; }
            set
            {
                moveAllShapes = value;
                ChangeButtonStates();
                Redraw();
            }
        }

        internal ImageView View { get; } = new ImageView();

        /// <summary>
        /// The shape pressed last; null when nothing is selected.
        /// </summary>
        internal Shape SelectedShape { get; private set; }

        /// <summary>
        /// Null shows the whole image, false zooms in one step, true zooms out one step.
        /// </summary>
        public void Zoom(bool? zoomOut = null)
        {
            View.Zoom(zoomOut);
            ChangeButtonStates();
            Redraw();
        }

        public abstract void Redraw();

        /// <summary>
        /// Finishes a shape still being created, where it can be finished (a polygon with three or
        /// more points, a dual zone with its first reticle), and drops it otherwise.
        /// </summary>
        public virtual void AcceptCreatedShape()
        {
        }

        public void AddRectangle(Rectangle rectangle, Color color)
        {
            AddShape(new RectangleShape(rectangle, color));
        }

        public void AddEllipse(Rectangle rectangle, Color color)
        {
            AddShape(new EllipseShape(rectangle, color));
        }

        public void AddPolygon(List<Point> points, Color color)
        {
            AddShape(new PolygonShape(points, color));
        }

        /// <summary>
        /// Removes the selected shape.
        /// </summary>
        public void DeleteShape()
        {
            if (SelectedShape != null)
            {
                RemoveShapes(new[] { SelectedShape });
            }
        }

        /// <summary>
        /// Removes every selected shape.
        /// </summary>
        public void DeleteAllSelectedShapes()
        {
            RemoveShapes(Shapes.Where(s => s.IsSelected).ToList());
        }

        public void UnselectAllShapes()
        {
            bool wasSelected = SelectedShape != null;
            foreach (Shape shape in Shapes)
            {
                Unselect(shape);
            }
            SelectedShape = null;
            if (wasSelected)
            {
                OnSelectionChanged();
            }
            ChangeButtonStates();
            Redraw();
        }

        /// <summary>
        /// Hands the current button states to OnButtonStateChangedAction.
        /// </summary>
        public void ChangeButtonStates()
        {
            var states = new ButtonsActiveState
            {
                CanZoomOut = View.CanZoomOut,
                SelectedShapeExists = SelectedShape != null,
                CanDeleteShape = Shapes.Any(s => s.IsSelected),
                MoveAllShapes = MoveAllShapes,
                AllowMoveShapes = Shapes.Count > 0 && CurrentShapeCreationState == ShapeCreationState.Normal
            };
            FillButtonStates(states);
            OnButtonStateChangedAction?.Invoke(states);
        }

        /// <summary>
        /// Sets the create buttons' states of the subclass's shapes.
        /// </summary>
        internal abstract void FillButtonStates(ButtonsActiveState states);

        /// <summary>
        /// Drops a shape still being created.
        /// </summary>
        internal virtual void CancelCreation()
        {
        }

        internal virtual void OnSelectionChanged()
        {
        }

        internal virtual void OnShapesRemoved(IList<Shape> removed)
        {
        }

        /// <summary>
        /// Makes the shape the only selected one.
        /// </summary>
        internal void Select(Shape shape)
        {
            foreach (Shape other in Shapes.Where(s => s != shape))
            {
                Unselect(other);
            }
            shape.IsSelected = true;
            SelectedShape = shape;
            OnSelectionChanged();
            ChangeButtonStates();
            Redraw();
        }

        internal void AddShape(Shape shape)
        {
            Shapes.Add(shape);
            ChangeButtonStates();
            Redraw();
        }

        internal void RemoveShapes(IList<Shape> shapes)
        {
            if (shapes.Count == 0)
            {
                return;
            }
            foreach (Shape shape in shapes)
            {
                Shapes.Remove(shape);
                Unselect(shape);
            }
            if (SelectedShape != null && !Shapes.Contains(SelectedShape))
            {
                SelectedShape = null;
                OnSelectionChanged();
            }
            OnShapesRemoved(shapes);
            ChangeButtonStates();
            Redraw();
        }

        private static void Unselect(Shape shape)
        {
            shape.IsSelected = false;
            foreach (MeasurementZone zone in shape.Children.OfType<MeasurementZone>().Concat(new[] { shape as MeasurementZone }).Where(z => z != null))
            {
                zone.SelectedReticle = null;
            }
        }
    }
}
