using System.Windows.Controls.Primitives;

namespace TubeWpfControls
{
    /// <summary>
    /// The toggle button of the program's windows; a plain WPF toggle button.
    /// </summary>
    public class CustomToggleButton : ToggleButton
    {
    }
}
