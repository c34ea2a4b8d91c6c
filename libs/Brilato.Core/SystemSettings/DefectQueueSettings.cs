using JalbeNix.ServiceRegistry.ServiceContracts;
using System.Xml.Serialization;
using TubeContracts.Configuration;
using TubeContracts.Enums;

namespace Brilato.Core.SystemSettings
{
    /// <summary>
    /// Settings of the defect queue window, kept with the system.
    /// </summary>
    [StoreIn(StoreIn.System)]
    public class DefectQueueSettings : ObservableSettings, ISettings, IDefectQueueSettings
    {
        private bool m_Show;
        private UsedDefectQueue m_UsedQueue;

        public SettingsType[] Type => new[] { SettingsType.DefectQueue };

        public Settingsgroup Settingsgroup => Settingsgroup.Placement;

        public string Name => "DefectQueue";

        public bool Show
        {
            get { return m_Show; }
            set { SetValue(ref m_Show, value); }
        }

        public UsedDefectQueue UsedQueue
        {
            get { return m_UsedQueue; }
            set { SetValue(ref m_UsedQueue, value); }
        }

        /// <summary>
        /// The graphical queue's own option (GD.SystemSettings.DefectQueueConfiguration), which
        /// its settings view edits as well.
        /// </summary>
        [XmlIgnore]
        public bool ShowDefectOnTarget
        {
            get { return GD.SystemSettings.DefectQueueConfiguration.ShowDefectOnTarget; }
            set { GD.SystemSettings.DefectQueueConfiguration.ShowDefectOnTarget = value; }
        }

        /// <summary>
        /// Copies the values of another IDefectQueueSettings; anything else is ignored.
        /// </summary>
        public void Assign(object other)
        {
            if (other is IDefectQueueSettings source)
            {
                Show = source.Show;
                UsedQueue = source.UsedQueue;
            }
        }
    }
}
