using System;
using System.Timers;

namespace JalbeNix.Signaling.Helpers
{
    /// <summary>
    /// One-shot timer where a later Fire postpones the deadline instead of adding a second firing.
    /// </summary>
    internal class SingleShotTimer : ISingleShotTimer
    {
        /// <summary>
        /// Empty default handler lets Elapsed be raised without a null check.
        /// </summary>
        public event ElapsedEventHandler Elapsed = (e, s) => { };

        private DateTime m_timerPendingTill;

        Timer m_timer = new Timer();

        public SingleShotTimer()
        {
            m_timer.Elapsed += OnTimer;
            m_timer.AutoReset = false;
        }

        internal void OnTimer(object sender, ElapsedEventArgs e)
        {
            // Drops a tick that comes before the latest deadline, such as one already queued
            // before a restart.
            if (m_timerPendingTill <= DateTime.Now)
            {
                Elapsed(this, e);
            }
        }

        public void Fire(TimeSpan duration)
        {
            m_timerPendingTill = DateTime.Now + duration;
            // Stopping first restarts the countdown from now with the new interval.
            m_timer.Stop();
            m_timer.Interval = duration.TotalMilliseconds;
            m_timer.Start();
        }
    }
}
