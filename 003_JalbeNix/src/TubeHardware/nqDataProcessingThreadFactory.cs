using TubeSystem;

namespace TubeHardware
{
    /// <summary>
    /// Makes the thread that processes the stripes; the watchdog knows whether one runs.
    /// </summary>
    public sealed class nqDataProcessingThreadFactory : nqThreadFactory
    {
        public static nqDataProcessingThreadFactory Instance { get; } = new nqDataProcessingThreadFactory();

        private nqDataProcessingThreadFactory()
        {
        }

        protected override string ThreadName => "DataProcessingThread";

        protected override void OnRunningThreadsCountChanged(int runningThreadsCount)
        {
            tsThreadWatchDog.IsDataProcessingThreadRunning = runningThreadsCount > 0;
        }
    }
}
