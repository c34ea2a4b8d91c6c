/*
 * Checks the thread list behind the CPU usage window: ThreadCpu reports threads through static
 * events, first as new and on later refreshes as updates, with usage figures between 0 and 100.
 */
using System.Collections.Generic;
using System.Threading;
using AuxiliaryFunctions;
using Xunit;

namespace TubeScan.Tests.Services
{
    /// <summary>
    /// The thread list of the CPU usage window.
    /// </summary>
    public class ThreadCpuTests
    {
        [Fact]
        public void ThreadsAreReportedNewThenUpdatedAndTheCallerCarriesItsManagedFigures()
        {
            var fresh = new List<ThreadInfo>();
            var updated = new List<ThreadInfo>();
            NewThreadEvent onNew = fresh.Add;
            ThreadUpdateEvent onUpdate = updated.Add;
            ThreadCpu.CallNewThread += onNew;
            ThreadCpu.CallThreadUpdate += onUpdate;
            try
            {
                ThreadCpu.UpdateThreadList();
                // The first refresh reports every thread as new; the pause gives the second
                // refresh a time span to measure usage over, and the cleared list keeps only what
                // that refresh reports.
                Thread.Sleep(20);
                fresh.Clear();
                ThreadCpu.UpdateThreadList();
            }
            finally
            {
                // The events are static, so the handlers are detached to keep them out of other
                // tests.
                ThreadCpu.CallNewThread -= onNew;
                ThreadCpu.CallThreadUpdate -= onUpdate;
            }

            Assert.NotEmpty(updated);
            Assert.All(updated, t => Assert.InRange(t.CpuUsage, 0, 100));
            // The calling thread's managed ID is reported as a string.
            Assert.Contains(updated, t => t.ManagedID == Thread.CurrentThread.ManagedThreadId.ToString());
            Assert.InRange(ThreadCpu.OverallLoad, 0, 100);
            Assert.InRange(ThreadCpu.IdleCpuUsage, 0, 100);
        }
    }
}
