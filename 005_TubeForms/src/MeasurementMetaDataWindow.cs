using System.ComponentModel;
using System.Linq;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Media;
using Brilato.Core.DistanceMonitoring;
using NLog;

namespace TubeWpfControls
{
    /// <summary>
    /// Shows the icon registration details of the measurement defects in the history of the
    /// measurement results window: per defect the repeat, the zone, the registration quality and
    /// offsets of its reticle and of its partner's. The window is made once and shown again on
    /// each request; closing only hides it.
    /// </summary>
    public class MeasurementMetaDataWindow : Window
    {
        private static readonly Logger log = LogManager.GetCurrentClassLogger();

        private readonly ItemsControl m_Entries;

        public MeasurementMetaDataWindow()
        {
            Title = "Measurement details";
            Width = 640;
            SizeToContent = SizeToContent.Height;
            Topmost = true;
            WindowStartupLocation = WindowStartupLocation.CenterScreen;
            ResizeMode = ResizeMode.NoResize;
            Background = Brushes.White;

            m_Entries = new ItemsControl { Margin = new Thickness(8) };
            var close = new Button
            {
                Content = "Close",
                Width = 96,
                Height = 32,
                Margin = new Thickness(8),
                HorizontalAlignment = HorizontalAlignment.Right,
                IsCancel = true
            };
            close.Click += (s, e) => Hide();

            var panel = new StackPanel();
            panel.Children.Add(m_Entries);
            panel.Children.Add(close);
            Content = panel;
        }

        /// <summary>
        /// The texts shown, one per defect that holds data, in the given order.
        /// </summary>
        public string[] Lines { get; private set; } = new string[0];

        /// <summary>
        /// Shows the entries of <paramref name="metaData"/> that hold a defect; empty entries are
        /// left out, and without any a line says so.
        /// </summary>
        public void ShowResults(DistanceMonitoringMetaData[] metaData)
        {
            Lines = (metaData ?? new DistanceMonitoringMetaData[0])
                .Where(m => m != null && !m.IsEmpty)
                .Select(m => m.ToString())
                .ToArray();
            m_Entries.Items.Clear();
            foreach (string line in Lines.DefaultIfEmpty("No measurement defects."))
            {
                m_Entries.Items.Add(new TextBlock
                {
                    Text = line,
                    TextWrapping = TextWrapping.Wrap,
                    Margin = new Thickness(0, 2, 0, 2),
                    Foreground = new SolidColorBrush(Color.FromRgb(36, 109, 183))
                });
            }
            log.Debug("Measurement details shown for {0} defects", Lines.Length);
            Show();
            Activate();
        }

        /// <summary>
        /// Closing hides the window, so it can be shown again.
        /// </summary>
        protected override void OnClosing(CancelEventArgs e)
        {
            e.Cancel = true;
            Hide();
        }
    }
}
