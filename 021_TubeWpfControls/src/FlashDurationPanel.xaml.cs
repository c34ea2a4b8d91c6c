using System.Windows.Controls;

namespace TubeWpfControls
{
    /// <summary>
    /// The flash durations of the lights (the inspection settings window), bound to the window's
    /// flash duration view model set as DataContext: each choice is written into the illumination
    /// settings and sent to the camera by the view model.
    /// </summary>
    public partial class FlashDurationPanel : UserControl
    {
        public FlashDurationPanel()
        {
            InitializeComponent();
        }
    }
}
