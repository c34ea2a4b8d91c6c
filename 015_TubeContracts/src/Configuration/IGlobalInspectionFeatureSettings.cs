namespace TubeContracts.Configuration
{
    /// <summary>
    /// Inspection features that hold for every job.
    /// </summary>
    public interface IGlobalInspectionFeatureSettings
    {
        /// <summary>
        /// Whether the inspection results are written as CSV also while no job is loaded.
        /// </summary>
        bool StoreCsvResultsForDefaultJob { get; set; }
    }
}
