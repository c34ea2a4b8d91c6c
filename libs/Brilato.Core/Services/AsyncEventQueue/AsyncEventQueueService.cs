using System;
using System.Collections.Concurrent;
using System.Threading;
using JalbeNix.ServiceRegistry;
using JalbeNix.ServiceRegistry.ServiceContracts;
using NLog;

namespace Brilato.Core.Services
{
    /// <summary>
    /// Runs the queued actions one after another, in the order they were queued, on a worker
    /// thread of its own, so the caller (e.g. the roll change) does not wait for them. The worker
    /// starts with the service and runs until Stop.
    /// </summary>
    public class AsyncEventQueueService : IAsyncEventQueueService, IService
    {
        private static Logger log = LogManager.GetCurrentClassLogger();

        private readonly BlockingCollection<Action> m_Queue = new BlockingCollection<Action>();
        private readonly Thread m_Worker;

        public AsyncEventQueueService()
        {
            // A background thread, so a queue that was never stopped does not keep the program
            // alive.
            m_Worker = new Thread(Work) { IsBackground = true, Name = "AsyncEventQueue" };
            m_Worker.Start();
            this.Register();
        }

        public ServiceType ServiceType => ServiceType.AsyncEventQueue;

        /// <summary>
        /// False for a null action and once Stop was called.
        /// </summary>
        public bool Enqueue(Action action)
        {
            if (action == null)
            {
                return false;
            }

            try
            {
                return m_Queue.TryAdd(action);
            }
            catch (InvalidOperationException)
            {
                // Stop has closed the queue.
                return false;
            }
        }

        /// <summary>
        /// Takes no further actions, lets the worker finish those already queued and waits for
        /// it. Called from a queued action itself, it returns without waiting.
        /// </summary>
        public void Stop()
        {
            m_Queue.CompleteAdding();
            if (Thread.CurrentThread != m_Worker)
            {
                m_Worker.Join();
            }
        }

        /// <summary>
        /// An action that throws is logged; the actions after it still run.
        /// </summary>
        private void Work()
        {
            foreach (Action action in m_Queue.GetConsumingEnumerable())
            {
                try
                {
                    action();
                }
                catch (Exception ex)
                {
                    log.Error(ex, "Queued action failed.");
                }
            }
        }
    }
}
