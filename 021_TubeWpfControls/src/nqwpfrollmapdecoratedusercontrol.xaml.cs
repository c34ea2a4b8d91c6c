/*
 * Hosts a roll map control, defectControl, above a row of buttons and passes most of its own
 * properties, worker calls and presenter updates straight through to that map. Clicks, zone
 * definitions and lane selections from the map are raised again as this control's own events, but
 * clicks only while the view is neither minimized nor just restored. The zoom buttons and
 * zoomLevel scale the map and limit unfrozen zoom-out, and the freeze button and mouse presses
 * keep the map's frozen state and the button's look in step. VisualMinimize shrinks MainGrid with
 * a layout scale and collapses the second row. ArrangeOverride then pins MinHeight and MaxHeight
 * to the computed content height on every arrange, which a PropertyChanged from the map also
 * triggers.
 */
using System;
using System.Linq;
using System.Windows;
using System.Windows.Media;
using System.Windows.Shapes;
using System.Windows.Controls;
using System.Windows.Data;
using System.Diagnostics.CodeAnalysis;
using System.Runtime.InteropServices;
using TubeWpfControls.RollMap;
using TubeSystem.Objects;
using System.ComponentModel;
using System.Windows.Input;
using TubeWpfControls;

namespace TubeWpfControls
{
    /// <summary>
    /// Interaction logic for nqWpfRollMapDecoratedUserControl.xaml
    /// </summary>
    public partial class nqWpfRollMapDecoratedUserControl : UserControl, IHasSyncBackgroundWorker, nqIDefectsPresenter, TubeSystem.Objects.nqIDefectBookmarksPresenter, INotifyPropertyChanged
    {
        #region INotifyPropertyChanged Members
        public event PropertyChangedEventHandler PropertyChanged;

        /// <summary>
        /// Used for plain CLR properties such as Height and InternalHeight; nothing happens when
        /// there are no subscribers.
        /// </summary>
        private void OnPropertyChanged(string name)
        {
            if (PropertyChanged != null)
            {
                PropertyChanged(this, new PropertyChangedEventArgs(name));
            }
        }
        #endregion

        #region ButtonRowHeight
        // Using a DependencyProperty as the backing store for ButtonRowHeight.  This enables animation, styling, binding, etc...
        public static readonly DependencyProperty ButtonRowHeightProperty =
            DependencyProperty.Register("ButtonRowHeight", typeof(double), typeof(nqWpfRollMapDecoratedUserControl),
            new PropertyMetadata(90d, ButtonRowHeightProperty_Changed));

        // Using a DependencyProperty as the backing store for ButtonRowVisibility.  This enables animation, styling, binding, etc...
        public static readonly DependencyProperty ButtonRowVisibilityProperty =
            DependencyProperty.Register("ButtonRowVisibility", typeof(Visibility), typeof(nqWpfRollMapDecoratedUserControl),
            new PropertyMetadata(Visibility.Visible));

        /// <summary>
        /// Defaults to 90; the change callback below may collapse the row.
        /// </summary>
        public double ButtonRowHeight
        {
            get
            {
                return (double)GetValue(ButtonRowHeightProperty);
            }
            set
            {
                SetValue(ButtonRowHeightProperty, value);
            }
        }

        /// <summary>
        /// Values below 1 collapse the button row, for example 0.5, while the default 90 leaves
        /// visibility as it is; setting the height back to 1 or more does not make the row visible
        /// again here, so ButtonRowVisibility has to be reset separately.
        /// </summary>
        static void ButtonRowHeightProperty_Changed(DependencyObject d, DependencyPropertyChangedEventArgs e)
        {
            if ((double)e.NewValue < 1)
            {
                ((nqWpfRollMapDecoratedUserControl)d).ButtonRowVisibility = Visibility.Collapsed;
            }
        }

        public Visibility ButtonRowVisibility
        {
            get { return (Visibility)GetValue(ButtonRowVisibilityProperty); }
            set { SetValue(ButtonRowVisibilityProperty, value); }
        }
        #endregion

        [DllImport("user32.dll")]
        private static extern int SetWindowLong(IntPtr hwnd, int index, int value);
        [DllImport("user32.dll")]
        private static extern int GetWindowLong(IntPtr hwnd, int index);

