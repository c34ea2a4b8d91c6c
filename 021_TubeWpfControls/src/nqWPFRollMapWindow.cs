/*
 * Hosts a nqWpfRollMapDecoratedUserControl above a Teach button and re-raises its events as its
 * own, passing most settings straight to the control or to its DefectControl. The most recent
 * selection, whether from a click on the map or from NavigateToLastPosition, is kept so that Teach
 * can report it. A reset request from the map is answered by the owner's NullResetClicked handler,
 * which is asked to confirm only while InProduction is set. VisualMinimize and VisualRestore swap
 * the window bounds with the icon rectangle.
 */
using System;
using System.Windows;
using System.Windows.Controls;
using TubeContracts.Rollmap;
using TubeSystem.Objects;
using TubeSystem.Objects.Orders;
using TubeWpfControls.RollMap;

namespace TubeWpfControls
{
    /// <summary>
    /// The dynamic roll map window of TubeScan: the decorated roll map control with a teach
    /// button. Minimized, the window shrinks into its icon rectangle; closing it does what
    /// CloseAction says (the owner's closing handler decides).
    /// </summary>
    public class nqWPFRollMapWindow : Window, nqIDefectsPresenter, IDefectBookmarksPresenter
    {
        private readonly nqWpfRollMapDecoratedUserControl m_RollMap = new nqWpfRollMapDecoratedUserControl();
        /// <summary>
        /// Bounds the window takes when minimized, set once in the constructor.
        /// </summary>
        private readonly Rect m_IconRect;
        private Rect m_RestoreRect;
        private bool m_Minimized;
        /// <summary>
        /// Null until the first selection; Teach does nothing while it is null.
        /// </summary>
        private SelectedDefect m_LastSelected;
        /// <summary>
        /// Starts at 0, and only the property setter changes it.
        /// </summary>
        private double m_UserPreferredRepeatWidth;

        public event Action<SelectedDefect> DefectSelected;
        public event Action<SelectedDefect> DefectTeach;
        public event EventSelectionEventHandler EventSelected;
        public event FreezeEventHandler FreezeClicked;
        public event FreezeChangedEventHandler FreezeChanged;
        public event ReleaseEventHandler Released;
        /// <summary>
        /// The reset button: (isStateChangeRequested, askForConfirmation), answers whether the
        /// roll was reset.
        /// </summary>
        public event Func<bool, bool, bool> NullResetClicked;
        public event Action<double> UserPreferredRepeatWidthChanged;

        /// <summary>
        /// What closing the window does; the owner reads it in its Closing handler.
        /// </summary>
        public CloseAction CloseAction { get; set; } = CloseAction.Collapse;

        public nqWPFRollMapWindow(int iconLeft, int iconTop, int iconWidth, int iconHeight)
        {
            m_IconRect = new Rect(iconLeft, iconTop, iconWidth, iconHeight);
            Height = 400;

            var teach = new Button { Content = "Teach", Margin = new Thickness(2), HorizontalAlignment = HorizontalAlignment.Left };
            teach.Click += (s, e) => { if (m_LastSelected != null) DefectTeach?.Invoke(m_LastSelected); };
            var panel = new DockPanel();
            DockPanel.SetDock(teach, Dock.Bottom);
            panel.Children.Add(teach);
            panel.Children.Add(m_RollMap);
            Content = panel;

            // A click on the map becomes a SelectedDefect built from the entry's FoundEntry with
            // false, the same form NavigateToLastPosition uses.
            m_RollMap.DefectSelected += entry =>
            {
                m_LastSelected = new SelectedDefect(entry.FoundEntry, false);
                DefectSelected?.Invoke(m_LastSelected);
            };
            m_RollMap.EventSelected += (p, t, e, l, d) => EventSelected?.Invoke(p, t, e, l, d);
            m_RollMap.FreezeClicked += wasFrozen => FreezeClicked?.Invoke(wasFrozen);
            // Freeze changes come from the inner DefectControl, while freeze clicks come from the
            // map control itself.
            m_RollMap.DefectControl.FreezeChanged += isFrozen => FreezeChanged?.Invoke(isFrozen);
            m_RollMap.EvtRelease += () => Released?.Invoke();
            // Without a handler the reset counts as not done. With one, it is asked for a state
            // change and told to confirm only while InProduction is true.
            m_RollMap.NullResetClicked += () => NullResetClicked != null && NullResetClicked(true, InProduction);
            // A click on the minimized map brings it back.
            m_RollMap.PreviewMouseDown += (s, e) => { if (m_Minimized) VisualRestore(); };
        }

