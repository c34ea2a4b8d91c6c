namespace TubeWpfControls
{
    /// <summary>
    /// Passed as argument to the NotifyUpdate method in nqIDefectsPresenter.
    /// </summary>
    public enum NotifyAction
    {
        /// <summary>
        /// Tells the host that the control's visible data changed.
        /// </summary>
        Invalidate,
        UpdateMaximum,
        StopBackgroundWorker,
        StartBackgroundWorker,
        PauseBackgroundWorker,
        ResumeBackgroundWorker,
        NavigateToCurrent,
        Update,
        Reset,
    }
}
