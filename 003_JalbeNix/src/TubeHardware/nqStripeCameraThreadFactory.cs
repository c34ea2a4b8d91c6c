using TubeSystem;

namespace TubeHardware
{
    /// <summary>
    /// Makes the stripe camera threads; the watchdog knows whether one runs.
    /// </summary>
    public sealed class nqStripeCameraThreadFactory : nqThreadFactory
    {
        public static nqStripeCameraThreadFactory Instance { get; } = new nqStripeCameraThreadFactory();

        private nqStripeCameraThreadFactory()
        {
        }

        protected override string ThreadName => "StripeCameraThread";

        protected override void OnRunningThreadsCountChanged(int runningThreadsCount)
        {
            tsThreadWatchDog.IsStripeCameraThreadRunning = runningThreadsCount > 0;
        }
    }
}
