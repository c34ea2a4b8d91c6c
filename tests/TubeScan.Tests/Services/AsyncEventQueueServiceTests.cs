using System;
using System.Collections.Generic;
using Brilato.Core.Services;
using JalbeNix.ServiceRegistry;
using JalbeNix.ServiceRegistry.ServiceContracts;
using Xunit;

namespace TubeScan.Tests.Services
{
    public class AsyncEventQueueServiceTests : IDisposable
    {
        public AsyncEventQueueServiceTests()
        {
            ServiceExtensions.Services.Uninitialize();
        }

        public void Dispose()
        {
            ServiceExtensions.Services.Uninitialize();
        }

        /// <summary>
        /// The roll change queues its notifications; they run in order on the worker, a failing
        /// one does not stop the others, and Stop finishes the queue and ends the worker.
        /// </summary>
        [Fact]
        public void QueuedActionsRunInOrderUntilStop()
        {
            new AsyncEventQueueService();
            Assert.True(ServiceExtensions.Services.Initialize());
            var queue = (IAsyncEventQueueService)ServiceExtensions.Services[ServiceType.AsyncEventQueueService];

            var done = new List<int>();
            for (int i = 0; i < 5; i++)
            {
                int n = i;
                Assert.True(queue.Enqueue(() => done.Add(n)));
                if (i == 2)
                {
                    Assert.True(queue.Enqueue(() => throw new InvalidOperationException("fails")));
                }
            }

            queue.Stop();

            Assert.Equal(new[] { 0, 1, 2, 3, 4 }, done);
            Assert.False(queue.Enqueue(() => done.Add(5)));
            Assert.False(queue.Enqueue(null));
        }
    }
}
