/*
 * Binds the window to a PerformanceMonitoringViewModel and refreshes it once at construction, then
 * every second from a DispatcherTimer until the window closes.
 */
using System;
using System.Windows;
using System.Windows.Threading;

namespace TubeWpfControls
{
    /// <summary>
    /// Shows the program's performance figures (PerformanceMonitoringViewModel), read anew every
    /// second while the window is open.
    /// </summary>
    public partial class PerformanceMonitoringWindow : Window
    {
        private readonly PerformanceMonitoringViewModel m_ViewModel = new PerformanceMonitoringViewModel();
        private readonly DispatcherTimer m_Timer = new DispatcherTimer { Interval = TimeSpan.FromSeconds(1) };

        public PerformanceMonitoringWindow()
        {
            InitializeComponent();
            DataContext = m_ViewModel;
            // The first refresh happens here so the window does not show empty figures for its
            // first second.
            m_ViewModel.Refresh();
            m_Timer.Tick += (s, e) => m_ViewModel.Refresh();
            m_Timer.Start();
        }

        protected override void OnClosed(EventArgs e)
        {
            // A running DispatcherTimer keeps ticking after Close, so stopping it here ends the
            // refreshes.
            m_Timer.Stop();
            base.OnClosed(e);
        }

        private void ButtonClose_Click(object sender, RoutedEventArgs e)
        {
            Close();
        }
    }
}
