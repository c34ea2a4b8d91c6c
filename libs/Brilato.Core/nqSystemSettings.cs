using System.Xml.Serialization;
using Brilato.Core.SystemSettings;
using Brilato.Core.SystemSettings.QLink;
using JalbeNix.ServiceRegistry;
using TubeContracts.Enums;

namespace Brilato.Core
{
    /// <summary>
    /// Settings of the machine (GD.SystemSettings).
    /// </summary>
    public class nqSystemSettings
    {
        /// <summary>
        /// True: the stripe cameras are reached through the camera service (JalbeNix.Vision);
        /// false: through the IDS uEye driver.
        /// </summary>
        public bool UseVision { get; set; }

        /// <summary>
        /// Black level of the stripe cameras: the offset (-1 until the camera's default is taken)
        /// and whether the cameras set it themselves.
        /// </summary>
        public int BlackLevelOffset { get; set; } = -1;
        public bool BlackLevelModeAuto { get; set; }

        /// <summary>
        /// Priority of the camera threads.
        /// </summary>
        public System.Threading.ThreadPriority CameraThreadPriority { get; set; } = System.Threading.ThreadPriority.Highest;

        /// <summary>
        /// True: the stripes of the cameras are put together into one image.
        /// </summary>
        public bool CombineStripes { get; set; }

        /// <summary>
        /// Bayer filter of the stripe cameras by name; empty for the default.
        /// </summary>
        public string BayerFilter { get; set; } = string.Empty;

        /// <summary>
        /// Missing triggers of the stripe cameras are detected; so many in a row are an emergency
        /// error.
        /// </summary>
        public bool EnableStripeCamerasMissingTriggerDetection { get; set; }
        public int NumberOfMissingTriggerAsEmergencyError { get; set; } = 10;

        /// <summary>
        /// Lines the camera AOI starts above the stripe, and lines it is higher than the stripe,
        /// so the stripe can be moved in software.
        /// </summary>
        public int AoiStartOffset { get; set; }
        public int AoiExpansionSize { get; set; }

        /// <summary>
        /// Wait before the exposure of each camera is set at start-up, so the lights can warm up;
        /// used when between 1 and 9999.
        /// </summary>
        public int IlluminationDelayAtStartupInMilliseconds { get; set; }

        /// <summary>
        /// True: the camera mirrors the image; false: the driver does.
        /// </summary>
        public bool ApplyMirroringOnCamera { get; set; }

        /// <summary>
        /// True: lengths are shown in metres; false: in feet and inches.
        /// </summary>
        public bool bMetric { get; set; } = true;

        public nqSystemSettingStripeCamera StripeCameraConfiguration { get; set; } = new nqSystemSettingStripeCamera();

        public nqSystemSettingTraversingCamera TraversingCameraConfiguration { get; set; } = new nqSystemSettingTraversingCamera();

        /// <summary>
        /// Language of the operator interface; the program reads it from the saved file at start
        /// (/SystemSettings/CurrentLanguage/@value), before any settings are loaded.
        /// </summary>
        public Language CurrentLanguage { get; set; } = Language.German;

        public WasteConfiguration WasteConfiguration { get; set; } = new WasteConfiguration();

        public ZoneProcessingConfiguration ZoneProcessingConfiguration { get; set; } = new ZoneProcessingConfiguration();

        public DefectQueueConfiguration DefectQueueConfiguration { get; set; } = new DefectQueueConfiguration();

        private static QLinkRewinderConfiguration s_QLinkRewinderConfiguration;

        /// <summary>
        /// Settings of the QLink rewinder station. They are made on first use and registered with
        /// the settings service, which loads and saves them; one instance serves every system
        /// settings object.
        /// </summary>
        [XmlIgnore]
        public QLinkRewinderConfiguration QLinkRewinderConfiguration
        {
            get
            {
                if (s_QLinkRewinderConfiguration == null)
                {
                    s_QLinkRewinderConfiguration = new QLinkRewinderConfiguration();
                    ServiceExtensions.Settings?.Add(s_QLinkRewinderConfiguration);
                }
                return s_QLinkRewinderConfiguration;
            }
        }
    }
}
