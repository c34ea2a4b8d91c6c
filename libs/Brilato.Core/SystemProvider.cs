using System;

namespace Brilato.Core
{
    /// <summary>
    /// Events of the running system that the windows and the main window follow, raised through
    /// the one instance: the inspection method (fine or coarse) changed, the distance monitoring
    /// was configured anew. (The job's events are GD.SystemProvider's.)
    /// </summary>
    public partial class SystemProvider
    {
        private SystemProvider()
        {
        }

        public static SystemProvider Instance { get; } = new SystemProvider();

        /// <summary>
        /// Raised after the inspection method (fine or coarse) changed.
        /// </summary>
        public event Action InspectionMethodChangedEvent;

        /// <summary>
        /// Raised after the distance monitoring was configured anew (switched on or off, zones
        /// changed).
        /// </summary>
        public event Action DistanceMonitoringConfigurationChangedEvent;

        public void RaiseInspectionMethodChangedEvent()
        {
            InspectionMethodChangedEvent?.Invoke();
        }

        public void RaiseDistanceMonitoringConfigurationChangedEvent()
        {
            DistanceMonitoringConfigurationChangedEvent?.Invoke();
        }
    }
}
