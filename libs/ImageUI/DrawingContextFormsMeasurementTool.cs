using System;
using System.Collections.Generic;
using System.Drawing;
using System.Linq;
using System.Windows.Forms;
using ImageUI.Shapes;
using TubeContracts.Configuration;
using TubeContracts.Inspection;

namespace ImageUI
{
    /// <summary>
    /// The drawing context of the measurement tool. Its shapes are measurement zones: a repeat
    /// zone (one reticle) is placed by a press, a dual zone (two reticles) by a press for each
    /// reticle, a multi zone by dragging the rectangle that OnGetNumberOfMultiZones then divides
    /// into a grid of repeat zones. Processing areas start at the configured initial size. A press
    /// on a reticle selects it (a drag of a dual zone's reticle moves only that reticle), a press on
    /// the line of a dual zone selects the zone; a zone of a multi zone moves with all the others.
    /// Zones count against the configured maximum number of zones.
    /// </summary>
    public class DrawingContextFormsMeasurementTool : DrawingContextForms
    {
        private readonly IDistanceMonitoringSettings settings;
        private Point? creationStart;
        private Point creationCursor;
        private MeasurementZone draggedZone;
        private bool moveReticleOnly;

        public DrawingContextFormsMeasurementTool(PictureBox pictureBox, IDistanceMonitoringSettings settings) : base(pictureBox)
        {
            this.settings = settings;
        }

        /// <summary>
        /// Asked for the grid of a new multi zone with the number of zones in the editor and the
        /// cursor's screen position; null cancels the multi zone.
        /// </summary>
        public Func<int, Point, NumberOfMultiZones> OnGetNumberOfMultiZones { get; set; }

        /// <summary>
        /// A zone was created in the editor (not by AddZoneFromDataObject).
        /// </summary>
        public Action<Shape> OnAfterShapeAdded { get; set; }

        public Action<Shape> OnAfterShapeRemoved { get; set; }

        /// <summary>
        /// The selection changed: the zone id, the reticle id (0 for none) and the cursor's screen
        /// position.
        /// </summary>
        public Action<int, int, Point> OnSelectionStateChanged { get; set; }

        /// <summary>
        /// A zone with this context's handlers (AddEventHandlersToZone) was moved, or all zones were.
        /// </summary>
        public Action OnMeasurementZoneMoved { get; set; }

        public Action<Shape> BeforeZoneChangingAction { get; set; }

        public Action<Shape> AfterZoneChangedAction { get; set; }

        public MeasurementZoneSelectionState SelectionState
        {
            get
            {
                MeasurementZone zone = SelectedZone;
                if (zone == null)
                {
                    return MeasurementZoneSelectionState.Nothing;
                }
                return zone.SelectedReticle != null ? MeasurementZoneSelectionState.SelectedReticle : MeasurementZoneSelectionState.SelectedZone;
            }
        }

        /// <summary>
        /// The selected zone; within a multi zone the one pressed.
        /// </summary>
        private MeasurementZone SelectedZone
        {
            get
            {
                Shape shape = SelectedShape;
                if (shape is MultiMeasurementZone multi)
                {
                    return multi.Children.OfType<MeasurementZone>().FirstOrDefault(z => z.SelectedReticle != null);
                }
                return shape as MeasurementZone;
            }
        }

        private IEnumerable<MeasurementZone> AllZones =>
            Shapes.OfType<MeasurementZone>().Concat(Shapes.OfType<MultiMeasurementZone>().SelectMany(m => m.Children.OfType<MeasurementZone>()));

        private int MaximumNumberOfZones => settings != null && settings.MaximumNumberOfZonesAllowed > 0 ? settings.MaximumNumberOfZonesAllowed : int.MaxValue;

        private Size InitialProcessingArea => new Size(
            settings != null && settings.InitialProcessingAreaWidth > 0 ? settings.InitialProcessingAreaWidth : 40,
            settings != null && settings.InitialProcessingAreaHeight > 0 ? settings.InitialProcessingAreaHeight : 40);

        /// <summary>
        /// Adds a zone of the data object's reticles, with the data object as its Tag and this
        /// context's handlers; it keeps the object's id where no other zone has it.
        /// </summary>
        public void AddZoneFromDataObject(IMeasurementData data)
        {
            MeasurementZone zone = ZoneFromData(data, new HashSet<int>(AllIds()));
            if (zone == null)
            {
                return;
            }
            AddShape(zone);
        }

