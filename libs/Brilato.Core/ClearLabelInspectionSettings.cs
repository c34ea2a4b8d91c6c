using Brilato.Core.SystemSettings;
using JalbeNix.ServiceRegistry.ServiceContracts;
using TubeContracts.Configuration;

namespace Brilato.Core
{
    /// <summary>
    /// Whether the job's labels are clear (transparent) and inspected as such, kept with the job.
    /// </summary>
    [StoreIn(StoreIn.Job)]
    public class ClearLabelInspectionSettings : ObservableSettings, ISettings, IClearLabelInspectionSettings
    {
        private bool m_IsEnabled;

        public SettingsType[] Type => new[] { SettingsType.ClearLabelInspection };

        public Settingsgroup Settingsgroup => Settingsgroup.Inspection;

        public string Name => "ClearLabelInspection";

        public bool IsEnabled
        {
            get { return m_IsEnabled; }
            set { SetValue(ref m_IsEnabled, value); }
        }

        /// <summary>
        /// Copies the values of another IClearLabelInspectionSettings; anything else is ignored.
        /// </summary>
        public void Assign(object other)
        {
            if (other is IClearLabelInspectionSettings source)
            {
                IsEnabled = source.IsEnabled;
            }
        }
    }
}
