using System;
using System.Collections.Generic;
using System.Globalization;
using System.Linq;
using System.Threading;
using System.Windows;
using System.Windows.Input;
using System.Windows.Media;
using TubeContracts.Configuration;
using TubeContracts.Enums;
using TubeContracts.Rollmap;
using TubeSystem.Objects;
using TubeSystem.Objects.Orders;
using TubeWpfControls.EventDefinition;

namespace TubeWpfControls.RollMap
{
    /// <summary>
    /// The roll map: draws a roll's defects along the roll position, one row per lane, with the
    /// lane and web waste, the user's waste and ignore zones, disabled lanes, the extra tracks,
    /// markers and, in the strip at the bottom, the whole roll with its bookmarks and the visible
    /// part. Positions are repeats. While it runs it follows the current position; frozen, the
    /// view stays where the user put it. Dragging defines waste zones, ignore zones, zooms or pans,
    /// depending on the tool that is enabled; clicks select defects and lanes.
    /// </summary>
    public class nqWPFRollMapControl : FrameworkElement, nqIDefectsPresenter, IDefectBookmarksPresenter, IHasSyncBackgroundWorker, IWpfRollMapControlState
    {
        #region Constants and drawing resources

        private const double RulerHeight = 16;
        private const double OverviewHeight = 12;
        private const double LaneLabelWidth = 24;
        private const double TrackHeight = 14;
        private const double EdgeGrip = 4;
        private const double DragThreshold = 3;
        private const double MinimumScale = 1e-6;
        private const double MaximumScale = 200;
        private const string PositionMarkerName = "Position";

        private static readonly Brush LaneBrushEven = Frozen(new SolidColorBrush(Color.FromRgb(0xF4, 0xF4, 0xF4)));
        private static readonly Brush DisabledBrush = Frozen(new SolidColorBrush(Color.FromArgb(0x80, 0x80, 0x80, 0x80)));
        private static readonly Brush WasteBrush = Frozen(new SolidColorBrush(Color.FromArgb(0x40, 0xFF, 0x00, 0x00)));
        private static readonly Brush UserWasteBrush = Frozen(new SolidColorBrush(Color.FromArgb(0x60, 0xFF, 0xA5, 0x00)));
        private static readonly Brush UserIgnoreBrush = Frozen(new SolidColorBrush(Color.FromArgb(0x50, 0x00, 0xC0, 0x00)));
        private static readonly Brush DragBrush = Frozen(new SolidColorBrush(Color.FromArgb(0x30, 0x00, 0x00, 0xFF)));
        private static readonly Brush OverviewBrush = Frozen(new SolidColorBrush(Color.FromRgb(0xE0, 0xE0, 0xE0)));
        private static readonly Pen UserWastePen = Frozen(new Pen(Brushes.DarkOrange, 1));
        private static readonly Pen UserIgnorePen = Frozen(new Pen(Brushes.DarkGreen, 1));
        private static readonly Pen SelectedZonePen = Frozen(new Pen(Brushes.Black, 2));
        private static readonly Pen SelectedLanePen = Frozen(new Pen(Brushes.Blue, 2));
        private static readonly Pen SelectionPen = Frozen(new Pen(Brushes.Black, 2));
        private static readonly Pen RulerPen = Frozen(new Pen(Brushes.Gray, 1));
        private static readonly Pen TrackEventPen = Frozen(new Pen(Brushes.DarkBlue, 1));
        private static readonly Pen ViewportPen = Frozen(new Pen(Brushes.Blue, 1));
        private static readonly Pen DefectBookmarkPen = Frozen(new Pen(Brushes.Red, 1));
        private static readonly Pen ReferenceBookmarkPen = Frozen(new Pen(Brushes.Blue, 1));

        private static T Frozen<T>(T freezable) where T : Freezable
        {
            freezable.Freeze();
            return freezable;
        }

        #endregion

        #region State

        private readonly Dictionary<PenType, Brush> m_Brushes = new Dictionary<PenType, Brush>
        {
            { PenType.Small, Brushes.Gold },
            { PenType.Medium, Brushes.Orange },
            { PenType.Large, Brushes.Red },
            { PenType.Accepted, SameConstants.AcceptedDefectBrush },
        };

        /// <summary>
        /// The markers drawn on the map, with the built-in "Position" marker at the current
        /// position.
        /// </summary>
        public readonly nqRollMapMarkerCollection mMarkers = new nqRollMapMarkerCollection();

        private readonly SyncBackgroundWorker m_Worker;
        private int m_RedrawPending;
        private int m_RedrawPosted;

        private DefectsData m_Data;
        private nqDefectBookmarksData m_Bookmarks;

        private double m_Position;
        private double m_Maximum;
        private double m_Minimum;
        private int m_ActiveLanes = 1;
        private int m_ExtraTracks;
        private string[] m_TrackNames = new string[0];
        private RollDirection m_RollDirection = RollDirection.Default;
        private LaneArrangement m_LaneArrangement = LaneArrangement.Default;
        private int m_MinDefectVisualWidth = 2;
        private double m_InnerMargin = 2;
        private bool m_BookmarksVisibility = true;
        private int m_RetrospectRatio = 100;

        /// <summary>
        /// Pixels per repeat; 1 is 100 %.
        /// </summary>
        private double m_Scale = 1;
        private double m_ViewStart;
        private bool m_Frozen;
        private bool m_AutoFullScale;

        private LaneError m_SelectedError;
        private int m_SelectedLane = -1;
        private double m_SelectedPosition = -1;
        private bool m_SelectedEntireRepeat;

        private enum DragMode { None, Pan, Zoom, WasteZone, IgnoreZone, WasteEdge, Overview }
        private DragMode m_DragMode;
        private bool m_MouseDown;
        private bool m_Dragging;
        private Point m_DownPoint;
        private Point m_DragPoint;
        private double m_LastDragPosition;
        private nqUserWasteZone m_EdgeZone;

        #endregion

        public nqWPFRollMapControl()
        {
            m_Worker = new SyncBackgroundWorker(WorkerTick, 100);
            ClipToBounds = true;
            AddMarker(PositionMarkerName, -1, Colors.Red, 1, RollMapMarkerRelation.line, true);
        }

        #region Events

        /// <summary>
        /// A defect was selected, by a click or by a search; null is never passed.
        /// </summary>
        public event Action<SelectedDefect> DefectClicked;

        /// <summary>
        /// A lane was clicked while the lane tool is enabled.
        /// </summary>
        public event LaneSelectionEventHandler LaneClicked;

        public event FreezeChangedEventHandler FreezeChanged;

        /// <summary>
        /// A new waste zone was dragged.
        /// </summary>
        public event UserWasteZoneDefinitionEventHandler UserWasteZoneDefined;

        /// <summary>
        /// An edge of an existing waste zone was dragged; the zone is the workflow's first
        /// move-confirmed zone.
        /// </summary>
        public event UserWasteZoneDefinitionEventHandler UserWasteZoneChanged;

        public event UserIgnoreZoneDefinitionEventHandler UserIgnoreZoneDefined;

        public event Action<bool> AutoFullScaleEnabledChanged;

        /// <summary>
        /// A property that changes the layout of the map was set.
        /// </summary>
        public event Action PropertyChanged;

        #endregion

        #region Properties

        public double Position
        {
            get { return m_Position; }
            set { m_Position = value; ScheduleRedraw(); }
        }