        /// <summary>
        /// Target icon size; VisualMinimize divides the width and height by the control's current
        /// size to get the scale.
        /// </summary>
        int minimizedWindowIconLeft = 0;
        int minimizedWindowIconTop = 0;
        int minimizedWindowIconWidth;
        int minimizedWindowIconHeight;
        const int GWL_STYLE = -16, WS_SYSMENU = 0x80000, MaximizeIcon = 0x10000, MinimizeIcon = 0x20000;

        /// <summary>
        /// Public volatile field, so a value written on one thread is seen by reads on others; it
        /// starts as DrawIconized.
        /// </summary>
        public volatile CloseAction CloseAction = CloseAction.DrawIconized;

        /// <summary>
        /// Set by VisualMinimize; blocks a second minimize, suppresses forwarded clicks and
        /// switches ArrangeOverride to the scaled height.
        /// </summary>
        bool VisualMinimized = false;
        /// <summary>
        /// While true, clicks are not forwarded and the next preview mouse press only clears it
        /// instead of freezing the map.
        /// </summary>
        bool CurrentlyRestored = false;
        /// <summary>
        /// Layout scale applied to MainGrid while minimized; 1 otherwise.
        /// </summary>
        double VisualScale = 1;
        /// <summary>
        /// Counts unfrozen zoom-in steps; unfrozen zoom-out stops at 0. Starting at 3 allows three
        /// unfrozen zoom-outs from the start.
        /// </summary>
        int zoomLevel = 3;

        bool isActivated = true;

        /// <summary>
        /// Sizes captured by VisualMinimize before it changes the layout.
        /// </summary>
        double mainGridRow2Height;
        double mainGridActualWidth;
        double mainGridActualHeight;
        double windowActualWidth;
        double windowMinWidth;
        double windowMaxWidth;
        double windowWidth;
        double windowActualHeight;
        double windowMinHeight;
        double windowMaxHeight;
        double windowHeight;
        WindowStyle windowStyle;
        double lastLeft;
        double lastTop;

        public nqWPFRollMapControl DefectControl
        {
            get { return defectControl; }
        }

        /// <summary>
        /// InternalHeight is not to be interpreted as the actual windows height - that is something else. 
        /// Instead it is the height of the defect control so the user knows what would be needed for 
        /// the rollmap window to be maximized
        /// </summary>
        public double InternalHeight
        {
            // Adds a fixed 160 to the map's actual height, so 400 gives 560; before the map
            // exists, 160 alone is returned.
            get
            {
                if (defectControl != null)
                    return defectControl.ActualHeight + 160;

                //just somewhat of an inital value for UI
                return 160;
            }
        }

        /// <summary>
        /// Replays the last selection stored in the defects data. It raises DefectSelected with the
        /// stored entry, lane and track, then moves the selection visuals to the stored lane and
        /// position. Nothing happens when the stored position is negative or when neither a defect
        /// nor an event index pair is valid. Unlike clicks, this path does not check the minimized
        /// state.
        /// </summary>
        public void NavigateToLastPosition(DefectsData aDefectsData)
        {
            // Check "immediate" queue
            if (aDefectsData._lastErrorPosition >= 0)
            {
                // Select last invokation
                bool theIsDefect = (aDefectsData._lastLaneNumber >= 0) && (aDefectsData._lastDefectStorageIndex >= 0);
                // An event counts when both track and event storage index are non-negative; a
                // valid defect or a valid event is enough to navigate.
                bool theIsEvent = (aDefectsData._lastTrackNumber >= 0) && (aDefectsData._lastEventStorageIndex >= 0);

                if (theIsDefect || theIsEvent)
                {
                    // Select defect pseudo
                    if (DefectSelected != null)
                    {
                        DefectSelected(new SelectedDefectEntry(
                            aDefectsData._lastDefectEntry,
                            aDefectsData._lastLaneNumber,
                            aDefectsData._lastTrackNumber));
                    }

                    // Runs even when DefectSelected has no handler.
                    defectControl.ShowAndReplaceSelectedDefectAndEventVisuals(
                        aDefectsData._lastLaneNumber,
                        aDefectsData._lastErrorPosition);
                }
            }
        }

