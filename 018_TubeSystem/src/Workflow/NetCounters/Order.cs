using System.Collections.Generic;

namespace TubeSystem.Workflow.NetCounters
{
    /// <summary>
    /// One article of an order with the number of rolls made of it so far.
    /// </summary>
    public class OrderPosition
    {
        public OrderPosition(int index, string articleID, string articleDescription)
        {
            Index = index;
            ArticleID = articleID;
            ArticleDescription = articleDescription;
        }

        public int Index { get; }
        public string ArticleID { get; }
        public string ArticleDescription { get; }
        public int CurrentRollCount { get; set; }
    }

    /// <summary>
    /// A production order with its positions; the first position is current until another is
    /// chosen.
    /// </summary>
    public class Order : IOrder
    {
        public Order(string orderID, string orderDescription, string directory, params OrderPosition[] positions)
        {
            OrderID = orderID;
            OrderDescription = orderDescription;
            Directory = directory;
            Positions = new List<OrderPosition>(positions);
            CurrentPosition = Positions.Count > 0 ? Positions[0] : null;
        }

        public string OrderID { get; }
        public string OrderDescription { get; }
        public string Directory { get; }
        public List<OrderPosition> Positions { get; }
        public OrderPosition CurrentPosition { get; set; }
    }
}