        /// <summary>
        /// Adds a multi zone of one zone per data object; its id is the objects' ParentId where no
        /// other shape has it.
        /// </summary>
        public void AddMultiZoneFromDataObjects(IEnumerable<IMeasurementData> data)
        {
            var list = data.ToList();
            if (list.Count == 0)
            {
                return;
            }
            var used = new HashSet<int>(AllIds());
            var multi = new MultiMeasurementZone();
            foreach (IMeasurementData item in list)
            {
                MeasurementZone zone = ZoneFromData(item, used);
                if (zone != null)
                {
                    zone.Parent = multi;
                    multi.Children.Add(zone);
                }
            }
            multi.Id = TakeId(list[0].ParentId, used);
            AddShape(multi);
        }

        /// <summary>
        /// Routes the zone's drag events to BeforeZoneChangingAction, AfterZoneChangedAction and
        /// OnMeasurementZoneMoved; a second call adds nothing.
        /// </summary>
        public void AddEventHandlersToZone(MeasurementZone zone)
        {
            if (zone == null)
            {
                return;
            }
            zone.Changing -= OnZoneChanging;
            zone.Changed -= OnZoneChanged;
            zone.Changing += OnZoneChanging;
            zone.Changed += OnZoneChanged;
        }

        /// <summary>
        /// The zone (also within a multi zone) whose Tag is the data object.
        /// </summary>
        public MeasurementZone FindZoneByObject(IMeasurementData data)
        {
            return AllZones.FirstOrDefault(z => ReferenceEquals(z.Tag, data));
        }

        /// <summary>
        /// Outlines the data object's zone green when valid and red when not.
        /// </summary>
        public void SetValidStateOfMeasurementZone(IMeasurementData data, bool isValid)
        {
            MeasurementZone zone = FindZoneByObject(data);
            if (zone != null)
            {
                zone.IsValid = isValid;
            }
        }

        /// <summary>
        /// True when the id is that of a multi zone or of one of its zones.
        /// </summary>
        public bool IsMultiZoneId(int id)
        {
            return Shapes.OfType<MultiMeasurementZone>().Any(m => m.Id == id || m.Children.Any(c => c.Id == id));
        }

        /// <summary>
        /// Sets the processing area width (or height) of the selected reticle.
        /// </summary>
        public void ChangeSelectedReticleProcesingAreaExtension(bool isWidth, int value)
        {
            Reticle reticle = SelectedZone?.SelectedReticle;
            if (reticle == null)
            {
                return;
            }
            if (isWidth)
            {
                reticle.ProcessingAreaWidth = value;
            }
            else
            {
                reticle.ProcessingAreaHeight = value;
            }
        }

        /// <summary>
        /// The screen position of the centre of the zone's selected reticle (its first one when
        /// none is selected).
        /// </summary>
        public Point GetCenterOfSelectedReticle(Shape shape)
        {
            MeasurementZone zone = shape as MeasurementZone ?? shape?.Children.OfType<MeasurementZone>().FirstOrDefault(z => z.SelectedReticle != null)
                ?? shape?.Children.OfType<MeasurementZone>().FirstOrDefault();
            if (zone == null || zone.Reticles.Count == 0)
            {
                return new Point(-1, -1);
            }
            Reticle reticle = zone.SelectedReticle ?? zone.Reticles[0];
            return PictureBox.PointToScreen(Point.Round(View.ToClient(reticle.Location)));
        }

        public override void AcceptCreatedShape()
        {
            if (CurrentShapeCreationState == ShapeCreationState.AddMeasurementZoneDual && creationStart.HasValue)
            {
                Point first = creationStart.Value;
                CreateZone(first, new Point(first.X + 2 * InitialProcessingArea.Width, first.Y));
            }
            else
            {
                creationStart = null;
            }
        }

        internal override void FillButtonStates(ButtonsActiveState states)
        {
            ShapeCreationState state = CurrentShapeCreationState;
            int count = AllZones.Count();
            bool free = state == ShapeCreationState.Nothing && !MoveAllShapes && count < MaximumNumberOfZones;
            states.CreateMeasurementZoneRepeat = free || state == ShapeCreationState.AddMeasurementZoneRepeat;
            states.CreateMeasurementZoneDual = free || state == ShapeCreationState.AddMeasurementZoneDual;
            states.CreateMeasurementZoneMulti = free || state == ShapeCreationState.AddMeasurementZoneMulti;
        }

