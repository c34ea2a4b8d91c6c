/*
 * Starts a reset thread whose first delegate marks the reset as done and whose continuation
 * records what it sees. It then checks that the continuation ran after the reset, under the
 * synchronization context that was current on the creating thread.
 */
using System.Threading;
using TubeHardware;
using Xunit;

namespace TubeScan.Tests.CameraLogic
{
    /// <summary>
    /// The system reset thread (job load, program end): its continuation posts to the window.
    /// </summary>
    public class SystemResetThreadTests
    {
        [Fact]
        public void TheContinuationRunsAfterTheResetWithTheCreatingThreadsContext()
        {
            SynchronizationContext previous = SynchronizationContext.Current;
            // A plain `SynchronizationContext` instance, used only to be compared by reference at
            // the end.
            var window = new SynchronizationContext();
            SynchronizationContext seen = null;
            bool resetDone = false, resetDoneFirst = false;
            var done = new ManualResetEventSlim();
            try
            {
                // The context is set just around creating and starting the thread. The thread must
                // therefore take it from its creator then, not read it later.
                SynchronizationContext.SetSynchronizationContext(window);
                nqSystemResetThreadFactory.Instance.CreateThread(id => resetDone = true,
                    id => { resetDoneFirst = resetDone; seen = SynchronizationContext.Current; done.Set(); }).Start();
            }
            finally
            {
                // Restored in `finally` so the xUnit thread keeps its own context for the tests
                // that run after this one.
                SynchronizationContext.SetSynchronizationContext(previous);
            }

            // A 5 second limit turns a hung continuation into a failure rather than a blocked test
            // run.
            Assert.True(done.Wait(5000));
            Assert.True(resetDoneFirst);
            Assert.Same(window, seen);
        }
    }
}
