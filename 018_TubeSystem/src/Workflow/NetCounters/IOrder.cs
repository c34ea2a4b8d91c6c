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
    }
}