        public double Maximum
        {
            get { return m_Maximum; }
            set { m_Maximum = value; ScheduleRedraw(); }
        }

        public double Minimum
        {
            get { return m_Minimum; }
            set { m_Minimum = value; ScheduleRedraw(); }
        }

        /// <summary>
        /// Lanes drawn, 1 to the 32 lanes the defect data holds.
        /// </summary>
        public int ActiveLanes
        {
            get { return m_ActiveLanes; }
            set { m_ActiveLanes = Math.Max(1, Math.Min(32, value)); OnLayoutPropertyChanged(); }
        }

        /// <summary>
        /// Track rows drawn below the lanes, up to the 4 tracks the defect data holds.
        /// </summary>
        public int ExtraTracks
        {
            get { return m_ExtraTracks; }
            set { m_ExtraTracks = Math.Max(0, Math.Min(4, value)); OnLayoutPropertyChanged(); }
        }

        public string[] TrackNames
        {
            get { return m_TrackNames; }
            set { m_TrackNames = value ?? new string[0]; OnLayoutPropertyChanged(); }
        }

        /// <summary>
        /// The roll shown; its repeat height turns positions into metres in GetMarkerText.
        /// </summary>
        public RollTicket ActiveRoll { get; set; }

        public RollDirection RollDirection
        {
            get { return m_RollDirection; }
            set { m_RollDirection = value ?? RollDirection.Default; OnLayoutPropertyChanged(); }
        }

        public LaneArrangement LaneArrangement
        {
            get { return m_LaneArrangement; }
            set { m_LaneArrangement = value ?? LaneArrangement.Default; OnLayoutPropertyChanged(); }
        }

        /// <summary>
        /// Narrowest a defect is drawn, in pixels, however far the map is zoomed out.
        /// </summary>
        public int MinDefectVisualWidth
        {
            get { return m_MinDefectVisualWidth; }
            set { m_MinDefectVisualWidth = Math.Max(1, value); OnLayoutPropertyChanged(); }
        }

        /// <summary>
        /// Space around the drawing, in pixels.
        /// </summary>
        public double InnerMargin
        {
            get { return m_InnerMargin; }
            set { m_InnerMargin = Math.Max(0, value); OnLayoutPropertyChanged(); }
        }

        /// <summary>
        /// Shows the bookmarks (defects, references, inspection off) in the overview strip.
        /// </summary>
        public bool BookmarksVisibility
        {
            get { return m_BookmarksVisibility; }
            set { m_BookmarksVisibility = value; OnLayoutPropertyChanged(); }
        }

        /// <summary>
        /// Percent of the view that shows the roll behind the current position while the map
        /// follows it: 100 puts the position at the end of the view, 20 shows mostly what comes.
        /// </summary>
        public int RetrospectRatio
        {
            get { return m_RetrospectRatio; }
            set { m_RetrospectRatio = Math.Max(0, Math.Min(100, value)); ScheduleRedraw(); }
        }

        public bool IsDraggingZoomEnabled { get; set; }
        public bool IsDraggingUserWasteZoneEnabled { get; set; }
        public bool IsDraggingUserIgnoreZoneEnabled { get; set; }
        public bool IsDraggingLaneEnabled { get; set; }

        /// <summary>
        /// Waste zones dragged on the map cover the whole web instead of the dragged lanes.
        /// </summary>
        public bool IsCreateWebUserWasteZones { get; set; }

        /// <summary>
        /// While the map runs it shows the whole roll, as long as the roll has at most
        /// AutoScaleMaximumNumbersOfDefects defects (0: any number).
        /// </summary>
        public bool AutoFullScaleEnabled
        {
            get { return m_AutoFullScale; }
            set
            {
                if (m_AutoFullScale != value)
                {
                    m_AutoFullScale = value;
                    AutoFullScaleEnabledChanged?.Invoke(value);
                    ScheduleRedraw();
                }
            }
        }

        public int AutoScaleMaximumNumbersOfDefects { get; set; }

        public bool IsFrozen
        {
            get { return m_Frozen; }
        }

        /// <summary>
        /// The map follows the current position; the opposite of IsFrozen.
        /// </summary>
        public bool IsRunning
        {
            get { return !m_Frozen; }
            set { Freeze(!value, false); }
        }

        private void OnLayoutPropertyChanged()
        {
            ScheduleRedraw();
            PropertyChanged?.Invoke();
        }

        #endregion

        #region Freeze and zoom

        /// <summary>
        /// Freezes the view where it is, or lets it follow the position again; with
        /// toDefaultZoom, unfreezing also returns to 100 % unless auto full scale is on.
        /// </summary>
        public void Freeze(bool freeze, bool toDefaultZoom)
        {
            if (freeze)
            {
                SetFrozen(true);
            }
            else
            {
                UnFreeze(toDefaultZoom);
            }
        }

        public void UnFreeze(bool toDefaultZoom)
        {
            if (toDefaultZoom && !m_AutoFullScale)
            {
                m_Scale = 1;
            }
            SetFrozen(false);
        }

        public void FreezeToggle(bool toDefaultZoom)
        {
            Freeze(!m_Frozen, toDefaultZoom);
        }

        private void SetFrozen(bool frozen)
        {
            if (m_Frozen == frozen)
            {
                return;
            }
            m_Frozen = frozen;
            ScheduleRedraw();
            FreezeChanged?.Invoke(frozen);
        }

        /// <summary>
        /// One repeat per pixel.
        /// </summary>
        public void Zoom100()
        {
            SetScale(1);
        }

        public void ZoomIn()
        {
            SetScale(m_Scale * 2);
        }

        public void ZoomOut()
        {
            SetScale(m_Scale / 2);
        }

        /// <summary>
        /// Multiplies the magnification by factor: 2.5 shows 2.5 times fewer repeats.
        /// </summary>
        public void SetZoom(double factor)
        {
            if (factor > 0)
            {
                SetScale(m_Scale * factor);
            }
        }

        /// <summary>
        /// Fits the whole roll into the view, with marginPercent of its length to spare.
        /// </summary>
        public void FullScale(int marginPercent)
        {
            double range = Math.Max(1, m_Maximum - m_Minimum) * (1 + Math.Max(0, marginPercent) / 100.0);
            m_Scale = Clamp(PlotWidth / range);
            m_ViewStart = m_Minimum;
            ScheduleRedraw();
        }

        /// <summary>
        /// Switches auto full scale on or off.
        /// </summary>
        public void ToggleFullScale()
        {
            AutoFullScaleEnabled = !AutoFullScaleEnabled;
        }

        /// <summary>
        /// Moves a frozen view so that it ends at the maximum; a running view follows anyway.
        /// </summary>
        public void NavigateViewToMaximum()
        {
            m_ViewStart = Math.Max(m_Minimum, m_Maximum - ViewLength);
            ScheduleRedraw();
        }

        /// <summary>
        /// Shows the last value repeats with reserve repeats of room ahead, and follows the
        /// position.
        /// </summary>
        public void Retrospect(int reserve, int value)
        {
            if (reserve < 0 || value < 1)
            {
                return;
            }
            m_AutoFullScale = false;
            m_Scale = Clamp(PlotWidth / (value + reserve));
            RetrospectRatio = value * 100 / (value + reserve);
            SetFrozen(false);
        }

