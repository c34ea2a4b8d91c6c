namespace JalbeNix.QLink.UI.Settings
{
    /// <summary>
    /// Interaction logic for QLinkRollMapConfigurationView.xaml
    /// </summary>
    public partial class QLinkRollMapConfigurationView
    {
    }
}
