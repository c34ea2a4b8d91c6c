/*
 * Moves roll tickets between two on-disk queues, one for rolls in production and one for pending
 * rolls. StartNewRoll marks a roll InProduction and enqueues it for production. FinishRoll takes
 * the roll out of that queue, marks it Pending and enqueues it on the pending queue.
 */
using System.IO;
using TubeSystem.Objects.Orders;
using TubeStorage.Persistence;

namespace TubeSystem.Workflow.DirectoryQueues
{
    public class ProductionRollTicketQueues 
    { 
        private DirectoryQueue<RollTicket> readyQueue;
        private DirectoryQueue<RollTicket> productionQueue;

        public ProductionRollTicketQueues()
        {
            this.CreateQueues();
        }

        public void FinishRoll(RollTicket roll)
        {
            // Removal comes before the state change and re-enqueue, so the ticket enters the
            // pending queue already in Pending state.
            this.productionQueue.Dequeue(roll); 
            roll.ChangeState(RollState.Pending);
            this.readyQueue.Enqueue(roll);      
        }

        public void StartNewRoll(RollTicket roll)
        {
            roll.ChangeState(RollState.InProduction);
            this.productionQueue.Enqueue(roll);
        }

        /// <summary>
        /// Queue folders resolve against nqDirectory.PathOrders (the press's ticket system), not a
        /// caller-supplied root.
        /// </summary>
        private void CreateQueues()
        {
            this.readyQueue = CreateQueue(nqDirectory.PathTicketQueuePending);
            this.productionQueue = CreateQueue(nqDirectory.PathTicketQueueProduction);           
        }

        private DirectoryQueue<RollTicket> CreateQueue(string relPath)
        {            
            // FileOptions.WriteThrough asks the file system to write through any intermediate
            // cache.
            var queue = new DirectoryQueue<RollTicket>(Path.Combine(nqDirectory.PathOrders, relPath), 1,
                       @"OrderPart", nqTubeScanVersion.TubeScanAssemblyVersion, FileOptions.WriteThrough);
            return queue;
        }
    }
}