        /// <summary>
        /// A manual zoom ends auto full scale; a frozen view keeps its centre.
        /// </summary>
        private void SetScale(double scale)
        {
            double center = m_ViewStart + ViewLength / 2;
            AutoFullScaleEnabled = false;
            m_Scale = Clamp(scale);
            if (m_Frozen)
            {
                m_ViewStart = center - ViewLength / 2;
            }
            ScheduleRedraw();
        }

        private static double Clamp(double scale)
        {
            return Math.Max(MinimumScale, Math.Min(MaximumScale, scale));
        }

        #endregion

        #region Brushes and markers

        /// <summary>
        /// Colour of the defects of one size class, or of the accepted defects.
        /// </summary>
        public void ChangeBrush(PenType penType, Color color)
        {
            m_Brushes[penType] = Frozen(new SolidColorBrush(color));
            ScheduleRedraw();
        }

        public void AddMarker(string name, double value, Color color, double thickness, RollMapMarkerRelation relation, bool visible)
        {
            mMarkers.RemoveAll(m => m.Name == name);
            mMarkers.Add(new nqRollMapMarker { Name = name, Value = value, Color = color, Thickness = thickness, Relation = relation, Visible = visible });
            ScheduleRedraw();
        }

        /// <summary>
        /// Moves the marker; a marker not added before is added as a thin black line.
        /// </summary>
        public void SetMarkerPosition(string name, double value, bool visible)
        {
            nqRollMapMarker marker = mMarkers[name];
            if (marker == null)
            {
                AddMarker(name, value, Colors.Black, 1, RollMapMarkerRelation.line, visible);
                return;
            }
            marker.Value = value;
            marker.Visible = visible;
            ScheduleRedraw();
        }

        /// <summary>
        /// The marker's position, hidden or not; a negative value means it is not placed. Null
        /// when there is no marker of that name.
        /// </summary>
        public double? GetMarkerValue(string name)
        {
            nqRollMapMarker marker = mMarkers[name];
            if (marker == null)
            {
                return null;
            }
            return name == PositionMarkerName ? m_Position : marker.Value;
        }

        /// <summary>
        /// A position as shown to the user: the repeat, and the length in metres when the roll's
        /// repeat height is known.
        /// </summary>
        public string GetMarkerText(double position)
        {
            string repeats = Math.Floor(position).ToString(CultureInfo.CurrentCulture);
            RollTicket roll = ActiveRoll;
            if (roll?.RepeatConfig != null && roll.RepeatConfig.RepeatHeight > 0)
            {
                return string.Format(CultureInfo.CurrentCulture, "{0} ({1:0.0} m)", repeats, roll.ToLength_m(position));
            }
            return repeats;
        }

        public void ShowMarker(string name)
        {
            SetMarkerVisibility(name, true);
        }

        public void HideMarker(string name)
        {
            SetMarkerVisibility(name, false);
        }

        private void SetMarkerVisibility(string name, bool visible)
        {
            nqRollMapMarker marker = mMarkers[name];
            if (marker != null)
            {
                marker.Visible = visible;
                ScheduleRedraw();
            }
        }

        /// <summary>
        /// Unplaces the named markers (value -1) and shows or hides them.
        /// </summary>
        public void ResetMarker(bool visible, string[] names)
        {
            foreach (string name in names)
            {
                nqRollMapMarker marker = mMarkers[name];
                if (marker != null)
                {
                    marker.Value = -1;
                    marker.Visible = visible;
                }
            }
            ScheduleRedraw();
        }

        #endregion

        #region Selection and search

        /// <summary>
        /// Selects the defect, brings a frozen view to it and raises DefectClicked; null clears
        /// the selection.
        /// </summary>
        public void SelectDefect(SelectedDefect defect)
        {
            if (defect?.LaneError == null || defect.LaneError.DefectPosition < 0)
            {
                HideSelectedDefectAndEventVisuals();
                return;
            }
            m_SelectedError = defect.LaneError;
            m_SelectedLane = defect.LaneError.Lane;
            m_SelectedPosition = defect.LaneError.DefectPosition;
            m_SelectedEntireRepeat = defect.EntireRepeatSelected;
            BringIntoView(m_SelectedPosition);
            ScheduleRedraw();
            DefectClicked?.Invoke(defect);
        }

        /// <summary>
        /// Selects the first defect at or after the position.
        /// </summary>
        public void FindAndSelectDefect(double position)
        {
            LaneError found = OrderedDefects(DefectSearchTypes.AllDefects)
                .FirstOrDefault(e => e.DefectPosition >= Math.Floor(position));
            if (found != null)
            {
                SelectDefect(new SelectedDefect { LaneError = found });
            }
        }

        /// <summary>
        /// Selects the next defect of the types after the current position.
        /// </summary>
        public void FindAndSelectNextDefect(DefectSearchTypes searchTypes)
        {
            LaneError found = OrderedDefects(searchTypes).FirstOrDefault(e => e.DefectPosition > m_Position);
            if (found != null)
            {
                SelectDefect(new SelectedDefect { LaneError = found });
            }
        }

        /// <summary>
        /// Selects the defect of the types that follows current, in the order of position and
        /// lane; without a current defect, the first.
        /// </summary>
        public void FindAndSelectNextDefect(LaneError current, DefectSearchTypes searchTypes)
        {
            LaneError found = OrderedDefects(searchTypes).FirstOrDefault(e => Compare(e, current) > 0);
            if (found != null)
            {
                SelectDefect(new SelectedDefect { LaneError = found });
            }
        }

        /// <summary>
        /// Selects the defect of the types before current; without a current defect, the last.
        /// </summary>
        public void FindAndSelectPreviousDefect(LaneError current, DefectSearchTypes searchTypes)
        {
            bool hasCurrent = current != null && current.DefectPosition >= 0;
            LaneError found = OrderedDefects(searchTypes).LastOrDefault(e => !hasCurrent || Compare(e, current) < 0);
            if (found != null)
            {
                SelectDefect(new SelectedDefect { LaneError = found });
            }
        }

        public void SelectNextDefect(SelectedDefectEntry currentEntry)
        {
            FindAndSelectNextDefect(currentEntry?.FoundEntry, DefectSearchTypes.AllDefects);
        }

        public void SelectPreviousDefect(SelectedDefectEntry currentEntry)
        {
            FindAndSelectPreviousDefect(currentEntry?.FoundEntry, DefectSearchTypes.AllDefects);
        }

        /// <summary>
        /// Highlights the repeat of a lane without raising an event.
        /// </summary>
        public void ShowAndReplaceSelectedDefectAndEventVisuals(int lane, double position)
        {
            m_SelectedLane = lane;
            m_SelectedPosition = position;
            m_SelectedEntireRepeat = false;
            m_SelectedError = FindDefectNear(lane, position, 0);
            ScheduleRedraw();
        }

        public void HideSelectedDefectAndEventVisuals()
        {
            m_SelectedError = null;
            m_SelectedLane = -1;
            m_SelectedPosition = -1;
            m_SelectedEntireRepeat = false;
            ScheduleRedraw();
        }

        /// <summary>
        /// Position first, then lane; no current defect comes before every defect.
        /// </summary>
        private static int Compare(LaneError e, LaneError current)
        {
            if (current == null || current.DefectPosition < 0)
            {
                return 1;
            }
            int byPosition = e.DefectPosition.CompareTo(current.DefectPosition);
            return byPosition != 0 ? byPosition : e.Lane.CompareTo(current.Lane);
        }