        internal override void CancelCreation()
        {
            creationStart = null;
        }

        internal override void CreationPress(Point imagePoint)
        {
            creationCursor = imagePoint;
            switch (CurrentShapeCreationState)
            {
                case ShapeCreationState.AddMeasurementZoneRepeat:
                    CreateZone(imagePoint);
                    break;
                case ShapeCreationState.AddMeasurementZoneDual:
                    if (creationStart.HasValue)
                    {
                        CreateZone(creationStart.Value, imagePoint);
                    }
                    else
                    {
                        creationStart = imagePoint;
                    }
                    break;
                case ShapeCreationState.AddMeasurementZoneMulti:
                    creationStart = imagePoint;
                    break;
            }
        }

        internal override void CreationDrag(Point imagePoint)
        {
            creationCursor = imagePoint;
        }

        internal override void CreationRelease(Point imagePoint)
        {
            if (CurrentShapeCreationState != ShapeCreationState.AddMeasurementZoneMulti || !creationStart.HasValue)
            {
                return;
            }
            Rectangle area = Shape.Span(creationStart.Value, imagePoint);
            creationStart = null;
            NumberOfMultiZones number = OnGetNumberOfMultiZones != null
                ? OnGetNumberOfMultiZones(AllZones.Count(), Cursor.Position)
                : new NumberOfMultiZones { Horizontal = 1, Vertical = 1 };
            if (number == null || number.Horizontal < 1 || number.Vertical < 1)
            {
                CurrentShapeCreationState = ShapeCreationState.Nothing;
                return;
            }
            CreateMultiZone(area, number.Horizontal, number.Vertical);
        }

        internal override void DrawCreation(Graphics g)
        {
            if (!creationStart.HasValue)
            {
                return;
            }
            using (var pen = new Pen(Color.LimeGreen, 1f) { DashStyle = System.Drawing.Drawing2D.DashStyle.Dash })
            {
                if (CurrentShapeCreationState == ShapeCreationState.AddMeasurementZoneMulti)
                {
                    RectangleF r = View.ToClient(Shape.Span(creationStart.Value, creationCursor));
                    g.DrawRectangle(pen, r.X, r.Y, r.Width, r.Height);
                }
                else
                {
                    Size size = InitialProcessingArea;
                    RectangleF r = View.ToClient(new Rectangle(creationStart.Value.X - size.Width / 2, creationStart.Value.Y - size.Height / 2, size.Width, size.Height));
                    g.DrawRectangle(pen, r.X, r.Y, r.Width, r.Height);
                }
            }
        }

        /// <summary>
        /// Selects the zone (or multi zone) and, when the press is on a processing area, its reticle.
        /// </summary>
        internal override void PressShape(Shape shape, PointF imagePoint)
        {
            float tolerance = 2f / View.Scale;
            MeasurementZone zone = shape as MeasurementZone
                ?? shape.Children.OfType<MeasurementZone>().LastOrDefault(z => z.Contains(imagePoint, tolerance));
            Reticle reticle = zone?.ReticleAt(imagePoint, tolerance);
            foreach (MeasurementZone z in AllZones)
            {
                z.SelectedReticle = null;
            }
            if (zone != null)
            {
                zone.SelectedReticle = reticle;
                if (zone.HasParent && reticle == null)
                {
                    zone.SelectedReticle = zone.Reticles.FirstOrDefault();
                }
            }
            draggedZone = zone;
            moveReticleOnly = zone != null && !zone.HasParent && zone.Reticles.Count > 1 && reticle != null;
            Select(shape);
        }

        internal override void MoveSelected(int dx, int dy, bool first)
        {
            if (first)
            {
                draggedZone?.RaiseChanging();
            }
            if (moveReticleOnly)
            {
                Reticle reticle = draggedZone.SelectedReticle;
                reticle.Location = new Point(reticle.Location.X + dx, reticle.Location.Y + dy);
                return;
            }
            base.MoveSelected(dx, dy, first);
        }

