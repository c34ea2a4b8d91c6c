using System;
using System.Collections.Generic;
using System.Linq;
using TubeResources;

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

        /// <summary>
        /// The die cut PDF of the article, for the comparison of the reference with the PDF.
        /// </summary>
        public string DieCut { get; set; }

        /// <summary>
        /// The PDF files of the article.
        /// </summary>
        public string[] PdfReference { get; set; }

        /// <summary>
        /// The counters of the rolls made of the article, the roll in production last.
        /// </summary>
        public List<OrderRollCounter> RollCounters { get; } = new List<OrderRollCounter>();

        /// <summary>
        /// Counters of the roll in production; null before the first roll.
        /// </summary>
        public OrderRollCounter CurrentRollCounter
        {
            get { return RollCounters.LastOrDefault(); }
        }

        /// <summary>
        /// The roll starts on the article: it gets counters of its own and its number is the
        /// roll count.
        /// </summary>
        public void AddRoll(IRollTicket roll, bool countNotInspectedAsDefect)
        {
            RollCounters.Add(new OrderRollCounter(roll.RollNumber, roll.RollID, countNotInspectedAsDefect));
            CurrentRollCount = roll.RollNumber;
        }
    }

    /// <summary>
    /// A production order with its positions; the first position is current until another is
    /// chosen. An order without positions has a current position of no article (index 0).
    /// </summary>
    public class Order : IOrder
    {
        public Order(string orderID, string orderDescription, string directory, params OrderPosition[] positions)
        {
            OrderID = orderID;
            OrderDescription = orderDescription;
            Directory = directory;
            OrderPositions = new List<OrderPosition>(positions);
            m_CurrentPosition = OrderPositions.Count > 0 ? OrderPositions[0] : new OrderPosition(0, string.Empty, string.Empty);
        }

        public string OrderID { get; }
        public string OrderDescription { get; }
        public string Directory { get; }
        public List<OrderPosition> OrderPositions { get; }

        /// <summary>
        /// The order that is current while none is chosen: its ID is the text for no order.
        /// </summary>
        public static Order NoOrder { get; } = new Order(UserMessages.NO_ORDER, string.Empty, string.Empty);

        public bool IsNoOrder
        {
            get { return ReferenceEquals(this, NoOrder); }
        }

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

        public IEnumerable<OrderRollCounter> RollCounters
        {
            get { return OrderPositions.SelectMany(p => p.RollCounters); }
        }

        public long TotalNettoLabels
        {
            get { return RollCounters.Sum(r => r.NettoLabelCounter); }
        }

        public int TotalNettoRepeats
        {
            get { return (int)RollCounters.Sum(r => r.NettoRepeatCounter); }
        }

        /// <summary>
        /// Only the roll in production counts on; the counts of finished rolls stay.
        /// </summary>
        public void UpdateRollCounters(int laneCount, bool countNotInspectedAsDefect)
        {
            CurrentPosition?.CurrentRollCounter?.Update(laneCount, countNotInspectedAsDefect);
        }
    }
}
