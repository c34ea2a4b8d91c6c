/*
 * A topmost settings window bound to a SettingsWindowViewModel and placed at the top-left corner
 * of the given bounds. It hides instead of closing, so the same instance and its view model can be
 * shown again.
 */
using NLog;
using JalbeNix.ServiceRegistry;
using JalbeNix.ServiceRegistry.ServiceContracts;
using TubeWpfControls;
using static Brilato.Core.GD;
using TubeSystem;
using JalbeNix.ServiceRegistry.Services;
using System.Net.NetworkInformation;
using System.ComponentModel;
using System.Windows;
using TubeWpfControls.Commands;
using System.Windows.Controls;

namespace JalbeNix.QLink.UI.Settings
{
    /// <summary>
    /// Interaction logic for SettingsWindow.xaml
    /// </summary>
    public partial class SettingsWindow : CleanWindow
    {
        private SettingsWindowViewModel vm = new SettingsWindowViewModel();

        public SettingsWindow(Rect bounds)
        {
            this.DataContext = vm;
            InitializeComponent();

            // A rect with no positive size, such as Rect.Empty, keeps the default position. Only
            // the position is taken from bounds, not the size.
            if (bounds.Width > 0 && bounds.Height > 0)
            {
                Top = bounds.Top;
                Left = bounds.Left;
            }

            Topmost = true;
        }

        protected override void OnClosing(CancelEventArgs e)
        {
            this.Hide();
            // Cancelling keeps the window object alive after it is hidden.
            e.Cancel = true;
        }
    }
}
