namespace TubeSystem.Objects
{
    /// <summary>
    /// Holds the presenter that shows the bookmarks and tells it about changes.
    /// </summary>
    public class nqBookmarksPresentersRegistrar
    {
        /// <summary>
        /// The one presenter told about changes; setting another replaces it.
        /// </summary>
        public nqIDefectBookmarksPresenter Presenter { get; set; }

        public void NotifyUpdate(bool aReverseDirection, nqDefectBookmarksData aBookmarksData)
        {
            Presenter?.NotifyUpdate(aReverseDirection, aBookmarksData);
        }
    }
}
