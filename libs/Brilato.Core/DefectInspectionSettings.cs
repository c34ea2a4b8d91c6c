using JalbeNix.ServiceRegistry.ServiceContracts;

namespace Brilato.Core
{
    /// <summary>
    /// One defect size: the smallest defect (width and height in pixels of the inspected image)
    /// that is reported.
    /// </summary>
    public class nqDefectInspectionSetting : nqBaseInspectionSetting
    {
        public int MinWidth { get; set; }
        public int MinHeight { get; set; }
    }

    /// <summary>
    /// The defect sizes LARGE, MEDIUM and SMALL (the most sensitive); MEDIUM at first. A new
    /// set reports defects from 12, 6 and 3 pixels on.
    /// </summary>
    public abstract class DefectInspectionSettings : InspectionSensitivitySettings<nqDefectInspectionSetting>
    {
        protected override string DefaultKey => "MEDIUM";

        protected override nqBaseInspectionSettings<nqDefectInspectionSetting> CreateDefaultEntries()
        {
            return EntriesOf(new[] { "LARGE", "MEDIUM", "SMALL" }, key =>
            {
                int size = key == "LARGE" ? 12 : key == "MEDIUM" ? 6 : 3;
                return new nqDefectInspectionSetting { MinWidth = size, MinHeight = size };
            });
        }
    }

    /// <summary>
    /// Defect sizes of the primary zone of the high resolution inspection, kept with the job.
    /// </summary>
    [StoreIn(StoreIn.Job)]
    public class HRDefectInspectionSettings : DefectInspectionSettings
    {
        public override SettingsType[] Type => new[] { SettingsType.HRDefectInspection };
        public override string Name => "HRDefectInspection";
    }

    /// <summary>
    /// Defect sizes of the matrix zones of the high resolution inspection, kept with the job.
    /// </summary>
    [StoreIn(StoreIn.Job)]
    public class HRDefectInspectionMatrixSettings : DefectInspectionSettings
    {
        public override SettingsType[] Type => new[] { SettingsType.HRDefectInspectionMatrix };
        public override string Name => "HRDefectInspectionMatrix";
    }

    /// <summary>
    /// Defect sizes of the secondary zones of the high resolution inspection, kept with the job.
    /// </summary>
    [StoreIn(StoreIn.Job)]
    public class HRDefectInspectionSecondarySettings : DefectInspectionSettings
    {
        public override SettingsType[] Type => new[] { SettingsType.HRDefectInspectionSecondary };
        public override string Name => "HRDefectInspectionSecondary";
    }

    /// <summary>
    /// Defect sizes of the primary zone while clear labels are inspected, kept with the job.
    /// </summary>
    [StoreIn(StoreIn.Job)]
    public class HRDefectInspectionClearLabelSettings : DefectInspectionSettings
    {
        public override SettingsType[] Type => new[] { SettingsType.HRDefectInspectionClearLabel };
        public override string Name => "HRDefectInspectionClearLabel";
    }

    /// <summary>
    /// Defect sizes of the low resolution (coarse) inspection, kept with the job.
    /// </summary>
    [StoreIn(StoreIn.Job)]
    public class LRDefectInspectionSettings : DefectInspectionSettings
    {
        public override SettingsType[] Type => new[] { SettingsType.LRDefectInspection };
        public override string Name => "LRDefectInspection";
    }
}
