using JalbeNix.ServiceRegistry.ServiceContracts;
using Brilato.Core.SystemSettings;

namespace Brilato.Core
{
    /// <summary>
    /// The snapshot recording (licence SnapshotRecording), kept with the system: while it is
    /// activated, the images of defects are written to the snapshot folder.
    /// </summary>
    [StoreIn(StoreIn.System)]
    public class SnapshotRecordingSettings : ObservableSettings, ISettings
    {
        private bool m_SnapshotRecordingActivated;

        public SettingsType[] Type => new[] { SettingsType.SnapshotRecording };

        public Settingsgroup Settingsgroup => Settingsgroup.Common;

        public string Name => "SnapshotRecording";

        public bool SnapshotRecordingActivated
        {
            get { return m_SnapshotRecordingActivated; }
            set { SetValue(ref m_SnapshotRecordingActivated, value); }
        }

        /// <summary>
        /// Copies the values of another SnapshotRecordingSettings; anything else is ignored.
        /// </summary>
        public void Assign(object other)
        {
            if (other is SnapshotRecordingSettings source)
            {
                SnapshotRecordingActivated = source.SnapshotRecordingActivated;
            }
        }
    }
}
