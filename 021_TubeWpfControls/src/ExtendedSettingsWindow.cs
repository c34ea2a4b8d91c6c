using System.Linq;
using System.Reflection;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Forms.Integration;
using JalbeNix.ServiceRegistry;
using JalbeNix.ServiceRegistry.ServiceContracts;

namespace TubeWpfControls
{
    /// <summary>
    /// The engineer's view of the settings kept with the system (the registered settings marked
    /// [StoreIn(StoreIn.System)]), one at a time in a property grid; an edit goes straight into
    /// the settings object.
    /// </summary>
    public class ExtendedSettingsWindow : Window
    {
        private ExtendedSettingsWindow()
        {
            Title = "Extended settings";
            Width = 900;
            Height = 650;
            WindowStartupLocation = WindowStartupLocation.CenterScreen;

            var grid = new System.Windows.Forms.PropertyGrid();
            var list = new ListBox
            {
                DisplayMemberPath = nameof(ISettings.Name),
                ItemsSource = ServiceExtensions.Settings.RegisteredSettings
                    .Where(s => s.GetType().GetCustomAttribute<StoreInAttribute>(true)?.StoreIn == StoreIn.System)
                    .OrderBy(s => s.Name)
                    .ToList()
            };
            list.SelectionChanged += (sender, e) => grid.SelectedObject = list.SelectedItem;

            var layout = new DockPanel();
            DockPanel.SetDock(list, Dock.Left);
            layout.Children.Add(list);
            layout.Children.Add(new WindowsFormsHost { Child = grid });
            Content = layout;
        }

        /// <summary>
        /// Shows the window and returns when it is closed.
        /// </summary>
        public static void ShowWindow()
        {
            new ExtendedSettingsWindow().ShowDialog();
        }
    }
}
