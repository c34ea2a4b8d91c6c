using JalbeNix.ServiceRegistry.ServiceContracts;

namespace Brilato.Core
{
    /// <summary>
    /// One colour sensitivity: how far (distance in RGB) a pixel's colour may lie from the
    /// reference's before it counts as a defect.
    /// </summary>
    public class nqColorInspectionSetting : nqBaseInspectionSetting
    {
        public double ColorDistanceThreshold { get; set; }

        /// <summary>
        /// How far each channel may lie from the reference's.
        /// </summary>
        public double ColorToleranceRed { get; set; }
        public double ColorToleranceGreen { get; set; }
        public double ColorToleranceBlue { get; set; }
    }

    /// <summary>
    /// The colour sensitivities FINE (the most sensitive), NORMAL and COARSE; NORMAL at first.
    /// The thresholds of a new set are Scale times 15, 25 and 40.
    /// </summary>
    public abstract class ColorInspectionSettings : InspectionSensitivitySettings<nqColorInspectionSetting>
    {
        protected override string DefaultKey => "NORMAL";

        protected abstract double Scale { get; }

        /// <summary>
        /// The channel tolerances of the sensitivity in use.
        /// </summary>
        public double ColorToleranceRed
        {
            get { return GetSelected(s => s.ColorToleranceRed); }
            set { SetSelected(value, s => s.ColorToleranceRed, (s, v) => s.ColorToleranceRed = v); }
        }

        public double ColorToleranceGreen
        {
            get { return GetSelected(s => s.ColorToleranceGreen); }
            set { SetSelected(value, s => s.ColorToleranceGreen, (s, v) => s.ColorToleranceGreen = v); }
        }

        public double ColorToleranceBlue
        {
            get { return GetSelected(s => s.ColorToleranceBlue); }
            set { SetSelected(value, s => s.ColorToleranceBlue, (s, v) => s.ColorToleranceBlue = v); }
        }

        protected override nqBaseInspectionSettings<nqColorInspectionSetting> CreateDefaultEntries()
        {
            return EntriesOf(new[] { "FINE", "NORMAL", "COARSE" }, key =>
                new nqColorInspectionSetting { ColorDistanceThreshold = (key == "FINE" ? 15 : key == "NORMAL" ? 25 : 40) * Scale });
        }
    }

    /// <summary>
    /// Colour sensitivities of the high resolution (fine) inspection, kept with the job.
    /// </summary>
    [StoreIn(StoreIn.Job)]
    public class HRColorInspectionSettings : ColorInspectionSettings
    {
        public override SettingsType[] Type => new[] { SettingsType.HRColorInspection };
        public override string Name => "HRColorInspection";
        protected override double Scale => 1.0;
    }

    /// <summary>
    /// Colour sensitivities of the low resolution (coarse) inspection, kept with the job.
    /// </summary>
    [StoreIn(StoreIn.Job)]
    public class LRColorInspectionSettings : ColorInspectionSettings
    {
        public override SettingsType[] Type => new[] { SettingsType.LRColorInspection };
        public override string Name => "LRColorInspection";
        protected override double Scale => 1.5;
    }
}
