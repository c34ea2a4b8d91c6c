using JalbeNix.ServiceRegistry.ServiceContracts;
using TubeContracts.Configuration;

namespace Brilato.Core.SystemSettings
{
    /// <summary>
    /// Settings of the defect queue window, kept with the system.
    /// </summary>
    [StoreIn(StoreIn.System)]
    public class DefectQueueSettings : ObservableSettings, ISettings, IDefectQueueSettings
    {
        private bool m_Show;

        public SettingsType[] Type => new[] { SettingsType.DefectQueue };

        public Settingsgroup Settingsgroup => Settingsgroup.Placement;

        public string Name => "DefectQueue";

        public bool Show
        {
            get { return m_Show; }
            set { SetValue(ref m_Show, value); }
        }

        /// <summary>
        /// Copies the values of another IDefectQueueSettings; anything else is ignored.
        /// </summary>
        public void Assign(object other)
        {
            if (other is IDefectQueueSettings source)
            {
                Show = source.Show;
            }
        }
    }
}