        /// <summary>
        /// The defects of the active lanes that the search types take (accepted ones for
        /// UserAccepted, the others for NotAccepted), ordered by position and lane.
        /// </summary>
        private IEnumerable<LaneError> OrderedDefects(DefectSearchTypes searchTypes)
        {
            DefectsData data = m_Data;
            if (data == null)
            {
                return Enumerable.Empty<LaneError>();
            }
            var result = new List<LaneError>();
            for (int lane = 0; lane < m_ActiveLanes && lane < data.Defects.Length; lane++)
            {
                nqListLaneError list = data.Defects[lane];
                for (int i = 0; i < list.Count; i++)
                {
                    LaneError e = list[i];
                    if (e != null && (e.Accepted ? searchTypes.HasFlag(DefectSearchTypes.UserAccepted) : searchTypes.HasFlag(DefectSearchTypes.NotAccepted)))
                    {
                        result.Add(e);
                    }
                }
                if (searchTypes.HasFlag(DefectSearchTypes.UserAccepted))
                {
                    result.AddRange(data.Workflow.AcceptedDefects[lane].Where(e => e != null));
                }
            }
            return result.OrderBy(e => e.DefectPosition).ThenBy(e => e.Lane);
        }

        /// <summary>
        /// The defect of the lane nearest to position within tolerance repeats (a defect covers
        /// its repeat, position to position + 1), or null.
        /// </summary>
        private LaneError FindDefectNear(int lane, double position, double tolerance)
        {
            DefectsData data = m_Data;
            if (data == null || lane < 0 || lane >= data.Defects.Length)
            {
                return null;
            }
            return FindDefectNear(data.Defects[lane], position, tolerance) ?? FindDefectNear(data.Workflow.AcceptedDefects[lane], position, tolerance);
        }

        private static LaneError FindDefectNear(nqListLaneError list, double position, double tolerance)
        {
            LaneError best = null;
            double bestDistance = double.MaxValue;
            for (int i = FirstIndexFrom(list, position - tolerance - 1); i < list.Count; i++)
            {
                LaneError e = list[i];
                if (e == null)
                {
                    continue;
                }
                if (e.DefectPosition > position + tolerance)
                {
                    break;
                }
                double distance = position < e.DefectPosition ? e.DefectPosition - position
                    : position > e.DefectPosition + 1 ? position - e.DefectPosition - 1 : 0;
                if (distance <= tolerance && distance < bestDistance)
                {
                    best = e;
                    bestDistance = distance;
                }
            }
            return best;
        }

        /// <summary>
        /// Index of the first defect at or after position; the lists are in the order the
        /// positions came, which is ascending.
        /// </summary>
        private static int FirstIndexFrom(nqListLaneError list, double position)
        {
            int low = 0;
            int high = list.Count;
            while (low < high)
            {
                int middle = (low + high) / 2;
                LaneError e = middle < list.Count ? list[middle] : null;
                if (e != null && e.DefectPosition < position)
                {
                    low = middle + 1;
                }
                else
                {
                    high = middle;
                }
            }
            return low;
        }

        private void BringIntoView(double position)
        {
            if (m_Frozen && (position < m_ViewStart || position > m_ViewStart + ViewLength))
            {
                m_ViewStart = position - ViewLength / 2;
            }
        }

        #endregion

        #region Presenter and worker

        /// <summary>
        /// New data or a change of it. The worker actions start, stop, pause and resume the
        /// redraw worker; the others redraw, taking the position and range from the data.
        /// </summary>
        public void NotifyUpdate(DefectsData aDefectsData, NotifyAction aNotifyAction)
        {
            if (aDefectsData != null)
            {
                m_Data = aDefectsData;
                if (m_Bookmarks == null)
                {
                    m_Bookmarks = aDefectsData.Bookmarks;
                }
            }
            switch (aNotifyAction)
            {
                case NotifyAction.StartBackgroundWorker:
                    StartWorker();
                    return;
                case NotifyAction.StopBackgroundWorker:
                    StopWorker();
                    return;
                case NotifyAction.PauseBackgroundWorker:
                    PauseWorker();
                    return;
                case NotifyAction.ResumeBackgroundWorker:
                    ResumeWorker();
                    return;
                case NotifyAction.UpdateMaximum:
                case NotifyAction.NavigateToCurrent:
                case NotifyAction.Update:
                    TakeRange(aDefectsData);
                    break;
                case NotifyAction.Reset:
                    TakeRange(aDefectsData);
                    m_Bookmarks = aDefectsData?.Bookmarks ?? m_Bookmarks;
                    m_SelectedError = null;
                    m_SelectedLane = -1;
                    m_SelectedPosition = -1;
                    m_ViewStart = m_Minimum;
                    break;
            }
            ScheduleRedraw();
        }

        /// <summary>
        /// New bookmarks; the direction is the one the bookmarks were recorded in.
        /// </summary>
        public void NotifyUpdate(bool aReverseDirection, IDefectBookmarksData aDefectBookmarksData)
        {
            if (aDefectBookmarksData is nqDefectBookmarksData bookmarks)
            {
                m_Bookmarks = bookmarks;
            }
            ScheduleRedraw();
        }

        private void TakeRange(DefectsData data)
        {
            if (data != null)
            {
                m_Maximum = data.Maximum;
                m_Minimum = data.Minimum;
                m_Position = data.Position;
            }
        }

        public SyncBackgroundWorker backgroundWorker
        {
            get { return m_Worker; }
        }

        /// <summary>
        /// While the worker runs, changes are drawn at most every 100 ms.
        /// </summary>
        public void StartWorker()
        {
            m_Worker.Start();
        }

        public void StopWorker()
        {
            m_Worker.Stop();
        }

        /// <summary>
        /// While paused, changes are collected and drawn on resume.
        /// </summary>
        public void PauseWorker()
        {
            m_Worker.Pause();
        }

        public void ResumeWorker()
        {
            m_Worker.Resume();
        }

        private void WorkerTick()
        {
            if (Interlocked.Exchange(ref m_RedrawPending, 0) != 0)
            {
                Dispatcher.BeginInvoke(new Action(InvalidateVisual));
            }
        }

        /// <summary>
        /// Asks for a redraw from any thread: through the worker while it runs, else once on the
        /// dispatcher for all changes made until it draws.
        /// </summary>
        private void ScheduleRedraw()
        {
            if (m_Worker.IsBusy)
            {
                Interlocked.Exchange(ref m_RedrawPending, 1);
                return;
            }
            if (Interlocked.Exchange(ref m_RedrawPosted, 1) == 0)
            {
                Dispatcher.BeginInvoke(new Action(() =>
                {
                    Interlocked.Exchange(ref m_RedrawPosted, 0);
                    InvalidateVisual();
                }));
            }
        }

        #endregion

        #region Geometry

        private double PlotLeft => m_InnerMargin + LaneLabelWidth;
        private double PlotRight => Math.Max(PlotLeft + 1, ActualWidth - m_InnerMargin);
        private double PlotWidth => ActualWidth > 0 ? PlotRight - PlotLeft : 1000;
        private double RulerTop => m_InnerMargin;
        private double LanesTop => RulerTop + RulerHeight;
        private double OverviewTop => Math.Max(LanesTop + 1, ActualHeight - m_InnerMargin - OverviewHeight);
        private double LanesBottom => Math.Max(LanesTop + m_ActiveLanes, OverviewTop - 2 - m_ExtraTracks * TrackHeight);
        private double LaneHeight => (LanesBottom - LanesTop) / m_ActiveLanes;

