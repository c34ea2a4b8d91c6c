namespace JalbeNix.QLink.UI.Settings
{
    /// <summary>
    /// View to configure the roll ticket sources
    /// </summary>
    public partial class RollTicketSourcesView
    {
    }
}
