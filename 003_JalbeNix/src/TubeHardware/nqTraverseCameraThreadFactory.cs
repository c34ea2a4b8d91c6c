using TubeSystem;

namespace TubeHardware
{
    /// <summary>
    /// Makes the traversing camera threads; the watchdog knows whether one runs.
    /// </summary>
    public sealed class nqTraverseCameraThreadFactory : nqThreadFactory
    {
        public static nqTraverseCameraThreadFactory Instance { get; } = new nqTraverseCameraThreadFactory();

        private nqTraverseCameraThreadFactory()
        {
        }

        protected override string ThreadName => "TraverseCameraThread";

        protected override void OnRunningThreadsCountChanged(int runningThreadsCount)
        {
            tsThreadWatchDog.IsTraverseCameraThreadRunning = runningThreadsCount > 0;
        }
    }
}
