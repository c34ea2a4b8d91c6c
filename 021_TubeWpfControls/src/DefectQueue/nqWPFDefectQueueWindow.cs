/*
 * Draws the defect queue as a strip with the camera at the right edge. The canvas spans
 * VisibleWebRange millimetres of web converted to camera lines, and each queued defect is a mark
 * moved left by the lines it has travelled since detection. A DispatcherTimer calls Redraw, which
 * fetches the accumulated line count on every tick. The repeat length and target distance are
 * fetched only when StartUpdateTimer or the SetNew methods run. VisualMinimize and VisualRestore
 * swap the window bounds with the icon rectangle.
 */
using System;
using System.Linq;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Input;
using System.Windows.Media;
using System.Windows.Shapes;
using System.Windows.Threading;
using Brilato.Core.SystemQueues;
using TubeContracts.Configuration;

namespace TubeWpfControls.DefectQueue
{
    /// <summary>
    /// The graphical defect queue: the web from the camera (right) to the target position (left)
    /// with the queued defects on it, redrawn by a timer while the window is shown. A click on a
    /// defect selects it; the button clears the queues. Minimized, the window shrinks into its
    /// icon rectangle.
    /// </summary>
    public class nqWPFDefectQueueWindow : Window
    {
        private readonly IDefectQueueSystemSettings m_Settings;
        private readonly nqErrorQueue m_ErrorQueue;
        /// <summary>
        /// Millimetres of web per camera line; Redraw divides by it to turn the visible range into
        /// lines.
        /// </summary>
        private readonly double m_CameraResolution_mm;
        private readonly Rect m_IconRect;
        private readonly Canvas m_Canvas = new Canvas { ClipToBounds = true };
        private readonly TextBlock m_Count = new TextBlock { Margin = new Thickness(4), VerticalAlignment = VerticalAlignment.Center };
        private readonly DispatcherTimer m_Timer = new DispatcherTimer { Interval = TimeSpan.FromMilliseconds(200) };
        /// <summary>
        /// Window bounds saved by VisualMinimize so that VisualRestore can put them back; they only
        /// matter while m_Minimized is true.
        /// </summary>
        private Rect m_RestoreRect;
        private bool m_Minimized;
        /// <summary>
        /// Cached from GetAvgRepeatLengthEvent. Zero, which is also the value when no handler is
        /// attached, means no repeat lines are drawn.
        /// </summary>
        private double m_RepeatLength_lines;
        private long m_CameraToTarget_lines;

        public event Action<nqErrorEntry, bool, bool> DefectSelected;
        public event EventHandler ClearDefectAndRewinderControlQueuesEvent;
        /// <summary>
        /// These query events are optional; when one has no handler, the window uses 0 for its
        /// value.
        /// </summary>
        public event Func<long> GetAccumulatedLinesEvent;
        public event Func<long> GetProcessedLinesEvent;
        public event Func<double> GetAvgRepeatLengthEvent;
        public event Func<long> GetCurrentTargetDistanceLinesEvent;

        public nqWPFDefectQueueWindow(int iconLeft, int iconTop, int iconWidth, int iconHeight,
            IDefectQueueSystemSettings settings, nqErrorQueue errorQueue, double cameraResolution_mm)
        {
            m_IconRect = new Rect(iconLeft, iconTop, iconWidth, iconHeight);
            m_Settings = settings;
            m_ErrorQueue = errorQueue;
            m_CameraResolution_mm = cameraResolution_mm;
            Width = 800;
            Height = 200;

            var clear = new Button { Content = "Clear", Margin = new Thickness(2) };
            clear.Click += (s, e) => { m_ErrorQueue.Clear(); ClearDefectAndRewinderControlQueuesEvent?.Invoke(this, EventArgs.Empty); };
            var bar = new StackPanel { Orientation = Orientation.Horizontal };
            bar.Children.Add(clear);
            bar.Children.Add(m_Count);
            var panel = new DockPanel();
            DockPanel.SetDock(bar, Dock.Bottom);
            panel.Children.Add(bar);
            panel.Children.Add(m_Canvas);
            Content = panel;

            m_Canvas.Background = ToBrush(settings.BackgroundColor, Brushes.White);
            // While minimized, any click on the canvas restores the window, and the click still
            // reaches the defect marks.
            m_Canvas.PreviewMouseDown += (s, e) => { if (m_Minimized) VisualRestore(); };
            if (settings.IntervalInMs > 0)
            {
                m_Timer.Interval = TimeSpan.FromMilliseconds(settings.IntervalInMs);
            }
            m_Timer.Tick += (s, e) => Redraw();
        }

