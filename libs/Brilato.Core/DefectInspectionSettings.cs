using JalbeNix.ServiceRegistry.ServiceContracts;
using TubeContracts.Configuration;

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

        /// <summary>
        /// Length of a splash (a run of defective pixels along the web) that counts as a defect, and across.
        /// </summary>
        public int SplashLength { get; set; }
        public int SplashLengthX { get; set; }

        /// <summary>
        /// Share of defective pixels in the defect's rectangle from which it counts.
        /// </summary>
        public int MinDensityInPercent { get; set; }

        /// <summary>
        /// The low resolution inspection: within SearchRadius so many defects (DefectsInRadius) make a defect, on a grid of GridX by GridY pixels.
        /// </summary>
        public int SearchRadius { get; set; }
        public int DefectsInRadius { get; set; }
        public int GridX { get; set; }
        public int GridY { get; set; }

        /// <summary>
        /// Morphology of the defect image: opening and "snow" removal, their loops and neighbourhoods.
        /// </summary>
        public int OpenLoops { get; set; }
        public int OpenNeighbourhood { get; set; }
        public int SnowLoops { get; set; }
        public int SnowNeighbourhood { get; set; }
    }

    /// <summary>
    /// The defect sizes LARGE, MEDIUM and SMALL (the most sensitive); MEDIUM at first. A new
    /// set reports defects from 12, 6 and 3 pixels on.
    /// </summary>
    public abstract class DefectInspectionSettings : InspectionSensitivitySettings<nqDefectInspectionSetting>, IHRDefectInspectionRecipe
    {
        protected override string DefaultKey => "MEDIUM";

        /// <summary>
        /// The values of the defect size in use.
        /// </summary>
        public int MinWidth
        {
            get { return GetSelected(s => s.MinWidth); }
            set { SetSelected(value, s => s.MinWidth, (s, v) => s.MinWidth = v); }
        }

        public int MinHeight
        {
            get { return GetSelected(s => s.MinHeight); }
            set { SetSelected(value, s => s.MinHeight, (s, v) => s.MinHeight = v); }
        }

        public int SplashLength
        {
            get { return GetSelected(s => s.SplashLength); }
            set { SetSelected(value, s => s.SplashLength, (s, v) => s.SplashLength = v); }
        }

        public int SplashLengthX
        {
            get { return GetSelected(s => s.SplashLengthX); }
            set { SetSelected(value, s => s.SplashLengthX, (s, v) => s.SplashLengthX = v); }
        }

        public int MinDensityInPercent
        {
            get { return GetSelected(s => s.MinDensityInPercent); }
            set { SetSelected(value, s => s.MinDensityInPercent, (s, v) => s.MinDensityInPercent = v); }
        }

        public int SearchRadius
        {
            get { return GetSelected(s => s.SearchRadius); }
            set { SetSelected(value, s => s.SearchRadius, (s, v) => s.SearchRadius = v); }
        }

        public int DefectsInRadius
        {
            get { return GetSelected(s => s.DefectsInRadius); }
            set { SetSelected(value, s => s.DefectsInRadius, (s, v) => s.DefectsInRadius = v); }
        }

        public int GridX
        {
            get { return GetSelected(s => s.GridX); }
            set { SetSelected(value, s => s.GridX, (s, v) => s.GridX = v); }
        }

        public int GridY
        {
            get { return GetSelected(s => s.GridY); }
            set { SetSelected(value, s => s.GridY, (s, v) => s.GridY = v); }
        }

        public int OpenLoops
        {
            get { return GetSelected(s => s.OpenLoops); }
            set { SetSelected(value, s => s.OpenLoops, (s, v) => s.OpenLoops = v); }
        }

        public int OpenNeighbourhood
        {
            get { return GetSelected(s => s.OpenNeighbourhood); }
            set { SetSelected(value, s => s.OpenNeighbourhood, (s, v) => s.OpenNeighbourhood = v); }
        }

        public int SnowLoops
        {
            get { return GetSelected(s => s.SnowLoops); }
            set { SetSelected(value, s => s.SnowLoops, (s, v) => s.SnowLoops = v); }
        }

        public int SnowNeighbourhood
        {
            get { return GetSelected(s => s.SnowNeighbourhood); }
            set { SetSelected(value, s => s.SnowNeighbourhood, (s, v) => s.SnowNeighbourhood = v); }
        }

        /// <summary>
        /// Sets the defect size of that key back to its values in a new set.
        /// </summary>
        public void SetRecipeDefaultValues(string recipeKey)
        {
            string key = recipeKey?.ToUpperInvariant();
            if (key != null && CreateDefaultEntries().TryGetValue(key, out nqDefectInspectionSetting defaults))
            {
                Entries[key] = defaults;
                NotifyPropertyChange(nameof(Entries));
            }
        }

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
    public class HRDefectInspectionSettings : DefectInspectionSettings, nqHRDefectInspectionSetting
    {
        public override SettingsType[] Type => new[] { SettingsType.HRDefectInspection };
        public override string Name => "HRDefectInspection";

        /// <summary>
        /// Follows the operator's acceptance of the advanced defect inspection settings
        /// (IEnhancedZoneInspectionService): the set then announces its entries anew, so their
        /// users take them up. It attaches once, however often it is called.
        /// </summary>
        public void AssignHandler()
        {
            if (JalbeNix.ServiceRegistry.ServiceExtensions.Services?[JalbeNix.ServiceRegistry.ServiceType.EnhancedZoneInspection] is IEnhancedZoneInspectionService service)
            {
                service.AdvancedDefectInspectionSettingsAccepted -= OnAdvancedDefectInspectionSettingsAccepted;
                service.AdvancedDefectInspectionSettingsAccepted += OnAdvancedDefectInspectionSettingsAccepted;
            }
        }

        private void OnAdvancedDefectInspectionSettingsAccepted()
        {
            NotifyPropertyChange(nameof(Entries));
        }

        private bool m_CoupledFiltering;

        /// <summary>
        /// True: a blob is a defect only when it is both wide and high enough (for every zone);
        /// false: when it is either.
        /// </summary>
        public bool CoupledFiltering
        {
            get { return m_CoupledFiltering; }
            set { SetValue(ref m_CoupledFiltering, value); }
        }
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
