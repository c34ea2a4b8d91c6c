using System;
using System.Windows;
using System.Windows.Controls;
using TubeSystem.Workflow;
using TubeWpfControls.Extensions;

namespace JalbeNix.QLink.UI.Settings
{
    /// <summary>
    /// View to configure the roll ticket sources
    /// </summary>
    public partial class RollTicketSourcesView : UserControl, IDisposable
    {
        #region Private fields

        private RollTicketSourcesViewModel m_viewModel;

        #endregion

        /// <summary>
        /// CTOR. Initializes the view
        /// </summary>
        public RollTicketSourcesView()
        {
            // At design time no view model is created, so DataContext stays unset and the designer
            // does not build the real sources list.
            if (!this.InVisualStudio())
            {
                m_viewModel = new RollTicketSourcesViewModel();
                this.DataContext = m_viewModel;
            }
            InitializeComponent();
        }

        /// <summary>
        /// Clean and release resources
        /// </summary>
        public void Dispose()
        {
            // The view model exists only outside the designer, hence the null check.
            m_viewModel?.Dispose();
        }

        /// <summary>
        /// Shared by the add, edit and remove buttons; it moves focus back to the sources grid.
        /// </summary>
        private void Button_Click(object sender, RoutedEventArgs e)
        {
            DataGridSources.Focus();
        }
    }
}
