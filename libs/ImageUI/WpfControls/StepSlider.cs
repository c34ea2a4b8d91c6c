/*
 * Draws everything itself in OnRender from the current size: five step circles spaced evenly along
 * a wedge, with the selected step marked by a larger circle on top. Mouse presses, drags and the
 * arrow keys all go through Choose, the only place StepSelected is raised. Mouse capture keeps a
 * drag going outside the control until the button is released. The positions are recomputed from
 * ActualWidth and ActualHeight, so drawing and hit testing always agree.
 */
using System;
using System.Windows;
using System.Windows.Input;
using System.Windows.Media;

namespace ImageUI.WpfControls
{
    using DrawingContext = System.Windows.Media.DrawingContext;

    /// <summary>
    /// A slider of five steps on a wedge that widens from the first step to the last (the
    /// inspection sensitivity). The selected step is marked in MarkerColor; SelectedIndex -1 marks
    /// none. A press or drag on the slider, or the left and right keys, select a step and raise
    /// StepSelected; setting SelectedIndex does not.
    /// </summary>
    public class StepSlider : FrameworkElement
    {
        private const int StepCount = 5;

        private Color markerColor = Colors.OrangeRed;
        /// <summary>
        /// -1 means no step is selected; the SelectedIndex setter maps any out-of-range value to
        /// -1.
        /// </summary>
        private int selectedIndex = -1;
        private bool dragging;

        public StepSlider()
        {
            // The control is made focusable so the arrow keys reach OnKeyDown; the null
            // FocusVisualStyle hides the default focus rectangle.
            Focusable = true;
            FocusVisualStyle = null;
            // Redraws when IsEnabled changes, because the track and marker colours depend on it.
            IsEnabledChanged += (sender, e) => InvalidateVisual();
        }

        /// <summary>
        /// The step the operator chose.
        /// </summary>
        public class StepSelectedEventArgs : EventArgs
        {
            public StepSelectedEventArgs(int selectedIndex)
            {
                SelectedIndex = selectedIndex;
            }

            public int SelectedIndex { get; }
        }

        public event EventHandler<StepSelectedEventArgs> StepSelected;

        public Color MarkerColor
        {
            get { return markerColor; }
            set
            {
                markerColor = value;
                InvalidateVisual();
            }
        }

        /// <summary>
        /// The marked step, 0 to 4; -1 for none.
        /// </summary>
        public int SelectedIndex
        {
            get { return selectedIndex; }
            set
            {
                // Example: 7 and -3 both become -1, which removes the marker.
                selectedIndex = value >= 0 && value < StepCount ? value : -1;
                InvalidateVisual();
            }
        }

        protected override void OnRender(DrawingContext drawingContext)
        {
            // A transparent fill over the whole area makes the gaps between steps hit-testable, so
            // a press anywhere on the control reaches the mouse handlers.
            drawingContext.DrawRectangle(Brushes.Transparent, null, new Rect(RenderSize));
            double radius = StepRadius;
            double centerY = ActualHeight / 2;
            Brush track = IsEnabled ? Brushes.DimGray : Brushes.LightGray;
            var wedge = new StreamGeometry();
            using (StreamGeometryContext context = wedge.Open())
            {
                // The wedge is 2 pixels tall at the first step and 1.2 times the step radius tall
                // at the last step.
                context.BeginFigure(new Point(StepX(0), centerY - 1), true, true);
                context.LineTo(new Point(StepX(StepCount - 1), centerY - radius * 0.6), true, false);
                context.LineTo(new Point(StepX(StepCount - 1), centerY + radius * 0.6), true, false);
                context.LineTo(new Point(StepX(0), centerY + 1), true, false);
            }
            wedge.Freeze();
            drawingContext.DrawGeometry(track, null, wedge);
            var stepPen = new Pen(track, 2);
            for (int i = 0; i < StepCount; i++)
            {
                // Unselected steps are drawn at 0.45 of the radius. The marker below uses the full
                // radius and is drawn afterwards, so it covers its step.
                drawingContext.DrawEllipse(Brushes.White, stepPen, new Point(StepX(i), centerY), radius * 0.45, radius * 0.45);
            }
            if (selectedIndex >= 0)
            {
                Color color = IsEnabled ? markerColor : Colors.DarkGray;
                drawingContext.DrawEllipse(new SolidColorBrush(color), new Pen(Brushes.White, 2), new Point(StepX(selectedIndex), centerY), radius, radius);
            }
        }

        protected override void OnMouseLeftButtonDown(MouseButtonEventArgs e)
        {
            base.OnMouseLeftButtonDown(e);
            Focus();
            dragging = true;
            // While the mouse is captured, move and button-up events still arrive after the
            // pointer leaves the control, so a drag keeps working until the button is released.
            CaptureMouse();
            Choose(StepAt(e.GetPosition(this).X));
        }

        protected override void OnMouseMove(MouseEventArgs e)
        {
            base.OnMouseMove(e);
            if (dragging)
            {
                Choose(StepAt(e.GetPosition(this).X));
            }
        }

        protected override void OnMouseLeftButtonUp(MouseButtonEventArgs e)
        {
            base.OnMouseLeftButtonUp(e);
            dragging = false;
            ReleaseMouseCapture();
        }

        protected override void OnKeyDown(KeyEventArgs e)
        {
            base.OnKeyDown(e);
            if (e.Key == Key.Left || e.Key == Key.Right)
            {
                // With nothing selected, either key picks the first step; otherwise the selection
                // moves one step left or right. The result is clamped to 0..4, so at either end
                // Choose sees no change and raises nothing.
                int step = selectedIndex < 0 ? 0 : selectedIndex + (e.Key == Key.Right ? 1 : -1);
                Choose(Math.Max(0, Math.Min(StepCount - 1, step)));
                e.Handled = true;
            }
        }

        /// <summary>
        /// The radius is a third of a step's share of the width, at most half the height minus 2
        /// and at least 4. Example: a 150×30 control gives min(14, 13) = 13, rounded down to 10 by
        /// the height limit? No: min(30/2 − 2, 150/15) = min(13, 10) = 10.
        /// </summary>
        private double StepRadius => Math.Max(4, Math.Min(ActualHeight / 2 - 2, ActualWidth / (StepCount * 3)));

        private double StepX(int index)
        {
            double margin = StepRadius + 2;
            // The margin keeps the end circles inside the control, and the steps share the rest
            // evenly. With width 150 and radius 10, the margin is 12 and the spacing 31.5, so the
            // steps sit at 12, 43.5, 75, 106.5 and 138.
            return margin + index * (ActualWidth - 2 * margin) / (StepCount - 1);
        }

        private int StepAt(double x)
        {
            double margin = StepRadius + 2;
            double spacing = (ActualWidth - 2 * margin) / (StepCount - 1);
            // Picks the nearest step by rounding, and the first step when the spacing is zero or
            // negative because the control is too small. Example: x = 60 with margin 12 and
            // spacing 31.5 gives 1.52, which rounds to step 2.
            int index = spacing > 0 ? (int)Math.Round((x - margin) / spacing) : 0;
            return Math.Max(0, Math.Min(StepCount - 1, index));
        }

        /// <summary>
        /// Marks the step and, when it is another than before, raises StepSelected.
        /// </summary>
        private void Choose(int index)
        {
            // Returning when nothing changed keeps repeated drag moves over the same step from
            // raising the event again.
            if (index == selectedIndex)
            {
                return;
            }
            SelectedIndex = index;
            // The index is stored before the event is raised, so handlers already see the new
            // SelectedIndex.
            StepSelected?.Invoke(this, new StepSelectedEventArgs(index));
        }
    }
}
