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
    }
}
