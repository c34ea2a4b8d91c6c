/*
 * Exposes camera settings as an ICameraSettings and ISettings singleton whose properties read and
 * write straight through to GD.SystemSettings, so it holds no values of its own. Instance creates
 * the object on first use, and the private constructor keeps it the only one.
 */
using Brilato.Core;
using JalbeNix.ServiceRegistry.ServiceContracts;
using TubeContracts.Hardware;

namespace TubeScan
{
    internal class CameraSettings : ICameraSettings, ISettings
    {
        private static CameraSettings instance;

        public static CameraSettings Instance => instance ?? (instance = new CameraSettings());

        private CameraSettings()
        {
        }

        public int BlackLevelOffset
        {
            get => GD.SystemSettings.BlackLevelOffset;
            set => GD.SystemSettings.BlackLevelOffset = value;
        }

        public bool BlackLevelModeAuto
        {
            get => GD.SystemSettings.BlackLevelModeAuto;
            set => GD.SystemSettings.BlackLevelModeAuto = value;
        }

        public System.Threading.ThreadPriority CameraThreadPriority
        {
            get => GD.SystemSettings.CameraThreadPriority;
            set => GD.SystemSettings.CameraThreadPriority = value;
        }

        public bool CombineStripes
        {
            get => GD.SystemSettings.CombineStripes;
            set => GD.SystemSettings.CombineStripes = value;
        }

        public string BayerFilter
        {
            get => GD.SystemSettings.BayerFilter;
            // A null Bayer filter is stored as an empty string, so after any set through this
            // property the getter returns a non-null value.
            set => GD.SystemSettings.BayerFilter = value ?? string.Empty;
        }

        public bool EnableStripeCamerasMissingTriggerDetection
        {
            get => GD.SystemSettings.EnableStripeCamerasMissingTriggerDetection;
            set => GD.SystemSettings.EnableStripeCamerasMissingTriggerDetection = value;
        }

        public int NumberOfMissingTriggerAsEmergencyError
        {
            get => GD.SystemSettings.NumberOfMissingTriggerAsEmergencyError;
            set => GD.SystemSettings.NumberOfMissingTriggerAsEmergencyError = value;
        }

        /// <summary>
        /// Read-only here; this object cannot change it.
        /// </summary>
        public bool UseVision => GD.SystemSettings.UseVision;

        // Registered so that the settings window finds it; it is not stored itself.
        public SettingsType[] Type => new[] { SettingsType.CameraSettings };

        public Settingsgroup Settingsgroup => Settingsgroup.Common;

        public string Name => "CameraSettings";

        /// <summary>
        /// Left empty: the object has no fields of its own, so assigning from another settings
        /// object changes nothing here.
        /// </summary>
        public void Assign(object other)
        {
        }
    }
}
