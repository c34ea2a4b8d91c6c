using System.Windows.Controls;
using TubeContracts.MVVM;

namespace JalbeNix.QLink.UI.Settings.MVVM
{
    /// <summary>
    /// The view of ManualSyncPositionViewModel, shown by the MVVM service's window.
    /// </summary>
    public partial class ManualSyncPositionView : UserControl, IViewBase
    {
        public ManualSyncPositionView()
        {
            InitializeComponent();
        }

        public string Title => (DataContext as IViewModelBase)?.Title ?? string.Empty;
    }
}