        internal override void ShapesMoved(bool moveAll)
        {
            if (moveAll)
            {
                OnMeasurementZoneMoved?.Invoke();
                return;
            }
            draggedZone?.RaiseChanged();
        }

        internal override void OnSelectionChanged()
        {
            MeasurementZone zone = SelectedZone;
            OnSelectionStateChanged?.Invoke(zone?.Id ?? 0, zone?.SelectedReticle?.Id ?? 0, Cursor.Position);
        }

        internal override void OnShapesRemoved(IList<Shape> removed)
        {
            foreach (Shape shape in removed)
            {
                OnAfterShapeRemoved?.Invoke(shape);
            }
        }

        private void OnZoneChanging(MeasurementZone zone)
        {
            BeforeZoneChangingAction?.Invoke(zone);
        }

        private void OnZoneChanged(MeasurementZone zone)
        {
            OnMeasurementZoneMoved?.Invoke();
            AfterZoneChangedAction?.Invoke(zone);
        }

        private IEnumerable<int> AllIds()
        {
            return AllZones.Select(z => z.Id).Concat(Shapes.OfType<MultiMeasurementZone>().Select(m => m.Id));
        }

        private int NextId()
        {
            return AllIds().DefaultIfEmpty(0).Max() + 1;
        }

        private static int TakeId(int wanted, HashSet<int> used)
        {
            int id = wanted > 0 && !used.Contains(wanted) ? wanted : (used.Count == 0 ? 1 : used.Max() + 1);
            used.Add(id);
            return id;
        }

        private MeasurementZone ZoneFromData(IMeasurementData data, HashSet<int> used)
        {
            if (data?.ReticlesGeneric == null || data.ReticlesGeneric.Count == 0)
            {
                return null;
            }
            var zone = new MeasurementZone(data.ReticlesGeneric.Select(r =>
                new Reticle(r.Id, r.Location, r.ProcessingAreaWidth, r.ProcessingAreaHeight)))
            {
                Tag = data
            };
            zone.Id = TakeId(data.Id, used);
            ApplyAreaColor(zone);
            AddEventHandlersToZone(zone);
            return zone;
        }

        private MeasurementZone NewZone(params Point[] locations)
        {
            Size size = InitialProcessingArea;
            var zone = new MeasurementZone(locations.Select((p, i) => new Reticle(i + 1, p, size.Width, size.Height)));
            ApplyAreaColor(zone);
            return zone;
        }

        private void ApplyAreaColor(MeasurementZone zone)
        {
            if (settings != null)
            {
                zone.AreaColor = settings.ProcessingAreaColor;
                zone.AreaAlpha = settings.ProcessingAreaAlpha;
            }
        }

        private void CreateZone(params Point[] locations)
        {
            MeasurementZone zone = NewZone(locations);
            zone.Id = NextId();
            Finish(zone);
        }

        /// <summary>
        /// A grid of horizontal × vertical repeat zones, one in the centre of each cell of the area;
        /// a processing area is no larger than its cell.
        /// </summary>
        private void CreateMultiZone(Rectangle area, int horizontal, int vertical)
        {
            var multi = new MultiMeasurementZone();
            int id = NextId();
            Size size = InitialProcessingArea;
            float cellWidth = (float)area.Width / horizontal;
            float cellHeight = (float)area.Height / vertical;
            for (int y = 0; y < vertical; y++)
            {
                for (int x = 0; x < horizontal; x++)
                {
                    var center = new Point((int)Math.Round(area.Left + (x + 0.5f) * cellWidth), (int)Math.Round(area.Top + (y + 0.5f) * cellHeight));
                    MeasurementZone zone = NewZone(center);
                    zone.Reticles[0].ProcessingAreaWidth = Math.Max(5, Math.Min(size.Width, (int)cellWidth));
                    zone.Reticles[0].ProcessingAreaHeight = Math.Max(5, Math.Min(size.Height, (int)cellHeight));
                    zone.Id = id++;
                    zone.Parent = multi;
                    multi.Children.Add(zone);
                }
            }
            multi.Id = id;
            Finish(multi);
        }

        private void Finish(Shape shape)
        {
            creationStart = null;
            AddShape(shape);
            CurrentShapeCreationState = ShapeCreationState.Nothing;
            OnAfterShapeAdded?.Invoke(shape);
            ChangeButtonStates();
            Redraw();
        }
    }
}
