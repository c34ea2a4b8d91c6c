using System;
using System.Collections.Generic;
using System.Linq;
using System.Xml.Serialization;
using Brilato.Core.SystemSettings;
using Brilato.Core.SystemSettings.QLink;
using JalbeNix.ServiceRegistry;
using JalbeNix.ServiceRegistry.ServiceContracts;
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

        /// <summary>
        /// The cameras of the machine (hardware settings): whether a traversing camera is there,
        /// the resolution of its sync LEDs' code and of its encoder, in millimetres.
        /// </summary>
        [XmlIgnore]
        public bool TraversingCameraExpected => Hardware.TraversingCameraExpected;
        [XmlIgnore]
        public double TraversingCameraSyncLedsResolution_mm => Hardware.TraversingCameraSyncLedsResolution_mm;
        [XmlIgnore]
        public double TraversingCamera_EncoderResolution_mm => Hardware.TraversingCamera_EncoderResolution_mm;

        /// <summary>
        /// What the controller board is (hardware settings), e.g. whether it has the 5M570 FPGA.
        /// </summary>
        [XmlIgnore]
        public HardwareSettings HardwareDefinition => Hardware;

        /// <summary>
        /// Master gain (percent) and gain boost of each stripe camera (IDSCameraSettings).
        /// </summary>
        [XmlIgnore]
        public int[] CameraMasterGains => Registered<IDSCameraSettings>(SettingsType.IDSCamera).GetMasterGains();
        [XmlIgnore]
        public bool[] CameraGainBoosts => Registered<IDSCameraSettings>(SettingsType.IDSCamera).GetGainBoosts();

        /// <summary>
        /// When the camera buffers count as overloaded (the inspection settings).
        /// </summary>
        [XmlIgnore]
        public JalbeNix.Vision.Contracts.IOverloadHandlerSettings CameraBufferOverloadHandlerSettings => Registered<InspectionSettings>(SettingsType.Inspection);

        /// <summary>
        /// The strobe mode of the stripe cameras (StrobeIlluminationSettings); Default while none
        /// is set.
        /// </summary>
        [XmlIgnore]
        public nqStrobeMode StrobeMode => (nqStrobeMode)Registered<InspectionConfig.StrobeIlluminationSettings>(SettingsType.StrobeIllumination).StrobeMode;

        /// <summary>
        /// Where and how the snapshots are recorded.
        /// </summary>
        [XmlIgnore]
        public SnapshotRecordingSettings SnapshotRecordingConfiguration => Registered<SnapshotRecordingSettings>(SettingsType.SnapshotRecording);

        /// <summary>
        /// Register address of the I2C bus on the stripe camera: the IO expander's (0x40).
        /// </summary>
        public int I2CRegisterAddress { get; set; } = 0x40;

        /// <summary>
        /// True: the stripes go to the inspection through the lockless ring buffer of the camera
        /// thread (GD.Vision.StripeData); false: as tasks of their own.
        /// </summary>
        public bool LocklessRingBuffer { get; set; }

        /// <summary>
        /// Seconds after which the window of a repeat counter overflow resets the counter itself.
        /// </summary>
        public int MaximumNumberOfRepeatsOverflowAutoreset_sec { get; set; } = 60;

        /// <summary>
        /// The operators who logged in last, the latest first: those of the PDF report settings,
        /// which the operator windows keep.
        /// </summary>
        [XmlIgnore]
        public List<string> RecentOperators
        {
            get { return PdfReport?.RecentOperators?.ToList() ?? new List<string>(); }
            set { if (PdfReport != null) PdfReport.RecentOperators = new System.Collections.ObjectModel.ObservableCollection<string>(value); }
        }

        private static TubeContracts.Configuration.IPdfReportSettings PdfReport => ServiceExtensions.Settings?[SettingsType.PdfReport] as TubeContracts.Configuration.IPdfReportSettings;

        /// <summary>
        /// Repeats the reference image holds one under the another; at least one.
        /// </summary>
        public int RepeatsInReferenceImage
        {
            get { return m_RepeatsInReferenceImage; }
            set { m_RepeatsInReferenceImage = Math.Max(1, value); }
        }

        private int m_RepeatsInReferenceImage = 1;

        [XmlIgnore]
        public int RepeatsInReferenceImageMinus1 => RepeatsInReferenceImage - 1;

        /// <summary>
        /// UTC ticks of the clock when the settings were saved; a start with the clock more than a
        /// day behind is refused.
        /// </summary>
        public long SaveTicks { get; set; }

        /// <summary>
        /// Arguments of the "shutdown" command that turns the computer off when the program ends
        /// that way.
        /// </summary>
        public string ShutDownCommandString { get; set; } = "-s -t 0";

        /// <summary>
        /// Programs the program starts.
        /// </summary>
        public nqApplicationPaths ApplicationPaths { get; set; } = new nqApplicationPaths();

        public class nqApplicationPaths
        {
            /// <summary>
            /// The program that is told of each waste notification; empty for none.
            /// </summary>
            public string AutoWasteNotifier { get; set; } = string.Empty;
        }

        /// <summary>
        /// Drops the operators read from an older file that are empty or repeated.
        /// </summary>
        public void RemoveObsoleteSettings()
        {
            RecentOperators = (RecentOperators ?? new List<string>()).Where(o => !string.IsNullOrWhiteSpace(o)).Distinct().ToList();
        }

        private static HardwareSettings Hardware => Registered<HardwareSettings>(SettingsType.Hardware);

        /// <summary>
        /// The settings registered under the type, or their defaults while none are registered.
        /// </summary>
        private static T Registered<T>(SettingsType type) where T : class, new() => ServiceExtensions.Settings?[type] as T ?? new T();
    }
}
