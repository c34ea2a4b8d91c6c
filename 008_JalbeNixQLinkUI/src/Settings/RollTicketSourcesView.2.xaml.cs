namespace JalbeNix.QLink.UI.Settings
{
    /// <summary>
    /// View to configure the roll ticket sources
    /// </summary>
    public partial class RollTicketSourcesView
    {
        /// <summary>
        /// Hides the windows the view opened (the input of a source), e.g. when its host closes.
        /// </summary>
        public void HideChildWindows()
        {
            m_viewModel?.HideChildWindows();
        }
    }
}
