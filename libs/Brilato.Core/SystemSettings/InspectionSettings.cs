using JalbeNix.ServiceRegistry.ServiceContracts;
using TubeContracts.Configuration;

namespace Brilato.Core.SystemSettings
{
    /// <summary>
    /// Settings of the inspection, kept with the system.
    /// </summary>
    [StoreIn(StoreIn.System)]
    public class InspectionSettings : ObservableSettings, ISettings, IInspectionSettings
    {
        private int m_StripedBitmapRingBufferLines = 10000;

        public SettingsType[] Type => new[] { SettingsType.Inspection };

        public Settingsgroup Settingsgroup => Settingsgroup.Inspection;

        public string Name => "Inspection";

        /// <summary>
        /// Camera lines the ring buffer of the striped image holds; the inspection stops when it
        /// lags 80 percent of them behind.
        /// </summary>
        public int StripedBitmapRingBufferLines
        {
            get { return m_StripedBitmapRingBufferLines; }
            set { SetValue(ref m_StripedBitmapRingBufferLines, value); }
        }

        /// <summary>
        /// Copies the values of another InspectionSettings; anything else is ignored.
        /// </summary>
        public void Assign(object other)
        {
            if (other is InspectionSettings source)
            {
                StripedBitmapRingBufferLines = source.StripedBitmapRingBufferLines;
            }
        }
    }
}
