/*
 * Queue that takes actions to run later and can be stopped.
 */
using System;

namespace JalbeNix.ServiceRegistry.ServiceContracts
{
    public interface IAsyncEventQueueService
    {
        bool Enqueue(Action action);
        void Stop();
    }
}
