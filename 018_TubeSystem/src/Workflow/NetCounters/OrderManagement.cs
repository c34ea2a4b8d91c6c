using System;
using System.IO;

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
        /// The order in production; null until an order is chosen.
        /// </summary>
        public IOrder Current { get; private set; }

        /// <summary>
        /// Roll ID for the next roll that is started; null or empty lets the roll ticket make its
        /// own from order, article and roll number.
        /// </summary>
        public string NextRollID { get; set; }

        /// <summary>
        /// Makes the order with this ID the current one. An order of the same ID stays as it is;
        /// another gets its folder below <see cref="nqDirectory.PathOrders"/> and no position yet.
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
        }
    }
}
