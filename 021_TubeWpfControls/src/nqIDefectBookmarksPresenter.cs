namespace TubeWpfControls
{
    /// <summary>
    /// Used by nqLaneWasteBookmarksControl and nqDefectBookmarksControl to update their caller
    /// when the data displayed changes.
    /// </summary>
    public interface nqIDefectBookmarksPresenter
    {
        /// <summary>
        /// Notify the caller that caller's ItemsSource from add or remove occurred.
        /// </summary>
        void NotifyUpdate(bool aReverseDirection);
    }
}
