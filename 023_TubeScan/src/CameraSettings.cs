using Brilato.Core;
using TubeContracts.Hardware;

namespace TubeScan
{
    internal class CameraSettings : ICameraSettings
    {
        private static CameraSettings instance;

        /// <summary>
        /// Lazy singleton without locking; first access from two threads at once could create two
        /// instances.
        /// </summary>
        public static CameraSettings Instance => instance ?? (instance = new CameraSettings());

        private CameraSettings()
        {
        }

        /// <summary>
        /// Reads and writes go straight through to the shared system settings; nothing is cached
        /// here.
        /// </summary>
        public int BlackLevelOffset
        {
            get => GD.SystemSettings.BlackLevelOffset;
            set => GD.SystemSettings.BlackLevelOffset = value;
        }

        public bool BlackLevelModeAuto => GD.SystemSettings.BlackLevelModeAuto;
    }
}
