namespace TubeUpdate
{
    /// <summary>
    /// What CompatibilityUpdate.Check found the operator wants. The program start reads the
    /// values as NoUpdate, Update and Exit, the job window as Update and Cancel.
    /// </summary>
    public enum UpdateIntention
    {
        /// <summary>
        /// The settings are current (or too old to be checked): go on without updating.
        /// </summary>
        NotRequired,

        /// <summary>
        /// The operator confirmed the update: call CompatibilityUpdate.ApplyUpdates.
        /// </summary>
        Confirmed,

        /// <summary>
        /// The operator refused the update, or the settings version could not be read: the
        /// program ends at start, a job is not loaded.
        /// </summary>
        Rejected,

        NoUpdate = NotRequired,
        Update = Confirmed,
        Exit = Rejected,
        Cancel = Rejected
    }
}
