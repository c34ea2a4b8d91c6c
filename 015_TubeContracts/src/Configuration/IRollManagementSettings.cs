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
        /// The rolls are processed lane by lane (a slitter) instead of all lanes at once.
        /// </summary>
        bool SingleLaneProcessing { get; set; }
    }
}
