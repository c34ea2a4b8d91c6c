using System.Windows;
using System.Windows.Controls;
using JalbeNix.DigitalIO.UI.ViewModels;
using TubeContracts.MVVM;

namespace JalbeNix.DigitalIO.UI.Views
{
    /// <summary>
    /// The pins of the IO controller with a switch each (DigitalIOViewModel as DataContext).
    /// </summary>
    public partial class DigitalIOSettingsView : UserControl, IViewBase
    {
        public DigitalIOSettingsView()
        {
            InitializeComponent();
        }

        public string Title => (DataContext as DigitalIOViewModel)?.Title ?? "Digital IO";

        private void ButtonAllOff_Click(object sender, RoutedEventArgs e)
        {
            (DataContext as DigitalIOViewModel)?.AllOff();
        }
    }
}
