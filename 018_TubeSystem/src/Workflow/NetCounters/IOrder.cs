using System.Collections.Generic;

namespace TubeSystem.Workflow.NetCounters
{
    /// <summary>
    /// A production order: its folder and the position (article) being produced now.
    /// </summary>
    public interface IOrder
    {
        string OrderID { get; }
        string OrderDescription { get; }

        /// <summary>
        /// Folder of the order; the folders of its rolls stand beside it.
        /// </summary>
        string Directory { get; }

        OrderPosition CurrentPosition { get; }

        /// <summary>
        /// The counters of the rolls produced for the order, one entry per roll.
        /// </summary>
        IEnumerable<OrderRollCounter> RollCounters { get; }
    }
}
