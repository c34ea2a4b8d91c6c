/*
 * Contract for a timer that raises Elapsed once per Fire.
 */
using System;
using System.Timers;

namespace JalbeNix.Signaling.Helpers
{
    public interface ISingleShotTimer
    {
        event ElapsedEventHandler Elapsed;

        void Fire(TimeSpan duration);
    }
}
