using System;
using System.IO;
using System.Linq;

using NLog;

namespace TubeSystem.Workflow.NetCounters
{
    /// <summary>
    /// The production order the machine works on now, and the roll ID the next roll is to get.
    /// </summary>
    public class OrderManagement
    {
        private static readonly Logger log = LogManager.GetCurrentClassLogger();

        /// <summary>
        /// Raised when another order becomes the current one (also the no order).
        /// </summary>
        public static event Action<IOrder> OrderChanged;

        /// <summary>
        /// The order in production; <see cref="Order.NoOrder"/> until an order is chosen.
        /// </summary>
        public IOrder Current { get; private set; } = Order.NoOrder;

        /// <summary>
        /// Roll ID for the next roll that is started; null or empty lets the roll ticket make its
        /// own from order, article and roll number.
        /// </summary>
        public string NextRollID { get; set; }

        private string m_TemplateName;

        /// <summary>
        /// Makes the order with this ID the current one. An order of the same ID stays as it is;
        /// another gets its folder below <see cref="nqDirectory.PathOrders"/> and no position yet
        /// (<see cref="OnTemplateChanged"/> gives it one).
        /// </summary>
        public void Change(string orderID)
        {
            if (string.IsNullOrWhiteSpace(orderID))
                throw new ArgumentException("An order needs an ID.", nameof(orderID));

            if (Current != null && Current.OrderID == orderID)
                return;

            string directory = Path.Combine(nqDirectory.PathOrders, nqFile.MakeSafeFileName(orderID, new[] { ' ' }, '_'));
            log.Info("Order changed from '{0}' to '{1}'", Current?.OrderID, orderID);
            Current = new Order(orderID, string.Empty, directory);
            SelectTemplatePosition();
            OrderChanged?.Invoke(Current);
        }

        /// <summary>
        /// Makes an order kept elsewhere (the press's, QLink connect) the current one as it is,
        /// with its own positions.
        /// </summary>
        public void Change(Order order)
        {
            if (ReferenceEquals(Current, order))
                return;

            log.Info("Order changed from '{0}' to '{1}'", Current?.OrderID, order.OrderID);
            Current = order;
            OrderChanged?.Invoke(Current);
        }

        /// <summary>
        /// No order is current any more; the next roll gets no given roll ID.
        /// </summary>
        public void Reset()
        {
            log.Info("Order '{0}' reset", Current.OrderID);
            NextRollID = null;
            Current = Order.NoOrder;
            OrderChanged?.Invoke(Current);
        }

        /// <summary>
        /// The job (template) loaded outside production is the article of the current order and of
        /// an order chosen later: the order's position of that article becomes current, a new one
        /// is added for a new article. Without an order or a job nothing changes.
        /// </summary>
        public void OnTemplateChanged(string jobName)
        {
            m_TemplateName = jobName;
            SelectTemplatePosition();
        }

        private void SelectTemplatePosition()
        {
            Order order = Current as Order;
            if (order == null || order.IsNoOrder || string.IsNullOrWhiteSpace(m_TemplateName))
                return;

            OrderPosition position = order.OrderPositions.FirstOrDefault(p => p.ArticleID == m_TemplateName);
            if (position == null)
            {
                position = new OrderPosition(order.OrderPositions.Count + 1, m_TemplateName, m_TemplateName);
                order.OrderPositions.Add(position);
            }
            order.CurrentPosition = position;
        }
    }
}
