/*
 * A test window that hosts a defect roll-map control and exposes it through the
 * nqIDefectsPresenter and IDefectBookmarksPresenter interfaces. Presenter properties and both
 * NotifyUpdate methods forward straight to defectControl and hold no state of their own. Clicks
 * and selections reported by the control are shown in a label and relayed outward through this
 * window's events. Toolbar buttons and combo boxes drive zoom, layout, direction, freeze and
 * retrospect on the control.
 */
using System.Windows;
using System.Windows.Media;
using System.Windows.Shapes;
using TubeSystem.Objects;
using TubeWpfControls.RollMap;
using TubeContracts.Rollmap;
using System;



namespace TubeWpfControls
{
    public partial class nqWPFRollMapTestWindow : Window, nqIDefectsPresenter, IDefectBookmarksPresenter
    {
        public event DefectSelectionEventHandler DefectSelected;
        public event UserWasteZoneSelectionEventHandler UserWasteZoneSelected;
        public event LaneSelectionEventHandler LaneSelected;
        public event FreezeEventHandler FreezeClicked;
        public event Action AddTimerClick;
        public event Action AddOneClick;

        #region ctor and test visualizetion


        public nqWPFRollMapTestWindow()
        {
            InitializeComponent();
        }

        /// <summary>
        /// Fills a DefectsData with sample entries. The rectangles are sized and given canvas
        /// coordinates: left 0, 20, … 980 and top 50.
        /// </summary>
        private void AddSomethingToVisual(DefectsData aDefectsData)
        {
            for (int i = 0; i < 50; i++)
            {
                Rectangle testRect = new Rectangle()
                {
                    Width = 10,
                    Height = 10,
                    Fill = Brushes.Pink
                };

                System.Windows.Controls.Canvas.SetLeft(testRect, i * 20);
                System.Windows.Controls.Canvas.SetTop(testRect, 50);
            }

            for (int i = 0; i < 0; i++)
            {
                aDefectsData.AddLaneDefect(0, i * 7, 0, 0);
            }

            for (int i = 0; i < 0; i++)
            {
                aDefectsData.AddLaneDefect(1, i * 11, 0, 0);
            }

            // Adds ten lane-1 defects at positions 11 through 20, from i + 11 for i = 0…9.
            for (int i = 0; i < 10; i++)
            {
                aDefectsData.AddLaneDefect(1, i + 11, 0, 0);
            }
        }

        #endregion


        ///////////////////////////////////////////////////////////////////////////////// nqIDefectsPresenter

        #region nqIDefectsPresenter Members

        public double InnerMargin
        {
            get { return defectControl.InnerMargin; }
            set { defectControl.InnerMargin = value; }
        }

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
            get { return defectControl.Position; }
            set { defectControl.Position = value; }
        }

        public int ActiveLanes
        {
            get { return defectControl.ActiveLanes; }
            set { defectControl.ActiveLanes = value; }
        }

        /// <summary>
        /// This is an explicit implementation, so the overload is reachable only through an
        /// nqIDefectsPresenter reference. The public NotifyUpdate below serves the bookmarks
        /// interface.
        /// </summary>
        void nqIDefectsPresenter.NotifyUpdate(DefectsData aDefectsData, NotifyAction aNotifyAction)
        {
            defectControl.NotifyUpdate(aDefectsData, aNotifyAction);
        }

        private void AddOne_Click(object sender, RoutedEventArgs e)
        {
            // Button clicks are passed on as events with no arguments. With no subscriber nothing
            // happens.
            if (AddOneClick != null)
            { AddOneClick(); }
        }


        private void AddTimer_Click(object sender, RoutedEventArgs e)
        {
            if (AddTimerClick != null)
            { AddTimerClick(); }
        }
        private void btnSeeLast_Click(object sender, RoutedEventArgs e)
        {
            int retrospectValue = -1;
            int retrospectReserve = -1;
            // A blank box or non-integer text leaves the flag false, so the method returns without
            // calling Retrospect. Both values must also be at least 1.
            var parsedRetrospectValue = !string.IsNullOrWhiteSpace(this.tbxRetrospectValue.Text)
                && int.TryParse(this.tbxRetrospectValue.Text, out retrospectValue);
            var parsedRetrospectReserve = !string.IsNullOrWhiteSpace(this.tbxRetrospectReserve.Text)
                && int.TryParse(this.tbxRetrospectReserve.Text, out retrospectReserve);

            if (!parsedRetrospectValue || !parsedRetrospectReserve || retrospectValue < 1 || retrospectReserve < 1)
            {
                return;
            }

            // Reserve goes first: Value "5" and Reserve "2" call Retrospect(2, 5).
            this.defectControl.Retrospect(retrospectReserve, retrospectValue);
        }


