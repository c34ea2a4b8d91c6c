using System;
using System.Xml.Serialization;
using JalbeNix.ServiceRegistry;
using JalbeNix.ServiceRegistry.ServiceContracts;
using TubeContracts.Configuration;

namespace Brilato.Core.SystemSettings
{
    /// <summary>
    /// Distances from the camera to the outputs, signal durations and braking of the machine,
    /// kept with the system (millimetres, lines, milliseconds, m/min and seconds). The repeat and
    /// line heights are those of the loaded job, the images per lane those of the registered roll
    /// settings.
    /// </summary>
    [StoreIn(StoreIn.System)]
    public class PlacementSettings : ISettings, IPlacementSettings
    {
        public SettingsType[] Type => new[] { SettingsType.Placement };

        public Settingsgroup Settingsgroup => Settingsgroup.Placement;

        public string Name => "Placement";

        public int ImagesPerLane => (ServiceExtensions.Settings?[SettingsType.Roll] as IRollSettings)?.ImagesPerLane ?? 1;

        private double m_CameraToDefect;
        private double m_CameraToTarget;

        /// <summary>
        /// A change is announced through GD.SystemProvider.CameraToDefectChanged.
        /// </summary>
        public double CameraToDefect
        {
            get { return m_CameraToDefect; }
            set
            {
                if (value == m_CameraToDefect)
                    return;
                m_CameraToDefect = value;
                GD.SystemProvider.RaiseCameraToDefectChanged();
            }
        }

        /// <summary>
        /// A change is announced through GD.SystemProvider.TargetPositionChanged.
        /// </summary>
        public double CameraToTarget
        {
            get { return m_CameraToTarget; }
            set
            {
                if (value == m_CameraToTarget)
                    return;
                m_CameraToTarget = value;
                GD.SystemProvider.RaiseTargetPositionChanged();
            }
        }

        public double PlacementOffset { get; set; }

        public double RewinderSyncOffset { get; set; }

        public double WasteOffset { get; set; }

        /// <summary>
        /// Height of a repeat of the loaded job in mm; set when the job is loaded.
        /// </summary>
        [XmlIgnore]
        public double RepeatHeight { get; set; } = 100;

        public double HoldeBeforeStop { get; set; }

        /// <summary>
        /// Millimetres of web one camera line covers; set when the job is loaded.
        /// </summary>
        [XmlIgnore]
        public double LineHeight { get; set; } = HardwareSettings.DefaultStripeCameraResolutionMM;

        public int AlarmSignalDuration_ms { get; set; } = 1000;

        public int SignalDurationLines { get; set; } = 100;

        public double MaxSpeed_mpmin { get; set; } = 300;

        /// <summary>
        /// Seconds the machine takes to stop from MaxSpeed_mpmin.
        /// </summary>
        public double DecelTime_s { get; set; } = 5;

        public double SlowDownSpeed_mpmin { get; set; } = 20;

        /// <summary>
        /// Distance in mm the machine runs on from SlowDownSpeed_mpmin until it stands.
        /// </summary>
        public double SlowDownDistance_mm { get; set; } = 500;

        [XmlIgnore]
        public int AlarmSignalDuration_s
        {
            get { return AlarmSignalDuration_ms / 1000; }
            set { AlarmSignalDuration_ms = value * 1000; }
        }

        [XmlIgnore]
        public int HoldBeforeStop_mm
        {
            get { return (int)Math.Round(HoldeBeforeStop); }
            set { HoldeBeforeStop = value; }
        }

        public int DefectSignalDuration_stripes { get; set; } = 1;

        public int ResumeAfterStart_mm { get; set; }

        public int StartSlowDownDistance_mm { get; set; }

        public int DefectRepeatAccumulation { get; set; } = 1;

        public bool UseBrakingCurve { get; set; }

        /// <summary>
        /// Copies the stored values of another PlacementSettings; anything else is ignored.
        /// </summary>
        public void Assign(object other)
        {
            if (other is PlacementSettings source)
            {
                CameraToDefect = source.CameraToDefect;
                CameraToTarget = source.CameraToTarget;
                PlacementOffset = source.PlacementOffset;
                RewinderSyncOffset = source.RewinderSyncOffset;
                WasteOffset = source.WasteOffset;
                HoldeBeforeStop = source.HoldeBeforeStop;
                AlarmSignalDuration_ms = source.AlarmSignalDuration_ms;
                SignalDurationLines = source.SignalDurationLines;
                MaxSpeed_mpmin = source.MaxSpeed_mpmin;
                DecelTime_s = source.DecelTime_s;
                SlowDownSpeed_mpmin = source.SlowDownSpeed_mpmin;
                SlowDownDistance_mm = source.SlowDownDistance_mm;
                DefectSignalDuration_stripes = source.DefectSignalDuration_stripes;
                ResumeAfterStart_mm = source.ResumeAfterStart_mm;
                StartSlowDownDistance_mm = source.StartSlowDownDistance_mm;
                DefectRepeatAccumulation = source.DefectRepeatAccumulation;
                UseBrakingCurve = source.UseBrakingCurve;
            }
        }
    }
}
