using JalbeNix.ServiceRegistry.ServiceContracts;

namespace Brilato.Core
{
    /// <summary>
    /// One light sensitivity: how many grey values brighter or darker than the reference a pixel
    /// may be before it counts as a defect.
    /// </summary>
    public class nqLightInspectionSetting : nqBaseInspectionSetting
    {
        public int BrighterThreshold { get; set; }
        public int DarkerThreshold { get; set; }

        /// <summary>
        /// How far each channel's brightness may lie from the reference's.
        /// </summary>
        public double LightToleranceRed { get; set; }
        public double LightToleranceGreen { get; set; }
        public double LightToleranceBlue { get; set; }
    }

    /// <summary>
    /// The light sensitivities DARK (the most sensitive), NORMAL and BRIGHT; NORMAL at first.
    /// The thresholds of a new set are Scale times 20, 35 and 50 grey values.
    /// </summary>
    public abstract class LightInspectionSettings : InspectionSensitivitySettings<nqLightInspectionSetting>
    {
        protected override string DefaultKey => "NORMAL";

        /// <summary>
        /// Factor of the default thresholds.
        /// </summary>
        protected abstract double Scale { get; }

        /// <summary>
        /// The channel tolerances of the sensitivity in use.
        /// </summary>
        public double LightToleranceRed
        {
            get { return GetSelected(s => s.LightToleranceRed); }
            set { SetSelected(value, s => s.LightToleranceRed, (s, v) => s.LightToleranceRed = v); }
        }

        public double LightToleranceGreen
        {
            get { return GetSelected(s => s.LightToleranceGreen); }
            set { SetSelected(value, s => s.LightToleranceGreen, (s, v) => s.LightToleranceGreen = v); }
        }

        public double LightToleranceBlue
        {
            get { return GetSelected(s => s.LightToleranceBlue); }
            set { SetSelected(value, s => s.LightToleranceBlue, (s, v) => s.LightToleranceBlue = v); }
        }

        protected override nqBaseInspectionSettings<nqLightInspectionSetting> CreateDefaultEntries()
        {
            return EntriesOf(new[] { "DARK", "NORMAL", "BRIGHT" }, key =>
            {
                int threshold = (int)((key == "DARK" ? 20 : key == "NORMAL" ? 35 : 50) * Scale);
                return new nqLightInspectionSetting { BrighterThreshold = threshold, DarkerThreshold = threshold };
            });
        }
    }

    /// <summary>
    /// Light sensitivities of the high resolution (fine) inspection, kept with the job.
    /// </summary>
    [StoreIn(StoreIn.Job)]
    public class HRLightInspectionSettings : LightInspectionSettings
    {
        public override SettingsType[] Type => new[] { SettingsType.HRLightInspection };
        public override string Name => "HRLightInspection";
        protected override double Scale => 1.0;
    }

    /// <summary>
    /// Light sensitivities of the low resolution (coarse) inspection, kept with the job; its
    /// thresholds are one and a half times those of the fine inspection.
    /// </summary>
    [StoreIn(StoreIn.Job)]
    public class LRLightInspectionSettings : LightInspectionSettings
    {
        public override SettingsType[] Type => new[] { SettingsType.LRLightInspection };
        public override string Name => "LRLightInspection";
        protected override double Scale => 1.5;
    }
}