        public void StartUpdateTimer()
        {
            // Both values are read only here and in their own setters, never on a tick, so the
            // owner must call SetNewRepeatLength or SetNewTargetPosition whenever they change.
            SetNewRepeatLength();
            SetNewTargetPosition();
            m_Timer.Start();
        }

        public void StopUpdateTimer()
        {
            m_Timer.Stop();
        }

        /// <summary>
        /// Clears the drawing; the next tick draws the queue as it then is.
        /// </summary>
        public void ResetQueue()
        {
            m_Canvas.Children.Clear();
        }

        public void SetNewRepeatLength()
        {
            m_RepeatLength_lines = GetAvgRepeatLengthEvent != null ? GetAvgRepeatLengthEvent() : 0;
        }

        public void SetNewTargetPosition()
        {
            m_CameraToTarget_lines = GetCurrentTargetDistanceLinesEvent != null ? GetCurrentTargetDistanceLinesEvent() : 0;
        }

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

        public void VisualRestore(bool activate = false)
        {
            if (m_Minimized)
            {
                m_Minimized = false;
                Left = m_RestoreRect.Left;
                Top = m_RestoreRect.Top;
                Width = m_RestoreRect.Width;
                Height = m_RestoreRect.Height;
            }
            if (activate)
            {
                Activate();
            }
        }

        /// <summary>
        /// The canvas spans VisibleWebRange (mm) of web ending at the camera; a defect stands at the
        /// lines it still has to travel to the target.
        /// </summary>
        private void Redraw()
        {
            m_Canvas.Children.Clear();
            double width = m_Canvas.ActualWidth, height = m_Canvas.ActualHeight;
            // For example, a VisibleWebRange of 2000 mm at 0.1 mm per line gives 20000 lines
            // across the canvas.
            double queue_lines = m_Settings.VisibleWebRange / m_CameraResolution_mm;
            // Before layout ActualWidth is 0, and a non-positive range gives no usable scale, so
            // nothing is drawn and the count text keeps its old value.
            if (width <= 0 || queue_lines <= 0)
            {
                return;
            }
            long accumulated = GetAccumulatedLinesEvent != null ? GetAccumulatedLinesEvent() : 0;
            // Pixels per line: an 800 px canvas over 20000 lines gives 0.04.
            double scale = width / queue_lines;

            if (m_RepeatLength_lines > 0)
            {
                // Repeat boundaries start at the left edge and step by the repeat length in
                // pixels; 5000 lines at 0.04 gives lines at 0, 200, 400 and 600.
                for (double x = 0; x < width; x += m_RepeatLength_lines * scale)
                {
                    AddLine(x, ToBrush(m_Settings.RepeatColor, Brushes.Gray), height);
                }
            }
            // The target sits its distance left of the camera: 8000 lines at 0.04 puts it at 800 -
            // 320 = 480.
            AddLine(width - m_CameraToTarget_lines * scale, ToBrush(m_Settings.TargetPositionColor, Brushes.Blue), height);

            var entries = m_ErrorQueue.ToArray();
            Brush withinBrush = ToBrush(m_Settings.DefectColorWithinTargetDistance, Brushes.Red);
            Brush outsideBrush = ToBrush(m_Settings.DefectColorOutsideTargetDistance, Brushes.Orange);
            foreach (nqErrorEntry entry in entries)
            {
                // Lines the defect has travelled since the camera saw it.
                double travelled = accumulated - entry.value;
                // A defect that has not yet travelled further than the target distance uses the
                // within color; once travelled exceeds it, the mark takes the outside color.
                var mark = new Rectangle { Width = 6, Height = height, Fill = travelled <= m_CameraToTarget_lines ? withinBrush : outsideBrush, Cursor = Cursors.Hand };
                // The 3 px offset centres the 6 px mark on its position; travelled 2000 lines
                // gives 800 - 80 - 3 = 717.
                Canvas.SetLeft(mark, width - travelled * scale - 3);
                nqErrorEntry selected = entry;
                mark.MouseLeftButtonDown += (s, e) => DefectSelected?.Invoke(selected, false, false);
                m_Canvas.Children.Add(mark);
            }
            m_Count.Text = entries.Length.ToString();
        }

        private void AddLine(double x, Brush brush, double height)
        {
            var line = new Line { X1 = x, X2 = x, Y1 = 0, Y2 = height, Stroke = brush, StrokeThickness = 1 };
            m_Canvas.Children.Add(line);
        }

        private static Brush ToBrush(string color, Brush fallback)
        {
            try
            {
                // Any conversion failure, such as an unrecognised or missing color string, yields
                // the fallback brush.
                return (Brush)new BrushConverter().ConvertFromString(color);
            }
            catch (Exception)
            {
                return fallback;
            }
        }
    }
}
