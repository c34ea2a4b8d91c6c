namespace TubeContracts.Configuration
{
    /// <summary>
    /// Grouping, filtering, sealing and single lane switches for roll management.
    /// </summary>
    public interface IRollManagementSettings
    {
        bool GroupingEnabled { get; set; }
        bool FilterEnabled { get; set; }
        bool CanSeal { get; set; }

        /// <summary>
        /// The roll number is shown with the roll; each lane is a roll of its own.
        /// </summary>
        bool ShowRollNumber { get; set; }
        bool SingleLaneProcessing { get; set; }
    }
}