        #endregion

        private double _getZoomValue()
        {
            double zoomValue = 0;
            // Strips the percent sign from the selected item's text: "150%" becomes 150 and the
            // method returns 1.5. Text that does not parse leaves 0 and returns 0.
            double.TryParse(((cbxZoom.SelectedValue as System.Windows.Controls.ContentControl).Content as string)
                .TrimEnd('%'), out zoomValue);

            return zoomValue / 100;
        }

        private void btnZoomIn_Click(object sender, RoutedEventArgs e)
        {
            defectControl.ZoomIn();
        }

        private void btnZoomOut_Click(object sender, RoutedEventArgs e)
        {
            defectControl.ZoomOut();
        }

        private void cbxLaneArrangement_SelectionChanged(object sender, System.Windows.Controls.SelectionChangedEventArgs e)
        {
            // The combo item's position is cast straight to the enum, so item order must follow
            // the LaneArrangement values.
            defectControl.LaneArrangement = (LaneArrangement)cbxLaneArrangement.SelectedIndex;
        }

        private void cbxRollDirection_SelectionChanged(object sender, System.Windows.Controls.SelectionChangedEventArgs e)
        {
            // The same index-to-enum rule applies to RollDirection.
            defectControl.RollDirection = (RollDirection)cbxRollDirection.SelectedIndex;
        }

        private void defectControl_DefectFocused(int lane, double defectPosition)
        {
            // Lanes arrive zero-based and are shown one-based: lane 0 shows "L:1".
            lblDefect.Content = string.Format("Focus: L:{0}, D{1}", lane + 1, defectPosition);
        }

        private void defectControl_DefectClicked(SelectedDefectEntry selectedEntry)
        {
            // The lane is shown one-based, and the entry is then passed on unchanged to
            // DefectSelected.
            lblDefect.Content = string.Format("Click: L:{0}, D{1}", selectedEntry.Lane + 1, selectedEntry.DefectPosition);

            if (DefectSelected != null)
            {
                DefectSelected(selectedEntry);
            }
        }


        private void defectControl_ExtraTrackClicked(double errorPosition, int track, int eventStorageIndex, int lane, int defectStorageIndex)
        {
        }

        private void defectControl_ExtraTrackClicked(TubeSystem.Objects.SelectedDefectEntry selectedEntry)
        {
            // Extra-track clicks show the track, one-based, rather than the lane. They are
            // reported through the same DefectSelected event as lane defects.
            lblDefect.Content = string.Format("Click: T:{0}, D{1}", selectedEntry.Track + 1, selectedEntry.DefectPosition);

            if (DefectSelected != null)
            {
                DefectSelected(selectedEntry);
            }
        }

        private void defectControl_UserWasteZoneClicked(nqUserWasteZone selected, nqUserWasteZone unselected)
        {
            if(UserWasteZoneSelected != null)
            {
                // Both zone arguments are passed on as received.
                UserWasteZoneSelected(selected, unselected);
            }
        }

        private void defectControl_LaneClicked(int selected, int unselected)
        {
            if (LaneSelected != null)
            {
                LaneSelected(selected, unselected);
            }
        }

        private void Freeze_Click(object sender, RoutedEventArgs e)
        {
            // The state is read before toggling, so FreezeClicked receives the previous value:
            // true means the map was frozen and is now being unfrozen.
            bool isFrozen = defectControl.IsFrozen;

            defectControl.Freeze(!isFrozen, false);

            if (FreezeClicked != null)
            {
                FreezeClicked(isFrozen);
            }
        }

        #region IDefectBookmarksPresenter Members

        public void NotifyUpdate(bool aReverseDirection, IDefectBookmarksData aDefectBookmarksData)
        {
            // Returns without effect when defectControl is null.
            if (defectControl != null)
            {
                defectControl.NotifyUpdate(aReverseDirection, aDefectBookmarksData);
            }
        }

        #endregion
    }
}
