namespace TubeContracts.Configuration
{
    /// <summary>
    /// Settings of the defect queue window.
    /// </summary>
    public interface IDefectQueueSettings
    {
        /// <summary>
        /// Show the defect queue window beside the live view.
        /// </summary>
        bool Show { get; set; }

        /// <summary>
        /// The standard or the graphical defect queue.
        /// </summary>
        TubeContracts.Enums.UsedDefectQueue UsedQueue { get; set; }

        /// <summary>
        /// A defect that reached the target stays shown until the next one is chosen.
        /// </summary>
        bool ShowDefectOnTarget { get; set; }
    }
}