        /// <summary>
        /// Repeats the view shows.
        /// </summary>
        private double ViewLength => PlotWidth / m_Scale;

        private bool LeftToRight => m_RollDirection != RollDirection.RightLeft;

        private double X(double position)
        {
            double offset = (position - m_ViewStart) * m_Scale;
            return LeftToRight ? PlotLeft + offset : PlotRight - offset;
        }

        private double PositionAt(double x)
        {
            double offset = LeftToRight ? x - PlotLeft : PlotRight - x;
            return m_ViewStart + offset / m_Scale;
        }

        private double LaneTop(int lane)
        {
            int row = m_LaneArrangement == LaneArrangement.DownUp ? m_ActiveLanes - 1 - lane : lane;
            return LanesTop + row * LaneHeight;
        }

        /// <summary>
        /// Lane under y, or -1 outside the lanes.
        /// </summary>
        private int LaneAt(double y)
        {
            if (y < LanesTop || y >= LanesBottom)
            {
                return -1;
            }
            int row = Math.Min(m_ActiveLanes - 1, (int)((y - LanesTop) / LaneHeight));
            return m_LaneArrangement == LaneArrangement.DownUp ? m_ActiveLanes - 1 - row : row;
        }

        /// <summary>
        /// Lays the view over the roll: while running, the whole roll (auto full scale) or the
        /// part around the position that the retrospect ratio asks for, never before the roll's
        /// start.
        /// </summary>
        private void UpdateView()
        {
            if (m_Frozen)
            {
                return;
            }
            if (m_AutoFullScale && (AutoScaleMaximumNumbersOfDefects <= 0 || CountDefects() <= AutoScaleMaximumNumbersOfDefects))
            {
                m_Scale = Clamp(PlotWidth / Math.Max(1, m_Maximum - m_Minimum));
                m_ViewStart = m_Minimum;
                return;
            }
            m_ViewStart = Math.Max(m_Minimum, m_Position - ViewLength * m_RetrospectRatio / 100.0);
        }

        private int CountDefects()
        {
            DefectsData data = m_Data;
            int count = 0;
            for (int lane = 0; data != null && lane < m_ActiveLanes && lane < data.Defects.Length; lane++)
            {
                count += data.Defects[lane].Count;
            }
            return count;
        }

        #endregion

        #region Drawing

        protected override void OnRender(DrawingContext dc)
        {
            dc.DrawRectangle(Brushes.White, null, new Rect(0, 0, ActualWidth, ActualHeight));
            if (ActualWidth <= PlotLeft + 1 || ActualHeight <= LanesTop + 1)
            {
                return;
            }
            UpdateView();
            mMarkers[PositionMarkerName].Value = m_Position;

            DrawLanes(dc);
            dc.PushClip(new RectangleGeometry(new Rect(PlotLeft, LanesTop, PlotRight - PlotLeft, OverviewTop - LanesTop)));
            DrawWaste(dc);
            DrawZones(dc);
            DrawDefects(dc);
            DrawTracks(dc);
            DrawSelection(dc);
            DrawMarkers(dc);
            DrawDragRectangle(dc);
            dc.Pop();
            DrawRuler(dc);
            DrawOverview(dc);
        }

        private double PixelsPerDip => VisualTreeHelper.GetDpi(this).PixelsPerDip;

        private void DrawText(DrawingContext dc, string text, double x, double y, Brush brush)
        {
            var formatted = new FormattedText(text, CultureInfo.CurrentCulture, FlowDirection.LeftToRight, new Typeface("Segoe UI"), 9, brush, PixelsPerDip);
            dc.DrawText(formatted, new Point(x, y));
        }

        /// <summary>
        /// Lane rows with their numbers, the lanes the user disabled or selected, and the ranges
        /// where a lane's inspection was off.
        /// </summary>
        private void DrawLanes(DrawingContext dc)
        {
            DefectsData data = m_Data;
            double height = LaneHeight;
            for (int lane = 0; lane < m_ActiveLanes; lane++)
            {
                var row = new Rect(PlotLeft, LaneTop(lane), PlotRight - PlotLeft, height);
                dc.DrawRectangle(lane % 2 == 0 ? LaneBrushEven : Brushes.White, null, row);
                DrawText(dc, (lane + 1).ToString(CultureInfo.InvariantCulture), m_InnerMargin, row.Top + Math.Max(0, (height - 12) / 2), Brushes.Black);
                if (data == null)
                {
                    continue;
                }
                nqLaneState state = lane < data.Workflow.UserLaneState.Length ? data.Workflow.UserLaneState[lane] : nqLaneState.lsNone;
                if (state.HasFlag(nqLaneState.lsUserDisabled))
                {
                    dc.DrawRectangle(DisabledBrush, null, row);
                }
                if (lane < data.LaneOffOn.Length)
                {
                    nqListLaneDisabled offOn = data.LaneOffOn[lane];
                    for (int i = 0; i < offOn.Count; i++)
                    {
                        TubeSystem.Objects.nqLaneDisabledStartStop range = offOn[i];
                        if (range != null)
                        {
                            FillRange(dc, DisabledBrush, null, range.Start, range.Stop, row.Top, height);
                        }
                    }
                }
                if (state.HasFlag(nqLaneState.lsUserSelected))
                {
                    dc.DrawRectangle(null, SelectedLanePen, row);
                }
            }
        }

        /// <summary>
        /// Fills the repeats start to stop over a band; an open stop (double.MaxValue) ends at the
        /// maximum.
        /// </summary>
        private void FillRange(DrawingContext dc, Brush brush, Pen pen, double start, double stop, double top, double height)
        {
            if (stop == double.MaxValue)
            {
                stop = m_Maximum;
            }
            double viewEnd = m_ViewStart + ViewLength;
            if (stop + 1 < m_ViewStart || start > viewEnd)
            {
                return;
            }
            double x0 = X(Math.Max(start, m_ViewStart - 1));
            double x1 = X(Math.Min(stop + 1, viewEnd + 1));
            dc.DrawRectangle(brush, pen, new Rect(Math.Min(x0, x1), top, Math.Max(1, Math.Abs(x1 - x0)), height));
        }

        private void DrawWaste(DrawingContext dc)
        {
            DefectsData data = m_Data;
            if (data == null)
            {
                return;
            }
            double height = LaneHeight;
            for (int lane = 0; lane < m_ActiveLanes && lane < data.LaneWaste.Length; lane++)
            {
                nqListLaneWaste waste = data.LaneWaste[lane];
                for (int i = 0; i < waste.Count; i++)
                {
                    nqWasteStartStop range = waste[i];
                    if (range != null)
                    {
                        FillRange(dc, WasteBrush, null, range.Start, range.Stop, LaneTop(lane), height);
                    }
                }
            }
            lock (data.WasteOffOnBookmarksLock)
            {
                List<nqWasteStartStop> webWaste = data.WebWaste;
                for (int i = 1; i < webWaste.Count; i++)
                {
                    FillRange(dc, WasteBrush, null, webWaste[i].Start, webWaste[i].Stop, LanesTop, LanesBottom - LanesTop);
                }
            }
        }

