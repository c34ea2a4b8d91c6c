using JalbeNix.ServiceRegistry.ServiceContracts;
using TubeSystem.Objects.Orders;
using TubeSystem.Workflow.NetCounters;

namespace Brilato.Core.Services
{
    /// <summary>
    /// The folder a storage scope reads and writes; null when the scope has no folder yet.
    /// </summary>
    public class StorageEventArgs : IStorageEventArgs
    {
        public StorageEventArgs(string directory)
        {
            Directory = directory;
        }

        public string Directory { get; }
    }

    /// <summary>
    /// The folder of a roll and its roll ticket.
    /// </summary>
    public class RollStorageEventArgs : StorageEventArgs
    {
        public RollStorageEventArgs(string directory, RollTicket rollTicket)
            : base(directory)
        {
            RollTicket = rollTicket;
        }

        public RollTicket RollTicket { get; }

        public string RollName => RollTicket.RollID;
    }

    /// <summary>
    /// The folder of an order and the order.
    /// </summary>
    public class OrderStorageEventArgs : StorageEventArgs
    {
        public OrderStorageEventArgs(string directory, IOrder order)
            : base(directory)
        {
            Order = order;
        }

        public IOrder Order { get; }
    }
}
