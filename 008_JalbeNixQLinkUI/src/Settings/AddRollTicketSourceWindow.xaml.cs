using System.ComponentModel;
using TubeWpfControls;

namespace JalbeNix.QLink.UI.Settings
{
    /// <summary>
    /// The input of a roll ticket source: shown while the view model takes input
    /// (InputEnabled), hidden when it is confirmed or cancelled. Closing it while it takes input
    /// cancels the input and keeps the window for the next one.
    /// </summary>
    public partial class AddRollTicketSourceWindow : CleanWindow
    {
        private readonly AddRollTicketSourceViewModel m_ViewModel;

        public AddRollTicketSourceWindow(AddRollTicketSourceViewModel viewModel)
        {
            m_ViewModel = viewModel;
            DataContext = viewModel;
            InitializeComponent();
            viewModel.PropertyChanged += ViewModel_PropertyChanged;
        }

        private void ViewModel_PropertyChanged(object sender, PropertyChangedEventArgs e)
        {
            if (e.PropertyName != nameof(AddRollTicketSourceViewModel.InputEnabled))
                return;

            if (m_ViewModel.InputEnabled)
            {
                Show();
                Activate();
            }
            else
            {
                Hide();
            }
        }

        protected override void OnClosing(CancelEventArgs e)
        {
            if (m_ViewModel.InputEnabled)
            {
                e.Cancel = true;
                m_ViewModel.DisableInputCommand.Execute(null);
            }
            base.OnClosing(e);
        }

        protected override void OnClosed(System.EventArgs e)
        {
            m_ViewModel.PropertyChanged -= ViewModel_PropertyChanged;
            base.OnClosed(e);
        }
    }
}
