namespace TubeSystem.Workflow.NetCounters
{
    /// <summary>
    /// The counters of one roll of an order, as the order's roll list shows them.
    /// </summary>
    public class OrderRollCounter
    {
        public OrderRollCounter(string description)
        {
            Description = description ?? string.Empty;
        }

        /// <summary>
        /// The roll and its counts in one line of text.
        /// </summary>
        public string Description { get; }
    }
}
