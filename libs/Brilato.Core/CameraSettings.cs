using JalbeNix.ServiceRegistry.ServiceContracts;
using TubeContracts.Hardware;

namespace Brilato.Core
{
    /// <summary>
    /// The stripe cameras' settings as the system settings hold them (GD.SystemSettings); it
    /// only looks them up, so it is not stored itself.
    /// </summary>
    public class CameraSettings : ISettings, ICameraSettings
    {
        public SettingsType[] Type => new[] { SettingsType.CameraSettings };

        public Settingsgroup Settingsgroup => Settingsgroup.Common;

        public string Name => "CameraSettings";

        public int BlackLevelOffset
        {
            get { return GD.SystemSettings.BlackLevelOffset; }
            set { GD.SystemSettings.BlackLevelOffset = value; }
        }

        public bool BlackLevelModeAuto
        {
            get { return GD.SystemSettings.BlackLevelModeAuto; }
            set { GD.SystemSettings.BlackLevelModeAuto = value; }
        }

        public System.Threading.ThreadPriority CameraThreadPriority
        {
            get { return GD.SystemSettings.CameraThreadPriority; }
            set { GD.SystemSettings.CameraThreadPriority = value; }
        }

        public bool CombineStripes
        {
            get { return GD.SystemSettings.CombineStripes; }
            set { GD.SystemSettings.CombineStripes = value; }
        }

        public string BayerFilter
        {
            get { return GD.SystemSettings.BayerFilter; }
            set { GD.SystemSettings.BayerFilter = value ?? string.Empty; }
        }

        public bool EnableStripeCamerasMissingTriggerDetection
        {
            get { return GD.SystemSettings.EnableStripeCamerasMissingTriggerDetection; }
            set { GD.SystemSettings.EnableStripeCamerasMissingTriggerDetection = value; }
        }

        public int NumberOfMissingTriggerAsEmergencyError
        {
            get { return GD.SystemSettings.NumberOfMissingTriggerAsEmergencyError; }
            set { GD.SystemSettings.NumberOfMissingTriggerAsEmergencyError = value; }
        }

        public bool UseVision => GD.SystemSettings.UseVision;

        /// <summary>
        /// Holds nothing of its own to copy.
        /// </summary>
        public void Assign(object other)
        {
        }
    }
}