        public void VisualMinimize()
        {
            // Repeated calls are ignored, so the stored full sizes are not overwritten by already
            // shrunk values.
            if (VisualMinimized)
                return;

            double theScaleButtonWidth = minimizedWindowIconWidth / this.ActualWidth;
            double theScaleButtonHeight = minimizedWindowIconHeight / this.ActualHeight;

            // The smaller ratio keeps the whole grid inside the icon box; an icon of 160 by 120
            // and a control of 800 by 400 give 0.2 and 0.3, so 0.2 is used.
            double theScale = Math.Min(theScaleButtonWidth, theScaleButtonHeight);

            // Store Height & Widths
            mainGridRow2Height = rw_1.Height.Value;
            mainGridActualWidth = MainGrid.ActualWidth;
            mainGridActualHeight = MainGrid.ActualHeight;
            windowActualWidth = this.ActualWidth;
            windowMinWidth = this.MinWidth;
            windowMaxWidth = this.MaxWidth;
            windowWidth = this.Width;
            windowActualHeight = this.ActualHeight;
            windowMinHeight = this.MinHeight;
            windowMaxHeight = this.MaxHeight;
            windowHeight = this.Height;

            // Width outside MainGrid, which stays unscaled when the new width is computed.
            double theWindowBorderWidth = windowActualWidth - mainGridActualWidth;

            // Scale MainGrid
            VisualScale = theScale;
            // ArrangeOverride reads this flag and VisualScale to compute the minimized height.
            VisualMinimized = true;

            // Remove second row
            rw_1.MinHeight = rw_1.MaxHeight = 0;
            // With its height at 0, the second row adds nothing to the height sum in
            // ArrangeOverride.
            rw_1.Height = new GridLength(0);

            // A LayoutTransform, unlike a RenderTransform, takes part in measuring, so the grid
            // really takes less space.
            MainGrid.LayoutTransform = new System.Windows.Media.ScaleTransform(theScale, theScale);

            // Pins the width. Continuing the example, a 780 wide grid in an 800 wide control gives
            // 780 * 0.2 + 20 = 176 for the minimum, the maximum and the width.
            this.MinWidth = (mainGridActualWidth * theScale) + theWindowBorderWidth;
            this.MaxWidth = this.MinWidth;
            this.Width = this.MinWidth;
        }

        public nqWpfRollMapDecoratedUserControl()
        {
            // The subscriptions below need the named elements that InitializeComponent creates, so
            // it has to run first.
            InitializeComponent();
            // Any property change in the map re-runs arrangement, which recomputes the height
            // limits.
            defectControl.PropertyChanged += new Action(defectControl__PropertyChanged);

            defectControl.PreviewMouseDown += new MouseButtonEventHandler(defectControl_PreviewMouseDown);

            defectControl.UserWasteZoneDefined += new UserWasteZoneDefinitionEventHandler(defectControl_UserWasteZoneDefined);
            defectControl.UserIgnoreZoneDefined += new UserIgnoreZoneDefinitionEventHandler(defectControl_UserIgnoreZoneDefined);
            // Unpacks the clicked entry into lane, storage indexes and track; only the entry, lane
            // and track reach DefectSelected.
            defectControl.DefectClicked += d => defectControl_DefectClicked(d.LaneError, d.DefectPosition, d.LaneError.Lane, d.LaneError.DefectStorageIndex, d.LaneError.Track, d.LaneError.EventStorageIndex);
            defectControl.LaneClicked += new LaneSelectionEventHandler(defectControl_LaneClicked);

            // XAML bindings without an explicit source resolve against this control's own
            // properties.
            DataContext = this;
        }

        void defectControl__PropertyChanged()
        {
            this.InvalidateArrange();
        }

        public bool BookmarksVisibility
        {
            get
            {
                return defectControl.BookmarksVisibility;
            }
            set
            {
                defectControl.BookmarksVisibility = value;
            }
        }

        public LaneArrangement LaneArrangement
        {
            get
            {
                return defectControl.LaneArrangement;
            }
            set
            {
                defectControl.LaneArrangement = value;
            }
        }

