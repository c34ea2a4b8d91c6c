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
        /// The queue the defects are shown in.
        /// </summary>
        UsedDefectQueue UsedQueue { get; set; }

        /// <summary>
        /// A defect is shown when it reaches the target.
        /// </summary>
        bool ShowDefectOnTarget { get; set; }
    }

    /// <summary>
    /// The defect queue window's kind: the list, or the graphical (visual) queue.
    /// </summary>
    public enum UsedDefectQueue
    {
        Standard,
        Graphical,

        // Other names the callers use for the queues above.
        GraphicalQueue = Graphical,
        VisualQueue = Graphical
    }
}
