using System;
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
            m_CurrentPosition = Positions.Count > 0 ? Positions[0] : null;
        }

        public string OrderID { get; }
        public string OrderDescription { get; }
        public string Directory { get; }
        public List<OrderPosition> Positions { get; }

        /// <summary>
        /// Raised when the current position of any order changes to another one.
        /// </summary>
        public static event Action<IOrder> PositionChanged;

        private OrderPosition m_CurrentPosition;

        public OrderPosition CurrentPosition
        {
            get { return m_CurrentPosition; }
            set
            {
                if (m_CurrentPosition == value)
                    return;
                m_CurrentPosition = value;
                PositionChanged?.Invoke(this);
            }
        }

        public List<OrderRollCounter> RollCounters { get; } = new List<OrderRollCounter>();

        IEnumerable<OrderRollCounter> IOrder.RollCounters => RollCounters;
    }
}
