using System;

namespace Brilato.Core
{
    /// <summary>
    /// Events about the inspection set-up that windows raise and follow: the inspection method
    /// (fine or coarse) and the distance monitoring configuration changed.
    /// </summary>
    public class SystemProvider
    {
        public static SystemProvider Instance { get; } = new SystemProvider();

        private SystemProvider()
        {
        }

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