        /// <summary>
        /// The user's waste zones (orange) and ignore zones (green); selected ones framed black.
        /// </summary>
        private void DrawZones(DrawingContext dc)
        {
            DefectsData data = m_Data;
            if (data == null)
            {
                return;
            }
            lock (data.Workflow.userWasteLock)
            {
                foreach (nqUserWasteZone zone in data.Workflow.UserWasteZoneCollection)
                {
                    DrawZone(dc, zone, zone.IsWebZone, UserWasteBrush, zone.IsSelected ? SelectedZonePen : UserWastePen);
                }
            }
            lock (data.Workflow.userIgnoreLock)
            {
                foreach (nqUserIgnoreZone zone in data.Workflow.UserIgnoreZoneCollection)
                {
                    DrawZone(dc, zone, zone.IsWebZone, UserIgnoreBrush, zone.IsSelected ? SelectedZonePen : UserIgnorePen);
                }
            }
        }

        private void DrawZone(DrawingContext dc, nqUserZone zone, bool web, Brush brush, Pen pen)
        {
            Rect band = ZoneBand(zone, web);
            FillRange(dc, brush, pen, zone.Start, zone.Stop, band.Top, band.Height);
        }

        /// <summary>
        /// The rows a zone covers: all lanes for a web zone, else LaneStart to LaneStop.
        /// </summary>
        private Rect ZoneBand(nqUserZone zone, bool web)
        {
            if (web)
            {
                return new Rect(0, LanesTop, 1, LanesBottom - LanesTop);
            }
            int first = Math.Min(zone.LaneStart, m_ActiveLanes - 1);
            int last = Math.Min(zone.LaneStop, m_ActiveLanes - 1);
            double top = Math.Min(LaneTop(first), LaneTop(last));
            double bottom = Math.Max(LaneTop(first), LaneTop(last)) + LaneHeight;
            return new Rect(0, top, 1, bottom - top);
        }

        /// <summary>
        /// One rectangle per defect, as high as its size class (accepted defects a small square in
        /// the accepted colour); defects on one pixel column are drawn once.
        /// </summary>
        private void DrawDefects(DrawingContext dc)
        {
            DefectsData data = m_Data;
            if (data == null)
            {
                return;
            }
            for (int lane = 0; lane < m_ActiveLanes && lane < data.Defects.Length; lane++)
            {
                DrawLaneDefects(dc, data.Defects[lane], LaneTop(lane), false);
                DrawLaneDefects(dc, data.Workflow.AcceptedDefects[lane], LaneTop(lane), true);
            }
        }

        /// <summary>
        /// The defects of one lane list in the view; the workflow's list of accepted defects is
        /// drawn as accepted.
        /// </summary>
        private void DrawLaneDefects(DrawingContext dc, nqListLaneError list, double top, bool accepted)
        {
            double height = LaneHeight;
            double viewEnd = m_ViewStart + ViewLength;
            double lastColumn = double.MinValue;
            for (int i = FirstIndexFrom(list, m_ViewStart - 1); i < list.Count; i++)
            {
                LaneError e = list[i];
                if (e == null)
                {
                    continue;
                }
                if (e.DefectPosition > viewEnd + 1)
                {
                    break;
                }
                bool isAccepted = accepted || e.Accepted;
                Rect rect = DefectRect(e.DefectPosition, top, height, isAccepted ? -1 : SizeFactor(e.DefectSize));
                double column = Math.Floor(rect.Left);
                if (column == lastColumn && rect.Width <= m_MinDefectVisualWidth)
                {
                    continue;
                }
                lastColumn = column;
                dc.DrawRectangle(isAccepted ? m_Brushes[PenType.Accepted] : m_Brushes[PenTypeOf(e.DefectSize)], null, rect);
            }
        }

        /// <summary>
        /// The repeat's rectangle in a band, at least MinDefectVisualWidth wide; sizeFactor is the
        /// part of the band's height, or -1 for the accepted square.
        /// </summary>
        private Rect DefectRect(double position, double top, double height, double sizeFactor)
        {
            double x0 = X(position);
            double x1 = X(position + 1);
            double width = Math.Max(Math.Abs(x1 - x0), m_MinDefectVisualWidth);
            double left = Math.Min(x0, x1);
            double h = sizeFactor < 0 ? Math.Min(height, SameConstants.AcceptedDefectSize) : Math.Max(1, height * sizeFactor);
            return new Rect(left, top + (height - h) / 2, width, h);
        }

        private static double SizeFactor(LaneDefectSize size)
        {
            switch (size)
            {
                case LaneDefectSize.Small: return 0.4;
                case LaneDefectSize.Medium: return 0.7;
                default: return 0.95;
            }
        }

        private static PenType PenTypeOf(LaneDefectSize size)
        {
            switch (size)
            {
                case LaneDefectSize.Small: return PenType.Small;
                case LaneDefectSize.Medium: return PenType.Medium;
                default: return PenType.Large;
            }
        }

        /// <summary>
        /// Track rows below the lanes with their names, each event a tick.
        /// </summary>
        private void DrawTracks(DrawingContext dc)
        {
            DefectsData data = m_Data;
            double viewEnd = m_ViewStart + ViewLength;
            for (int track = 0; track < m_ExtraTracks; track++)
            {
                double top = LanesBottom + 2 + track * TrackHeight;
                dc.DrawLine(RulerPen, new Point(PlotLeft, top), new Point(PlotRight, top));
                if (track < m_TrackNames.Length && !string.IsNullOrEmpty(m_TrackNames[track]))
                {
                    DrawText(dc, m_TrackNames[track], PlotLeft + 2, top, Brushes.Gray);
                }
                if (data == null || track >= data.TrackEvents.Length)
                {
                    continue;
                }
                nqListLaneError events = data.TrackEvents[track];
                for (int i = FirstIndexFrom(events, m_ViewStart - 1); i < events.Count; i++)
                {
                    LaneError e = events[i];
                    if (e == null)
                    {
                        continue;
                    }
                    if (e.DefectPosition > viewEnd + 1)
                    {
                        break;
                    }
                    double x = X(e.DefectPosition);
                    dc.DrawLine(TrackEventPen, new Point(x, top + 2), new Point(x, top + TrackHeight - 2));
                }
            }
        }

        /// <summary>
        /// A frame around the selected defect, or around its repeat over all lanes.
        /// </summary>
        private void DrawSelection(DrawingContext dc)
        {
            if (m_SelectedPosition < 0)
            {
                return;
            }
            Rect rect;
            if (m_SelectedEntireRepeat || m_SelectedLane < 0 || m_SelectedLane >= m_ActiveLanes)
            {
                rect = DefectRect(m_SelectedPosition, LanesTop, LanesBottom - LanesTop, 1);
            }
            else
            {
                rect = DefectRect(m_SelectedPosition, LaneTop(m_SelectedLane), LaneHeight, 1);
            }
            rect.Inflate(2, 1);
            dc.DrawRectangle(null, SelectionPen, rect);
        }

        private void DrawMarkers(DrawingContext dc)
        {
            double bottom = LanesBottom + m_ExtraTracks * TrackHeight;
            foreach (nqRollMapMarker marker in mMarkers)
            {
                if (!marker.Visible || marker.Value < 0)
                {
                    continue;
                }
                double x = X(marker.Value);
                var pen = new Pen(new SolidColorBrush(marker.Color), Math.Max(1, marker.Thickness));
                if (marker.Relation == RollMapMarkerRelation.line)
                {
                    dc.DrawLine(pen, new Point(x, LanesTop), new Point(x, bottom));
                }
                else
                {
                    dc.DrawLine(pen, new Point(x, LanesTop), new Point(x, LanesTop + 6));
                    dc.DrawLine(pen, new Point(x, bottom - 6), new Point(x, bottom));
                }
            }
        }

