using Brilato.Core.SystemSettings;
using JalbeNix.ServiceRegistry.ServiceContracts;
using TubeContracts.Configuration.Inspection;

namespace Brilato.Core
{
    /// <summary>
    /// Whether secondary rectangles are inspected as text zones, kept with the job.
    /// </summary>
    [StoreIn(StoreIn.Job)]
    public class TextInspectionSettings : ObservableSettings, ISettings, ITextInspectionSettings
    {
        private bool m_IsEnabled;

        public SettingsType[] Type => new[] { SettingsType.TextInspection };

        public Settingsgroup Settingsgroup => Settingsgroup.Inspection;

        public string Name => "TextInspection";

        public bool IsEnabled
        {
            get { return m_IsEnabled; }
            set { SetValue(ref m_IsEnabled, value); }
        }

        /// <summary>
        /// Copies the values of another ITextInspectionSettings; anything else is ignored.
        /// </summary>
        public void Assign(object other)
        {
            if (other is ITextInspectionSettings source)
            {
                IsEnabled = source.IsEnabled;
            }
        }
    }
}
