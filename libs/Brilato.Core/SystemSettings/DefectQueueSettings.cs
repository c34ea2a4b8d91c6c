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

        /// <summary>
        /// Whether the defect queue is shown (GD.Production.AllowDefectQueue); a change is
        /// announced through GD.SystemProvider.ShowDefectQueueChanged.
        /// </summary>
        public bool Show
        {
            get { return m_Show; }
            set
            {
                if (SetValue(ref m_Show, value))
                {
                    GD.Production.AllowDefectQueue = value;
                    GD.SystemProvider.RaiseShowDefectQueueChanged();
                }
            }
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
