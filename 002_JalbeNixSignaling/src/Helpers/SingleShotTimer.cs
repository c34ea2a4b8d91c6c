/*
 * Raises Elapsed once, after the duration given to the latest Fire call. Calling Fire again moves
 * the deadline later, and OnTimer restarts the non-repeating timer until the deadline has passed.
 * Elapsed and the deadline field are shared between Fire and OnTimer.
 */
using System;
using System.Timers;

namespace JalbeNix.Signaling.Helpers
{
    internal class SingleShotTimer : ISingleShotTimer
    {
        /// <summary>
        /// Starts with an empty handler, so raising the event needs no null check.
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
            // Defers a tick that comes before the latest deadline, such as one already queued
            // before a restart, until the time that remains.
            var now = DateTime.UtcNow;
            if (m_timerPendingTill <= now)
            {
                Elapsed(this, e);
            }
            else
            {
                m_timer.Interval = Math.Max(1, (m_timerPendingTill - now).TotalMilliseconds);
                m_timer.Start();
            }
        }

        public void Fire(TimeSpan duration)
        {
            // The deadline is stored before restarting, so a tick left over from an earlier run
            // sees the new deadline. Timer rejects an Interval of zero or less, so duration must
            // be positive.
            m_timerPendingTill = DateTime.UtcNow + duration;
            m_timer.Stop();
            m_timer.Interval = duration.TotalMilliseconds;
            m_timer.Start();
        }
    }
}
