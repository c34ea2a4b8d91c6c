using System;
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
        private string m_SnapshotDestination = string.Empty;
        private string m_SnapshotImageFileFormat = string.Empty;
        private double m_SnapshotMinimumDistance = 1000.0;

        public SettingsType[] Type => new[] { SettingsType.SnapshotRecording };

        public Settingsgroup Settingsgroup => Settingsgroup.Common;

        public string Name => "SnapshotRecording";

        public bool SnapshotRecordingActivated
        {
            get { return m_SnapshotRecordingActivated; }
            set { SetValue(ref m_SnapshotRecordingActivated, value); }
        }

        /// <summary>
        /// The folder the snapshots are written to; empty for the program's snapshot folder.
        /// </summary>
        public string SnapshotDestination
        {
            get { return m_SnapshotDestination; }
            set { SetValue(ref m_SnapshotDestination, value ?? string.Empty); }
        }

        /// <summary>
        /// The ImageFileFormat of the snapshots by name; empty for the default.
        /// </summary>
        public string SnapshotImageFileFormat
        {
            get { return m_SnapshotImageFileFormat; }
            set { SetValue(ref m_SnapshotImageFileFormat, value ?? string.Empty); }
        }

        /// <summary>
        /// Millimetres of web at least between two snapshots.
        /// </summary>
        public double SnapshotMinimumDistance
        {
            get { return m_SnapshotMinimumDistance; }
            set { SetValue(ref m_SnapshotMinimumDistance, Math.Max(0.0, value)); }
        }

        /// <summary>
        /// Copies the values of another SnapshotRecordingSettings; anything else is ignored.
        /// </summary>
        public void Assign(object other)
        {
            if (other is SnapshotRecordingSettings source)
            {
                SnapshotRecordingActivated = source.SnapshotRecordingActivated;
                SnapshotDestination = source.SnapshotDestination;
                SnapshotImageFileFormat = source.SnapshotImageFileFormat;
                SnapshotMinimumDistance = source.SnapshotMinimumDistance;
            }
        }
    }
}
