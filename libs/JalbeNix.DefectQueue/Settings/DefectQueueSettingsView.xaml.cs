using System.Windows.Controls;
using TubeContracts.MVVM;

namespace JalbeNix.DefectQueue.Settings
{
    /// <summary>
    /// The settings of the graphical defect queue (DefectQueueSettingsViewModel as DataContext).
    /// </summary>
    public partial class DefectQueueSettingsView : UserControl, IViewBase
    {
        public DefectQueueSettingsView()
        {
            InitializeComponent();
        }

        public string Title => (DataContext as DefectQueueSettingsViewModel)?.Title ?? "Defect queue";
    }
}