        private void DrawDragRectangle(DrawingContext dc)
        {
            if (!m_Dragging || m_DragMode == DragMode.Pan || m_DragMode == DragMode.Overview || m_DragMode == DragMode.WasteEdge)
            {
                return;
            }
            bool allLanes = m_DragMode == DragMode.Zoom || (m_DragMode == DragMode.WasteZone && IsCreateWebUserWasteZones);
            double top = allLanes ? LanesTop : Math.Min(m_DownPoint.Y, m_DragPoint.Y);
            double bottom = allLanes ? LanesBottom : Math.Max(m_DownPoint.Y, m_DragPoint.Y);
            dc.DrawRectangle(DragBrush, ViewportPen, new Rect(Math.Min(m_DownPoint.X, m_DragPoint.X), top, Math.Abs(m_DragPoint.X - m_DownPoint.X), bottom - top));
        }

        /// <summary>
        /// Position scale above the lanes, ticks at a round step at least 60 pixels apart.
        /// </summary>
        private void DrawRuler(DrawingContext dc)
        {
            double top = RulerTop;
            dc.DrawLine(RulerPen, new Point(PlotLeft, top + RulerHeight - 1), new Point(PlotRight, top + RulerHeight - 1));
            double step = 1;
            while (step * m_Scale < 60)
            {
                step *= step.ToString(CultureInfo.InvariantCulture).StartsWith("2") ? 2.5 : 2;
            }
            double viewEnd = m_ViewStart + ViewLength;
            for (double position = Math.Ceiling(Math.Max(0, m_ViewStart) / step) * step; position <= viewEnd; position += step)
            {
                double x = X(position);
                dc.DrawLine(RulerPen, new Point(x, top + RulerHeight - 5), new Point(x, top + RulerHeight - 1));
                DrawText(dc, position.ToString("0", CultureInfo.InvariantCulture), x + 2, top, Brushes.Black);
            }
        }

        private double OverviewEnd => Math.Max(m_Maximum, m_Minimum + 1);

        private double OverviewX(double position)
        {
            double offset = (position - m_Minimum) / (OverviewEnd - m_Minimum) * (PlotRight - PlotLeft);
            return LeftToRight ? PlotLeft + offset : PlotRight - offset;
        }

        private double OverviewPositionAt(double x)
        {
            double offset = LeftToRight ? x - PlotLeft : PlotRight - x;
            return m_Minimum + offset / (PlotRight - PlotLeft) * (OverviewEnd - m_Minimum);
        }

        /// <summary>
        /// The whole roll in the bottom strip: the bookmarks (inspection off grey, defects red,
        /// references blue) and a frame around the part the view shows.
        /// </summary>
        private void DrawOverview(DrawingContext dc)
        {
            double top = OverviewTop;
            dc.DrawRectangle(OverviewBrush, null, new Rect(PlotLeft, top, PlotRight - PlotLeft, OverviewHeight));
            nqDefectBookmarksData bookmarks = m_Bookmarks;
            if (m_BookmarksVisibility && bookmarks != null)
            {
                for (int i = 0; i < bookmarks.InspectionOffOnCollection.Count; i++)
                {
                    TubeSystem.Objects.nqOffOn offOn = bookmarks.InspectionOffOnCollection[i];
                    double on = offOn.On == double.MaxValue ? m_Maximum : offOn.On;
                    if (offOn.Off < on)
                    {
                        double x0 = OverviewX(offOn.Off);
                        double x1 = OverviewX(on);
                        dc.DrawRectangle(DisabledBrush, null, new Rect(Math.Min(x0, x1), top, Math.Max(1, Math.Abs(x1 - x0)), OverviewHeight));
                    }
                }
                DrawBookmarkTicks(dc, bookmarks.DefectBookmarks, DefectBookmarkPen, top);
                DrawBookmarkTicks(dc, bookmarks.ReferenceBookmarks, ReferenceBookmarkPen, top);
            }
            double v0 = OverviewX(Math.Max(m_Minimum, m_ViewStart));
            double v1 = OverviewX(Math.Min(OverviewEnd, m_ViewStart + ViewLength));
            dc.DrawRectangle(null, ViewportPen, new Rect(Math.Min(v0, v1), top, Math.Max(2, Math.Abs(v1 - v0)), OverviewHeight));
        }

        private void DrawBookmarkTicks(DrawingContext dc, List<double> positions, Pen pen, double top)
        {
            double lastColumn = double.MinValue;
            for (int i = 0; i < positions.Count; i++)
            {
                double x = Math.Floor(OverviewX(positions[i]));
                if (x != lastColumn)
                {
                    lastColumn = x;
                    dc.DrawLine(pen, new Point(x, top), new Point(x, top + OverviewHeight));
                }
            }
        }

        #endregion

        #region Mouse

        /// <summary>
        /// Starts what the enabled tool does: a drag on a waste zone's edge moves it, else a drag
        /// defines a waste zone, an ignore zone or a zoom range; without a tool it pans. In the
        /// bottom strip it navigates.
        /// </summary>
        protected override void OnMouseLeftButtonDown(MouseButtonEventArgs e)
        {
            base.OnMouseLeftButtonDown(e);
            Point point = e.GetPosition(this);
            m_DownPoint = m_DragPoint = point;
            m_MouseDown = true;
            m_Dragging = false;
            m_EdgeZone = null;
            CaptureMouse();

            if (point.Y >= OverviewTop)
            {
                m_DragMode = DragMode.Overview;
                NavigateTo(OverviewPositionAt(point.X));
            }
            else if (IsDraggingUserWasteZoneEnabled && (m_EdgeZone = GrabWasteZoneEdge(point)) != null)
            {
                m_DragMode = DragMode.WasteEdge;
                m_LastDragPosition = Math.Round(PositionAt(point.X));
            }
            else if (IsDraggingUserWasteZoneEnabled)
            {
                m_DragMode = DragMode.WasteZone;
            }
            else if (IsDraggingUserIgnoreZoneEnabled)
            {
                m_DragMode = DragMode.IgnoreZone;
            }
            else if (IsDraggingZoomEnabled)
            {
                m_DragMode = DragMode.Zoom;
            }
            else
            {
                m_DragMode = DragMode.Pan;
            }
            e.Handled = true;
        }

        protected override void OnMouseMove(MouseEventArgs e)
        {
            base.OnMouseMove(e);
            if (!m_MouseDown)
            {
                return;
            }
            Point point = e.GetPosition(this);
            if (!m_Dragging && (Math.Abs(point.X - m_DownPoint.X) > DragThreshold || Math.Abs(point.Y - m_DownPoint.Y) > DragThreshold))
            {
                m_Dragging = true;
            }
            if (!m_Dragging)
            {
                return;
            }
            switch (m_DragMode)
            {
                case DragMode.Overview:
                    NavigateTo(OverviewPositionAt(point.X));
                    break;
                case DragMode.Pan:
                    SetFrozen(true);
                    double shift = (point.X - m_DragPoint.X) / m_Scale;
                    m_ViewStart -= LeftToRight ? shift : -shift;
                    break;
                case DragMode.WasteEdge:
                    double position = Math.Round(PositionAt(point.X));
                    if (position != m_LastDragPosition && m_Data != null)
                    {
                        m_Data.Workflow.MoveSelectedWasteZone(position - m_LastDragPosition);
                        m_LastDragPosition = position;
                    }
                    break;
            }
            m_DragPoint = point;
            InvalidateVisual();
        }

