using System.Collections;
using System.Collections.Generic;
using NLog;

namespace Brilato.Core.SystemQueues
{
    /// <summary>
    /// The defect queue (GD.Production.qErrorQueue): the defects found, oldest (lowest camera
    /// line) first, in a ring of fixed capacity. A defect the camera has run further past than
    /// MaximumDistance_lines can no longer be moved to and is dropped by EnsureMaxDistance.
    /// Enumerating gives a copy of the entries as they are.
    /// </summary>
    public class nqErrorQueue : nqRingBufferWithPriority<nqErrorEntry, long>, IEnumerable<nqErrorEntry>
    {
        private static Logger log = LogManager.GetCurrentClassLogger();

        private long? m_MaximumDistance_lines;

        public nqErrorQueue(int capacity)
            : base(capacity)
        {
        }

        /// <summary>
        /// Camera lines past a defect after which it is dropped. Unless set, the lines from the
        /// camera to the target plus the lines the machine runs on while it stops from full
        /// speed (GD.Settings), so a defect stays while the web can still be stopped on it.
        /// </summary>
        public long MaximumDistance_lines
        {
            get { return m_MaximumDistance_lines ?? GD.Settings.CurrentCameraToTarget_lines + GD.Settings.DecelerationDistance_lines; }
            set { m_MaximumDistance_lines = value; }
        }

        /// <summary>
        /// Drops the defects the camera at aCurrentCameraPosition (camera line) has run more than
        /// MaximumDistance_lines past.
        /// </summary>
        public void EnsureMaxDistance(long aCurrentCameraPosition)
        {
            long maximum = MaximumDistance_lines;
            int dropped = DequeueWhile(entry => aCurrentCameraPosition - entry.value > maximum);
            if (dropped > 0)
                log.Debug("{0} defects more than {1} lines behind line {2} dropped from the queue", dropped, maximum, aCurrentCameraPosition);
        }

        public IEnumerator<nqErrorEntry> GetEnumerator()
        {
            return ((IEnumerable<nqErrorEntry>)ToArray()).GetEnumerator();
        }

        IEnumerator IEnumerable.GetEnumerator()
        {
            return GetEnumerator();
        }
    }
}
