/*
 * Builds a simulation control window in code. Its buttons raise events for the owner to act on,
 * and a half-second timer, running between Loaded and Closed, fills a status text from query
 * events. Every query is optional: a missing handler shows "-" for the camera state or 0 for a
 * number. The image button asks for the repeat that currently stands at the target.
 */
using System;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Media.Imaging;
using System.Windows.Threading;
using TubeHardware;

namespace TubeWpfControls.SimulationTools
{
    /// <summary>
    /// Returns three inspection figures at once through out parameters.
    /// </summary>
    public delegate void GetStatisticParamsEventHandler(out long lastInspectedLine, out long lastInspectedRepeat, out double repeatAverageHeight);

    /// <summary>
    /// The simulation tool of a simulated camera: steps the stripe camera, lets it run again,
    /// dumps the final stop queue and shows the counters of the inspection and the last image,
    /// refreshed every half second.
    /// </summary>
    public class nqSimulationToolWindow : Window
    {
        private readonly TextBlock m_State = new TextBlock { Margin = new Thickness(4) };
        private readonly TextBox m_Dump = new TextBox { IsReadOnly = true, Height = 80, VerticalScrollBarVisibility = ScrollBarVisibility.Auto };
        private readonly Image m_Image = new Image { Height = 200 };
        private readonly DispatcherTimer m_Timer = new DispatcherTimer { Interval = TimeSpan.FromMilliseconds(500) };

        public event Action EvtStripeForward;
        public event Action EvtPlayCamera;
        public event Func<string> EvtDumpFinalStop;
        public event Func<uEyeThreadState> EvtGetCameraState;
        public event Func<long> EvtGetAccumulatedCameraLine;
        public event GetStatisticParamsEventHandler EvtGetStatisticParams;
        public event Func<long> EvtGetCameraToTargetLines;
        public event Func<long> EvtGetCameraToWasteLines;
        /// <summary>
        /// One repeat of the simulation file from the given line on; a negative line counts from
        /// the file's end.
        /// </summary>
        public event Func<long, BitmapSource> EvtGetBitmap;

        public nqSimulationToolWindow()
        {
            Title = "Simulation";
            Width = 500;
            SizeToContent = SizeToContent.Height;
            var buttons = new StackPanel { Orientation = Orientation.Horizontal };
            buttons.Children.Add(MakeButton("Stripe forward", () => EvtStripeForward?.Invoke()));
            buttons.Children.Add(MakeButton("Play camera", () => EvtPlayCamera?.Invoke()));
            // A missing handler or a null result empties the dump box.
            buttons.Children.Add(MakeButton("Dump final stop", () => m_Dump.Text = EvtDumpFinalStop?.Invoke() ?? string.Empty));
            buttons.Children.Add(MakeButton("Image", ShowBitmap));
            var panel = new StackPanel();
            panel.Children.Add(buttons);
            panel.Children.Add(m_State);
            panel.Children.Add(m_Dump);
            panel.Children.Add(m_Image);
            Content = panel;

            m_Timer.Tick += (s, e) => RefreshState();
            // The timer runs only while the window is loaded, so no ticks arrive after Closed.
            Loaded += (s, e) => m_Timer.Start();
            Closed += (s, e) => m_Timer.Stop();
        }

        private static Button MakeButton(string text, Action click)
        {
            var button = new Button { Content = text, Margin = new Thickness(2) };
            // Each button runs its action directly in the click handler, on the UI thread.
            button.Click += (s, e) => click();
            return button;
        }

        private void RefreshState()
        {
            // The locals start at 0 because the call is skipped when no handler is attached, which
            // leaves them unchanged.
            long line = 0, repeat = 0;
            double repeatHeight = 0;
            EvtGetStatisticParams?.Invoke(out line, out repeat, out repeatHeight);
            m_State.Text = string.Format(
                "Camera: {0}\nAccumulated line: {1}\nLast inspected line: {2}, repeat: {3}, average repeat height: {4:0.0}\nCamera to target: {5} lines, to waste: {6} lines",
                EvtGetCameraState != null ? EvtGetCameraState().ToString() : "-",
                EvtGetAccumulatedCameraLine != null ? EvtGetAccumulatedCameraLine() : 0,
                line, repeat, repeatHeight,
                EvtGetCameraToTargetLines != null ? EvtGetCameraToTargetLines() : 0,
                EvtGetCameraToWasteLines != null ? EvtGetCameraToWasteLines() : 0);
        }

        /// <summary>
        /// Shows the repeat at the target: the camera's accumulated line less the camera to target
        /// distance.
        /// </summary>
        private void ShowBitmap()
        {
            long line = (EvtGetAccumulatedCameraLine != null ? EvtGetAccumulatedCameraLine() : 0) - (EvtGetCameraToTargetLines != null ? EvtGetCameraToTargetLines() : 0);
            BitmapSource bitmap = EvtGetBitmap?.Invoke(line);
            // A null bitmap leaves the previous image on screen.
            if (bitmap != null)
            {
                m_Image.Source = bitmap;
            }
        }
    }
}