        public RollDirection RollDirection
        {
            get
            {
                return defectControl.RollDirection;
            }
            set
            {
                defectControl.RollDirection = value;
            }
        }

        public int MinDefectVisualWidth
        {
            get
            {
                return defectControl.MinDefectVisualWidth;
            }
            set
            {
                defectControl.MinDefectVisualWidth = value;
            }
        }

        public nqRollMapMarkerCollection Markers
        {
            get
            {
                return defectControl.mMarkers;
            }
        }

        #region UserControl overrides

        protected override void OnPreviewMouseDoubleClick(MouseButtonEventArgs e)
        {
            base.OnPreviewMouseDoubleClick(e);
        }

        #endregion

        /// <summary>
        /// Runs on each arrange and pins MinHeight and MaxHeight to the height the content needs,
        /// so the control cannot be resized vertically.
        /// </summary>
        protected override Size ArrangeOverride(Size arrangeBounds)
        {
            Size retval = base.ArrangeOverride(arrangeBounds);

            // Adjust the min-height of the window to represent the
            // height of the grid
            // 2x border, 3x vertical spacing

            double theCaptionHeight = (SystemParameters.ResizeFrameVerticalBorderWidth + SystemParameters.WindowCaptionHeight);
            double theBoderHeight = SystemParameters.ResizeFrameHorizontalBorderHeight;

            double theSpacingHeight;
            if (!VisualMinimized)
            {
                // Normal height: map height, button row, caption and frame, two borders, both grid
                // margins and 4 more.
                theSpacingHeight = defectControl.Height +
                    rw_1.Height.Value +
                    theCaptionHeight +
                    2 * theBoderHeight +
                    MainGrid.Margin.Bottom + MainGrid.Margin.Top + 4;
            }
            else
            {
                // Minimized height: the map height is scaled, the caption is left out and row 1 is
                // 0. For example, a map of 300 at scale 0.2 with border 4 and margins of 5 and 5
                // gives 60 + 0 + 8 + 10 + 4 = 82.
                theSpacingHeight = defectControl.Height * VisualScale +
                    rw_1.Height.Value +
                    2 * theBoderHeight +
                    MainGrid.Margin.Bottom + MainGrid.Margin.Top + 4;
            }

            this.MinHeight = theSpacingHeight;
            this.MaxHeight = theSpacingHeight;

            this.MinHeight = theSpacingHeight;

            // Reports an arranged width 5 narrower than the base result.
            retval.Width -= 5;

            // Raised after every arrange so bound UI picks up the new limits.
            OnPropertyChanged("Height");
            OnPropertyChanged("InternalHeight");

            return retval;
        }
        private void AddSomethingToVisual(DefectsData aDefectsData)
        {
            for (int i = 0; i < 50; i++)
            {
                // Each square is 10 by 10 and placed at left i * 20 and top 50, so the 50 squares
                // span 0 to 990.
                Rectangle br = new Rectangle();
                br.Width = 10;
                br.Height = 10;
                br.Fill = Brushes.Pink;
                Canvas.SetLeft(br, i * 20);
                Canvas.SetTop(br, 50);
            }

            for (int i = 0; i < 0; i++)
                aDefectsData.AddLaneDefect(0, i * 7, 0, 0);

            for (int i = 0; i < 0; i++)
                aDefectsData.AddLaneDefect(1, i * 11, 0, 0);

            // Ten calls with 1 as the first argument and 11 through 20 as the second.
            for (int i = 0; i < 10; i++)
                aDefectsData.AddLaneDefect(1, i + 11, 0, 0);
        }

        #region IHasSyncBackgroundWorker Members
        public SyncBackgroundWorker backgroundWorker
        {
            // All worker members cast the map to the interface and delegate to it, so this control
            // holds no worker of its own.
            get { return ((IHasSyncBackgroundWorker)defectControl).backgroundWorker; }
        }

        public void StopWorker()
        {
            ((IHasSyncBackgroundWorker)defectControl).StopWorker();
        }

        public void StartWorker()
        {
            ((IHasSyncBackgroundWorker)defectControl).StartWorker();
        }

        public void PauseWorker()
        {
            ((IHasSyncBackgroundWorker)defectControl).PauseWorker();
        }

