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

        /// <summary>
        /// True for the stand-in order that is current while no order is chosen.
        /// </summary>
        bool IsNoOrder { get; }

        List<OrderPosition> OrderPositions { get; }

        /// <summary>
        /// Net labels of all rolls of the order.
        /// </summary>
        long TotalNettoLabels { get; }

        /// <summary>
        /// Net repeats of all rolls of the order.
        /// </summary>
        int TotalNettoRepeats { get; }

        /// <summary>
        /// Takes the counts of the roll in production on the current position from the roll
        /// counter service.
        /// </summary>
        void UpdateRollCounters(int laneCount, bool countNotInspectedAsDefect);
    }
}
