/*
 * Small window docked at the bottom-right of the work area that stands in for the hidden main
 * window. Clicking it collapses the tab and calls ActivateMainWindow. The main window's hide and
 * reactivate events show and hide the tab.
 */
using System;
using System.Windows;
using System.Windows.Input;

namespace TubeWorkflowEditor
{
    public partial class nqWpfWorkflowSceneTab : Window
    {
        protected internal Action ActivateMainWindow;

        public nqWpfWorkflowSceneTab()
        {
            InitializeComponent();
            Loaded += NqWpfWorkflowSceneTab_Loaded;
            MouseDown += NqWpfWorkflowSceneTab_MouseDown;
        }

        private void NqWpfWorkflowSceneTab_MouseDown(object sender, MouseButtonEventArgs e)
        {
            Visibility = Visibility.Collapsed;
            ActivateMainWindow?.Invoke();
        }

        private void NqWpfWorkflowSceneTab_Loaded(object sender, RoutedEventArgs e)
        {
            var workingScreen = SystemParameters.WorkArea;
            // Runs on Loaded, so Width and Height already hold the window's size when the position
            // is computed.
            Left = workingScreen.Right - Width;
            Top = workingScreen.Bottom - Height;
        }

        protected internal void ReactiveMainWindow()
        {
            Hide();
        }

        /// <summary>
        /// Called when the main window hides, so the tab becomes visible in its place.
        /// </summary>
        protected internal void HideMainWindow()
        {
            Visibility = Visibility.Visible;
        }
    }
}
