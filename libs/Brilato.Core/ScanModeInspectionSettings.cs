using System;
using System.Collections.Generic;
using System.Linq;
using Brilato.Core.SystemSettings;
using JalbeNix.ServiceRegistry.ServiceContracts;
using TubeContracts.Configuration;

namespace Brilato.Core
{
    /// <summary>
    /// The scan mode in use, kept with the job. The scan modes themselves ("REFLECTIVE", ...)
    /// are those of the job's settings (GD.Settings.mScanModeInspectionSettings), listed here by
    /// key with Where; choosing one makes it GD.Settings.ScanModeInspectionSetting, whose stripe geometry
    /// the cameras are set up with. Every property of the geometry changes with the choice, so a
    /// change is announced for all of them (a null property name) after SelectedSettingsKey. It is
    /// no collection itself, so the settings service stores it as its choice.
    /// </summary>
    [StoreIn(StoreIn.Job)]
    public class ScanModeInspectionSettings : ObservableSettings, ISettings, IScanModeInspectionSetting
    {
        private string m_SelectedSettingsKey = string.Empty;

        public SettingsType[] Type => new[] { SettingsType.ScanModeInspection };

        public Settingsgroup Settingsgroup => Settingsgroup.Inspection;

        public string Name => "ScanModeInspection";

        /// <summary>
        /// Only a scan mode of the job can be chosen (the key's case is ignored); another key leaves
        /// the choice as it is.
        /// </summary>
        public string SelectedSettingsKey
        {
            get { return m_SelectedSettingsKey; }
            set
            {
                string key = Modes.Keys.FirstOrDefault(k => string.Equals(k, value, StringComparison.OrdinalIgnoreCase));
                if (key == null)
                {
                    return;
                }
                GD.Settings.ScanModeInspectionSetting = Modes[key];
                if (SetValue(ref m_SelectedSettingsKey, key))
                {
                    NotifyPropertyChange((string)null);
                }
            }
        }

        private static nqScanModeInspectionSetting Selected => GD.Settings.ScanModeInspectionSetting ?? new nqScanModeInspectionSetting();

        /// <summary>
        /// Camera lines of one stripe: its physical height, corrected by the height compensation
        /// factor, over the millimetres per line; at least one.
        /// </summary>
        public int CameraStripeHeight_lines
        {
            get
            {
                double lines = Selected.PhysicalStripeHeight_mm * Selected.HeightCompensationFactor / GD.Settings.CameraResolution_mm;
                return Math.Max(1, (int)Math.Round(lines));
            }
        }

        public int StripeCamera_EncoderStripeOffset_pulses => Selected.EncoderStripeOffset_pulses;

        /// <summary>
        /// Encoder pulses of a stripe with its offset, one pulse per camera line: the stripe's
        /// lines, the encoder correction (rounded) and the offset.
        /// </summary>
        public int StripeCamera_EncoderStripeHeightWithOffset_pulses =>
            CameraStripeHeight_lines + (int)Math.Round(Selected.EncoderStripeCorrection) + Selected.EncoderStripeOffset_pulses;

        public int GlobalStripeOffset => Selected.GlobalStripeOffset;

        public bool BackingBarIsAngled => Selected.BackingBarIsAngled;

        public int StripeWidthTotalNumberOfUsedPixels => GD.Settings.StripeWidthTotalNumberOfUsedPixels;

        /// <summary>
        /// True while the scan mode in use has a stripe to take (a physical height above zero).
        /// </summary>
        public bool Acquire => Selected.PhysicalStripeHeight_mm > 0;

        /// <summary>
        /// The stripe offset of every stripe camera slot; zero where the scan mode has none.
        /// </summary>
        public int[] StripeOffsetArray()
        {
            var offsets = new int[GD.StripeCameraSlots];
            List<int> given = Selected.StripeOffsets ?? new List<int>();
            for (int i = 0; i < offsets.Length && i < given.Count; i++)
            {
                offsets[i] = given[i];
            }
            return offsets;
        }

        /// <summary>
        /// The scan modes of the job (key and stripe geometry) that match.
        /// </summary>
        public IEnumerable<KeyValuePair<string, nqScanModeInspectionSetting>> Where(Func<KeyValuePair<string, nqScanModeInspectionSetting>, bool> predicate)
        {
            return Modes.Where(predicate).ToList();
        }

        /// <summary>
        /// Copies the choice of another ScanModeInspectionSettings; anything else is ignored.
        /// </summary>
        public void Assign(object other)
        {
            if (other is ScanModeInspectionSettings source)
            {
                SelectedSettingsKey = source.SelectedSettingsKey;
            }
        }

        private static nqScanModeInspectionSettings Modes
        {
            get
            {
                if (GD.Settings.mScanModeInspectionSettings == null)
                {
                    GD.Settings.mScanModeInspectionSettings = new nqScanModeInspectionSettings();
                }
                return GD.Settings.mScanModeInspectionSettings;
            }
        }
    }
}
