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
        private UsedDefectQueue m_UsedQueue = UsedDefectQueue.Standard;
        private bool m_ShowDefectOnTarget;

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
        public UsedDefectQueue UsedQueue
        {
            get { return m_UsedQueue; }
            set { SetValue(ref m_UsedQueue, value); }
        }

        public bool ShowDefectOnTarget
        {
            get { return m_ShowDefectOnTarget; }
            set { SetValue(ref m_ShowDefectOnTarget, value); }
        }

        public void Assign(object other)
        {
            if (other is IDefectQueueSettings source)
            {
                Show = source.Show;
                UsedQueue = source.UsedQueue;
                ShowDefectOnTarget = source.ShowDefectOnTarget;
            }
        }
    }
}