        /// <summary>
        /// These properties store nothing here; they read and write the map control, and the last
        /// two go to its DefectControl.
        /// </summary>
        public double Minimum { get { return m_RollMap.Minimum; } set { m_RollMap.Minimum = value; } }
        public double Maximum { get { return m_RollMap.Maximum; } set { m_RollMap.Maximum = value; } }
        public double Position { get { return m_RollMap.Position; } set { m_RollMap.Position = value; } }
        public string[] TrackNames { get { return m_RollMap.TrackNames; } set { m_RollMap.TrackNames = value; } }
        public int ExtraTracks { get { return m_RollMap.ExtraTracks; } set { m_RollMap.ExtraTracks = value; } }
        public int ActiveLanes { get { return m_RollMap.ActiveLanes; } set { m_RollMap.ActiveLanes = value; } }
        public int MinDefectVisualWidth { get { return m_RollMap.MinDefectVisualWidth; } set { m_RollMap.MinDefectVisualWidth = value; } }
        public bool BookmarksVisibility { get { return m_RollMap.BookmarksVisibility; } set { m_RollMap.BookmarksVisibility = value; } }
        public RollDirection RollDirection { get { return m_RollMap.RollDirection; } set { m_RollMap.RollDirection = value; } }
        public LaneArrangement LaneArrangement { get { return m_RollMap.LaneArrangement; } set { m_RollMap.LaneArrangement = value; } }
        public bool AutoFullScaleEnabled { get { return m_RollMap.DefectControl.AutoFullScaleEnabled; } set { m_RollMap.DefectControl.AutoFullScaleEnabled = value; } }
        public int AutoScaleMaximumNumbersOfDefects { get { return m_RollMap.DefectControl.AutoScaleMaximumNumbersOfDefects; } set { m_RollMap.DefectControl.AutoScaleMaximumNumbersOfDefects = value; } }

        /// <summary>
        /// The roll the map shows.
        /// </summary>
        public RollTicket ActiveRoll { get; set; }

        /// <summary>
        /// True while the roll is in production: a reset from the map then asks first.
        /// </summary>
        public bool InProduction { get; private set; }

        /// <summary>
        /// The event fires only on a real change, so setting 120 twice raises it once.
        /// </summary>
        public double UserPreferredRepeatWidthInScreenPixel
        {
            get { return m_UserPreferredRepeatWidth; }
            set
            {
                if (m_UserPreferredRepeatWidth != value)
                {
                    m_UserPreferredRepeatWidth = value;
                    UserPreferredRepeatWidthChanged?.Invoke(value);
                }
            }
        }

        /// <summary>
        /// The only way to change InProduction, which the reset forwarding reads at the moment of
        /// the click.
        /// </summary>
        public void setProductionState(bool inProduction)
        {
            InProduction = inProduction;
        }

        public void Release()
        {
            m_RollMap.Release();
        }

        /// <summary>
        /// Selects the last recorded error, as a click on it would.
        /// </summary>
        public void NavigateToLastPosition(LaneError lastError)
        {
            // A null error or a negative position is ignored, which leaves the previous selection
            // in place.
            if (lastError == null || lastError.DefectPosition < 0)
            {
                return;
            }
            // Sets the same selection a click would, so that Teach acts on this error, then marks
            // it on the map at its lane and position.
            m_LastSelected = new SelectedDefect(lastError, false);
            DefectSelected?.Invoke(m_LastSelected);
            m_RollMap.DefectControl.ShowAndReplaceSelectedDefectAndEventVisuals(lastError.Lane, lastError.DefectPosition);
        }

        /// <summary>
        /// Shrinks the window into its icon rectangle; a second call does nothing.
        /// </summary>
        public void VisualMinimize()
        {
            if (m_Minimized)
            {
                return;
            }
            // Saving the bounds before changing them, and returning early on a second call, keeps
            // the saved bounds from being overwritten with the icon rectangle.
            m_RestoreRect = new Rect(Left, Top, Width, Height);
            m_Minimized = true;
            Left = m_IconRect.Left;
            Top = m_IconRect.Top;
            Width = m_IconRect.Width;
            Height = m_IconRect.Height;
        }

        public void VisualRestore()
        {
            // Only a minimized window has bounds to return to; otherwise the call does nothing.
            if (!m_Minimized)
            {
                return;
            }
            m_Minimized = false;
            Left = m_RestoreRect.Left;
            Top = m_RestoreRect.Top;
            Width = m_RestoreRect.Width;
            Height = m_RestoreRect.Height;
        }

        public void BringToFront()
        {
            Activate();
        }

        /// <summary>
        /// The explicit implementation forwards to the control's own nqIDefectsPresenter
        /// implementation, reached through the cast.
        /// </summary>
        void nqIDefectsPresenter.NotifyUpdate(DefectsData aDefectsData, NotifyAction aNotifyAction)
        {
            ((nqIDefectsPresenter)m_RollMap).NotifyUpdate(aDefectsData, aNotifyAction);
        }

        /// <summary>
        /// Bookmarks go to the map's DefectControl rather than to the map control itself.
        /// </summary>
        public void NotifyUpdate(bool aReverseDirection, IDefectBookmarksData aDefectBookmarksData)
        {
            m_RollMap.DefectControl.NotifyUpdate(aReverseDirection, aDefectBookmarksData);
        }
    }
}
