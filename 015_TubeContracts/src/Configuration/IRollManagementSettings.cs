namespace TubeContracts.Configuration
{
    /// <summary>
    /// Grouping, filtering and sealing switches for roll management.
    /// </summary>
    public interface IRollManagementSettings
    {
        bool GroupingEnabled { get; set; }
        bool FilterEnabled { get; set; }
        bool CanSeal { get; set; }
    }
}
