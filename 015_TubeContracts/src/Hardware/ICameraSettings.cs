namespace TubeContracts.Hardware
{
    /// <summary>
    /// The stripe cameras' black level (-1: the camera's default offset), how their thread and
    /// stripes run, their Bayer filter by name (empty for the default), and the missing trigger
    /// detection; UseVision tells whether they are reached through the camera service.
    /// </summary>
    public interface ICameraSettings
    {
        int BlackLevelOffset { get; set; }

        bool BlackLevelModeAuto { get; set; }

        System.Threading.ThreadPriority CameraThreadPriority { get; set; }

        bool CombineStripes { get; set; }

        string BayerFilter { get; set; }

        bool EnableStripeCamerasMissingTriggerDetection { get; set; }

        int NumberOfMissingTriggerAsEmergencyError { get; set; }

        bool UseVision { get; }
    }
}