        public void ResumeWorker()
        {
            ((IHasSyncBackgroundWorker)defectControl).ResumeWorker();
        }
        #endregion

        #region Properties

        /// <summary>
        /// The properties in this region pass straight through to the map and store nothing here.
        /// </summary>
        public double Maximum
        {
            get { return defectControl.Maximum; }
            set { defectControl.Maximum = value; }
        }

        public double Minimum
        {
            get { return defectControl.Minimum; }
            set { defectControl.Minimum = value; }
        }

        public double Position
        {
            get
            {
                return defectControl.Position;
            }
            set
            {
                defectControl.Position = value;
            }
        }

        public int ActiveLanes
        {
            get { return defectControl.ActiveLanes; }
            set { defectControl.ActiveLanes = value; }
        }

        public int ExtraTracks
        {
            get { return defectControl.ExtraTracks; }
            set { defectControl.ExtraTracks = value; }
        }

        public string[] TrackNames
        {
            get { return defectControl.TrackNames; }
            set { defectControl.TrackNames = value; }
        }

        public bool IsDraggingZoomEnabled
        {
            get { return defectControl.IsDraggingZoomEnabled; }
            set { defectControl.IsDraggingZoomEnabled = value; }
        }

        public bool IsDraggingUserWasteZoneEnabled
        {
            get { return defectControl.IsDraggingUserWasteZoneEnabled; }
            set { defectControl.IsDraggingUserWasteZoneEnabled = value; }
        }

        public bool IsDraggingUserIgnoreZoneEnabled
        {
            get { return defectControl.IsDraggingUserIgnoreZoneEnabled; }
            set { defectControl.IsDraggingUserIgnoreZoneEnabled = value; }
        }

        #endregion

        double _getZoomValue()
        {
            // Fixed zoom step: zooming in multiplies by 1 + 1.5 = 2.5, and zooming out by 1 / 2.5
            // = 0.4.
            return 1.5;
        }

        #region Event Handlers

        public event DefectSelectionEventHandler DefectSelected;
        public event EventSelectionEventHandler EventSelected;
        public event UserWasteZoneSelectionEventHandler UserWasteZoneSelected;
        public event UserIgnoreZoneSelectionEventHandler UserIgnoreZoneSelected;
        public event LaneSelectionEventHandler LaneSelected;
        public event ReleaseEventHandler EvtRelease;
        public event FreezeEventHandler FreezeClicked;
        public event Func<bool> NullResetClicked;
        public event UserWasteZoneDefinitionEventHandler UserWasteZoneDefined;
        public event UserIgnoreZoneDefinitionEventHandler UserIgnoreZoneDefined;

        /// <summary>
        /// Raises EvtRelease first, then hides the map's selection visuals.
        /// </summary>
        public void Release()
        {
            if (EvtRelease != null)
            {
                EvtRelease();
            }
            defectControl.HideSelectedDefectAndEventVisuals();
        }

        #region Zoom handling

        private void _setZoomValue(double zoom)
        {
            defectControl.SetZoom(zoom);
        }

        #endregion

        /// <summary>
        /// Zooming in always applies; zoomLevel counts the step only when the map is not frozen, so
        /// zooming while frozen leaves the unfrozen limit unchanged.
        /// </summary>
        private void btnZoomIn_Click(object sender, RoutedEventArgs e)
        {
            double zoom = 1 + _getZoomValue();
            _setZoomValue(zoom);

            if (!defectControl.IsFrozen)
                ++zoomLevel;
        }

        private void btnZoom100_Click(object sender, RoutedEventArgs e)
        {
            // Resets the map to full scale; this button is made visible whenever the map gets
            // frozen.
            defectControl.FullScale(5);
        }

        private void btnZoomOut_Click(object sender, RoutedEventArgs e)
        {
            // When frozen, zoom-out has no limit; when not frozen, it applies only while zoomLevel
            // is above 0. From 3, three unfrozen zoom-outs apply and bring it to 0, and a fourth
            // does nothing.
            if (defectControl.IsFrozen || zoomLevel > 0)
            {
                double zoom = 1 / (1 + _getZoomValue()); ;
                _setZoomValue(zoom);
            }

            if (!defectControl.IsFrozen && zoomLevel > 0)
                --zoomLevel;
        }

