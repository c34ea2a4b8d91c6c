using System.ComponentModel;
using System.Windows;

namespace TubeWpfControls.Extensions
{
    /// <summary>
    /// Keeps the place of windows in the settings, and tells the designer from a running program.
    /// </summary>
    public static class WindowExtensions
    {
        /// <summary>
        /// Position and size of the window in its normal state.
        /// </summary>
        public static Rect GetBounds(this Window window)
        {
            return window.WindowState == WindowState.Normal
                ? new Rect(window.Left, window.Top, window.Width, window.Height)
                : window.RestoreBounds;
        }

        /// <summary>
        /// Puts the window at bounds; an empty rectangle leaves it where it is.
        /// </summary>
        public static void SetWindowLocation(this Window window, Rect bounds)
        {
            if (bounds.IsEmpty || bounds.Width <= 0 || bounds.Height <= 0)
                return;
            window.WindowStartupLocation = WindowStartupLocation.Manual;
            window.Left = bounds.Left;
            window.Top = bounds.Top;
            window.Width = bounds.Width;
            window.Height = bounds.Height;
        }

        /// <summary>
        /// True while the element is shown by a XAML designer.
        /// </summary>
        public static bool InVisualStudio(this DependencyObject element)
        {
            return DesignerProperties.GetIsInDesignMode(element);
        }
    }
}