        /// <summary>
        /// Ends the drag and raises what it defined; without a drag it is a click.
        /// </summary>
        protected override void OnMouseLeftButtonUp(MouseButtonEventArgs e)
        {
            base.OnMouseLeftButtonUp(e);
            if (!m_MouseDown)
            {
                return;
            }
            m_MouseDown = false;
            ReleaseMouseCapture();
            Point point = e.GetPosition(this);
            bool dragged = m_Dragging;
            m_Dragging = false;

            if (m_DragMode == DragMode.WasteEdge && m_EdgeZone != null)
            {
                if (m_EdgeZone.IsMouseMoved)
                {
                    m_EdgeZone.ConfirmMove();
                    UserWasteZoneChanged?.Invoke(new UserWasteZoneDefinitionEventArgs { IsWebZone = m_EdgeZone.IsWebZone, Start = m_EdgeZone.Start, Stop = m_EdgeZone.Stop, LaneStart = m_EdgeZone.LaneStart, LaneStop = m_EdgeZone.LaneStop });
                }
                else
                {
                    m_EdgeZone.IsMouseDown = m_EdgeZone.IsLeftSiteSelected = m_EdgeZone.IsRightSiteSelected = false;
                }
                m_EdgeZone = null;
            }
            else if (!dragged)
            {
                if (m_DragMode != DragMode.Overview)
                {
                    Click(point);
                }
            }
            else
            {
                FinishDrag(point);
            }
            InvalidateVisual();
            e.Handled = true;
        }

        private void FinishDrag(Point point)
        {
            double start = Math.Floor(Math.Min(PositionAt(m_DownPoint.X), PositionAt(point.X)));
            double stop = Math.Floor(Math.Max(PositionAt(m_DownPoint.X), PositionAt(point.X)));
            int laneA = LaneAt(Math.Max(LanesTop, Math.Min(LanesBottom - 1, m_DownPoint.Y)));
            int laneB = LaneAt(Math.Max(LanesTop, Math.Min(LanesBottom - 1, point.Y)));
            int laneStart = Math.Max(0, Math.Min(laneA, laneB));
            int laneStop = Math.Max(0, Math.Max(laneA, laneB));
            switch (m_DragMode)
            {
                case DragMode.WasteZone:
                    bool web = IsCreateWebUserWasteZones;
                    UserWasteZoneDefined?.Invoke(new UserWasteZoneDefinitionEventArgs
                    {
                        IsWebZone = web,
                        Start = start,
                        Stop = stop,
                        LaneStart = web ? 0 : laneStart,
                        LaneStop = web ? m_ActiveLanes - 1 : laneStop
                    });
                    break;
                case DragMode.IgnoreZone:
                    UserIgnoreZoneDefined?.Invoke(new UserIgnoreZoneDefinitionEventArgs { Start = start, Stop = stop, LaneStart = laneStart, LaneStop = laneStop });
                    break;
                case DragMode.Zoom:
                    SetFrozen(true);
                    AutoFullScaleEnabled = false;
                    m_Scale = Clamp(PlotWidth / Math.Max(1, stop - start + 1));
                    m_ViewStart = start;
                    break;
            }
        }

        /// <summary>
        /// A click selects the zone under it (with its tool enabled), the lane (lane tool), the
        /// whole repeat (in the scale above the lanes) or the defect under it.
        /// </summary>
        private void Click(Point point)
        {
            DefectsData data = m_Data;
            double position = PositionAt(point.X);
            double tolerance = Math.Max(m_MinDefectVisualWidth, EdgeGrip) / m_Scale;
            int lane = LaneAt(point.Y);

            if (data != null && IsDraggingUserWasteZoneEnabled && SelectZone(data.Workflow.UserWasteZoneCollection, data.Workflow.userWasteLock, position, lane))
            {
                return;
            }
            if (data != null && IsDraggingUserIgnoreZoneEnabled && SelectZone(data.Workflow.UserIgnoreZoneCollection, data.Workflow.userIgnoreLock, position, lane))
            {
                return;
            }
            if (point.Y < LanesTop)
            {
                LaneError repeat = Enumerable.Range(0, m_ActiveLanes).Select(l => FindDefectNear(l, position, tolerance)).Where(d => d != null)
                    .OrderBy(d => Math.Abs(d.DefectPosition - position)).FirstOrDefault();
                if (repeat != null)
                {
                    SelectDefect(new SelectedDefect { LaneError = repeat, EntireRepeatSelected = true });
                }
                return;
            }
            if (lane < 0)
            {
                return;
            }
            if (IsDraggingLaneEnabled)
            {
                int unselected = -1;
                if (data != null)
                {
                    unselected = Array.FindIndex(data.Workflow.UserLaneState, s => s.HasFlag(nqLaneState.lsUserSelected));
                }
                LaneClicked?.Invoke(lane, unselected);
                return;
            }
            LaneError defect = FindDefectNear(lane, position, tolerance);
            if (defect != null)
            {
                SelectDefect(new SelectedDefect { LaneError = defect });
            }
        }

        /// <summary>
        /// Selects the zone under the click alone; false when there is none.
        /// </summary>
        private bool SelectZone<T>(List<T> zones, object zonesLock, double position, int lane) where T : nqUserZone
        {
            lock (zonesLock)
            {
                T hit = zones.LastOrDefault(z => position >= z.Start && position < z.Stop + 1 && (z.IsWebZone || (lane >= z.LaneStart && lane <= z.LaneStop)));
                if (hit == null)
                {
                    return false;
                }
                foreach (T zone in zones)
                {
                    zone.IsSelected = zone == hit;
                }
            }
            InvalidateVisual();
            return true;
        }

        /// <summary>
        /// The waste zone whose start or stop edge is under the point, selected and marked as
        /// grabbed on that edge; null when no edge is near.
        /// </summary>
        private nqUserWasteZone GrabWasteZoneEdge(Point point)
        {
            DefectsData data = m_Data;
            if (data == null)
            {
                return null;
            }
            int lane = LaneAt(point.Y);
            lock (data.Workflow.userWasteLock)
            {
                foreach (nqUserWasteZone zone in data.Workflow.UserWasteZoneCollection)
                {
                    if (!zone.IsWebZone && (lane < zone.LaneStart || lane > zone.LaneStop))
                    {
                        continue;
                    }
                    bool startEdge = Math.Abs(X(zone.Start) - point.X) <= EdgeGrip;
                    bool stopEdge = !startEdge && Math.Abs(X(zone.Stop + 1) - point.X) <= EdgeGrip;
                    if (startEdge || stopEdge)
                    {
                        foreach (nqUserWasteZone other in data.Workflow.UserWasteZoneCollection)
                        {
                            other.IsSelected = false;
                        }
                        zone.IsSelected = true;
                        zone.IsMouseDown = true;
                        zone.IsMouseMoved = false;
                        zone.IsLeftSiteSelected = startEdge;
                        zone.IsRightSiteSelected = stopEdge;
                        return zone;
                    }
                }
            }
            return null;
        }

        /// <summary>
        /// Freezes the view centred on the position.
        /// </summary>
        private void NavigateTo(double position)
        {
            SetFrozen(true);
            m_ViewStart = position - ViewLength / 2;
            InvalidateVisual();
        }

        #endregion
    }
}