        private void cbxLaneArrangement_SelectionChanged(object sender, SelectionChangedEventArgs e)
        {
            // SelectedIndex is cast straight to the enum, so the combo items must be listed in
            // enum value order.
            int theSelection = cbxLaneArrangement.SelectedIndex;

            defectControl.LaneArrangement = (LaneArrangement)theSelection;
        }
        /// <summary>
        /// Same index-to-enum cast as the lane arrangement box, with the same ordering rule.
        /// </summary>
        private void cbxRollDirection_SelectionChanged(object sender, SelectionChangedEventArgs e)
        {
            int theSelection = cbxRollDirection.SelectedIndex;

            defectControl.RollDirection = (RollDirection)theSelection;
        }

        #region Control events
        #region defectControl
        void defectControl_DefectFocused(int lane, double defectPosition)
        {
        }

        private void defectControl_DefectClicked(LaneError foundEntry, double errorPosition, int lane, int defectStorageIndex, int track, int eventStorageIndex)
        {
            // A click is forwarded only in the normal state and only to an existing subscriber;
            // clicks while minimized or just restored are dropped.
            if (!VisualMinimized && !CurrentlyRestored && DefectSelected != null)
                DefectSelected(new SelectedDefectEntry(foundEntry, lane, track));
        }

        public void SelectNextDefect(SelectedDefectEntry currentEntry)
        {
            defectControl.SelectNextDefect(currentEntry);
        }
        public void SelectPreviousDefect(SelectedDefectEntry currentEntry)
        {
            defectControl.SelectPreviousDefect(currentEntry);
        }

        private void defectControl_ExtraTrackClicked(double errorPosition, int track, int eventStorageIndex, int lane, int defectStorageIndex)
        {
            if (!VisualMinimized && !CurrentlyRestored && EventSelected != null)
                EventSelected(errorPosition, track, eventStorageIndex, lane, defectStorageIndex);
        }

        private void defectControl_UserWasteZoneClicked(nqUserWasteZone selected, nqUserWasteZone unselected)
        {
            if (!VisualMinimized && !CurrentlyRestored && UserWasteZoneSelected != null)
                UserWasteZoneSelected(selected, unselected);
        }

        private void defectControl_UserIgnoreZoneClicked(nqUserIgnoreZone selected, nqUserIgnoreZone unselected)
        {
            if (!VisualMinimized && !CurrentlyRestored && UserIgnoreZoneSelected != null)
                UserIgnoreZoneSelected(selected, unselected);
        }

        private void defectControl_LaneClicked(int selected, int unselected)
        {
            if (!VisualMinimized && !CurrentlyRestored && LaneSelected != null)
                LaneSelected(selected, unselected);
        }

        /// <summary>
        /// In the normal state, a press on the map freezes it, shows the full-scale button and
        /// shows the freeze button as pressed, which keeps the button and the map in step. When
        /// minimized or restored, it only clears CurrentlyRestored, so the first press after a
        /// restore is swallowed.
        /// </summary>
        private void defectControl_PreviewMouseDown(object sender, MouseButtonEventArgs e)
        {
            if (!VisualMinimized && !CurrentlyRestored)
            {
                // The second argument is false here, unlike in the freeze button handler.
                defectControl.Freeze(true, false);
                btnZoom100.Visibility = Visibility.Visible;

                btnFreeze.PressReleaseState = nqWPFPressReleaseButton.State.Pressed;
            }
            else
                CurrentlyRestored = false;
        }

        /// <summary>
        /// Zone definitions are forwarded without the minimized check used for clicks.
        /// </summary>
        void defectControl_UserWasteZoneDefined(UserWasteZoneDefinitionEventArgs e)
        {
            if (UserWasteZoneDefined != null)
                UserWasteZoneDefined(e);
        }

        void defectControl_UserIgnoreZoneDefined(UserIgnoreZoneDefinitionEventArgs e)
        {
            if (UserIgnoreZoneDefined != null)
                UserIgnoreZoneDefined(e);
        }

        #endregion

        #region Other

