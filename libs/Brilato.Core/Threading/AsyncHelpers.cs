using System;
using System.Collections.Concurrent;
using System.Threading;
using System.Threading.Tasks;

namespace Brilato.Core.Threading
{
    /// <summary>
    /// Runs asynchronous work to its end on the calling thread, for callers that can't await.
    /// </summary>
    public static class AsyncHelpers
    {
        /// <summary>
        /// Runs task and waits for it. Its continuations run on this thread too, so work that must
        /// stay on the UI thread does; an exception of the task is thrown here.
        /// </summary>
        public static void RunSync(Func<Task> task)
        {
            SynchronizationContext previous = SynchronizationContext.Current;
            var context = new ExclusiveSynchronizationContext();
            SynchronizationContext.SetSynchronizationContext(context);
            try
            {
                context.Post(async _ =>
                {
                    try
                    {
                        await task();
                    }
                    catch (Exception e)
                    {
                        context.Error = e;
                    }
                    finally
                    {
                        context.Complete();
                    }
                }, null);
                context.Run();
            }
            finally
            {
                SynchronizationContext.SetSynchronizationContext(previous);
            }
            if (context.Error != null)
            {
                throw new AggregateException(context.Error);
            }
        }

        /// <summary>
        /// Runs the posted callbacks one after the other on the thread that calls Run, until
        /// Complete.
        /// </summary>
        private sealed class ExclusiveSynchronizationContext : SynchronizationContext
        {
            private readonly BlockingCollection<Tuple<SendOrPostCallback, object>> m_Queue = new BlockingCollection<Tuple<SendOrPostCallback, object>>();

            public Exception Error { get; set; }

            public override void Post(SendOrPostCallback d, object state)
            {
                m_Queue.Add(Tuple.Create(d, state));
            }

            public override void Send(SendOrPostCallback d, object state)
            {
                throw new NotSupportedException("Send would wait for the thread that waits here.");
            }

            public void Complete()
            {
                Post(_ => m_Queue.CompleteAdding(), null);
            }

            public void Run()
            {
                foreach (var callback in m_Queue.GetConsumingEnumerable())
                {
                    callback.Item1(callback.Item2);
                }
            }

            public override SynchronizationContext CreateCopy()
            {
                return this;
            }
        }
    }
}
