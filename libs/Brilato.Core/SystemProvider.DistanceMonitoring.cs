using System;

namespace Brilato.Core
{
    public partial class SystemProvider
    {
        /// <summary>
        /// Raised when the measurement zones of the job were changed (the measurement tool closed
        /// with its changes); the main window builds the distance monitoring zones anew.
        /// </summary>
        public event Action MeasurementZoneSettingsChangedEvent;

        public void RaiseMeasurementZoneSettingsChangedEvent()
        {
            MeasurementZoneSettingsChangedEvent?.Invoke();
        }
    }
}