        /// <summary>
        /// Toggles freeze from the map's current state. FreezeClicked receives the state before the
        /// toggle, so true means the map was frozen and has just been released.
        /// </summary>
        private void btnFreeze_Click(object sender, RoutedEventArgs e)
        {
            bool frozen = defectControl.IsFrozen;

            if (frozen)
            {
                defectControl.Freeze(false, true);
            }
            else
            {
                defectControl.Freeze(true, true);
                btnZoom100.Visibility = Visibility.Visible;
            }

            if (FreezeClicked != null)
                FreezeClicked(frozen);

            // The button's look follows the new state: released after unfreezing and pressed after
            // freezing.
            if (frozen)
                btnFreeze.PressReleaseState = nqWPFPressReleaseButton.State.Released;
            else
                btnFreeze.PressReleaseState = nqWPFPressReleaseButton.State.Pressed;
        }

        /// <summary>
        /// Swaps DownUp and UpDown; any other arrangement is written back unchanged.
        /// </summary>
        private void btnUpDownLanes_Click(object sender, RoutedEventArgs e)
        {
            LaneArrangement laneArrangement = defectControl.LaneArrangement;

            if (laneArrangement == LaneArrangement.DownUp)
                laneArrangement = LaneArrangement.UpDown;
            else if (laneArrangement == LaneArrangement.UpDown)
                laneArrangement = LaneArrangement.DownUp;

            defectControl.LaneArrangement = laneArrangement;
        }

        /// <summary>
        /// Swaps LeftRight and RightLeft; any other direction is written back unchanged.
        /// </summary>
        private void btnLeftRightLanes_Click(object sender, RoutedEventArgs e)
        {
            RollDirection rollDirection = defectControl.RollDirection;

            if (rollDirection == RollDirection.LeftRight)
                rollDirection = RollDirection.RightLeft;
            else if (rollDirection == RollDirection.RightLeft)
                rollDirection = RollDirection.LeftRight;

            defectControl.RollDirection = rollDirection;
        }

        /// <summary>
        /// The OK button minimizes instead of closing; once minimized, further presses do nothing.
        /// </summary>
        private void btnOk_Click(object sender, RoutedEventArgs e)
        {
            VisualMinimize();
        }

        private void btnNul_Click(object sender, RoutedEventArgs e)
        {
            // The bool returned by the handler is discarded.
            if (NullResetClicked != null)
                NullResetClicked();
        }

        #endregion
        #endregion
        #endregion

        #region nqIDefectBookmarksPresenter Members

        /// <summary>
        /// Explicit interface implementation that forwards bookmark updates to the map and skips
        /// them while the map is null.
        /// </summary>
        void TubeSystem.Objects.nqIDefectBookmarksPresenter.NotifyUpdate(bool aReverseDirection, nqDefectBookmarksData aDefectBookmarksData)
        {
            if (defectControl != null)
            {
                defectControl.NotifyUpdate(aReverseDirection, aDefectBookmarksData);
            }
        }
        #endregion

        #region nqIDefectsPresenter Members
        /// <summary>
        /// Forwards without a null check, so it depends on the map created by InitializeComponent.
        /// </summary>
        void nqIDefectsPresenter.NotifyUpdate(DefectsData aDefectsData, NotifyAction aNotifyAction)
        {
            defectControl.NotifyUpdate(aDefectsData, aNotifyAction);
        }
        #endregion
    }

    /// <summary>
    /// Converts values with WPF's GridLengthConverter; for example, a double 90 becomes a 90-pixel
    /// GridLength and the string "Auto" becomes an auto length.
    /// </summary>
    public class GridLengthValueConverter : IValueConverter
    {
        private GridLengthConverter _converter = new GridLengthConverter();

        #region IValueConverter Members

        public object Convert(object value, Type targetType, object parameter, System.Globalization.CultureInfo culture)
        {
            return _converter.ConvertFrom(value);
        }

        public object ConvertBack(object value, Type targetType, object parameter, System.Globalization.CultureInfo culture)
        {
            // Converting back asks the same converter to produce targetType from the GridLength.
            return _converter.ConvertTo(value, targetType);
        }

        #endregion
    }
}
