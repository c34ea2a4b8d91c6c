using System;
using System.Collections.Generic;
using System.Linq;
using Brilato.Core.SystemSettings;
using JalbeNix.ServiceRegistry.ServiceContracts;
using TubeContracts.Configuration;
using TubeStorage.Xml;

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
        private int m_PlacementOffset_mm;
        private bool m_MinimizeStripeWidth;
        [XmlSerializeNonPublic]
        private List<int> m_LeftPaddings = new List<int>();
        [XmlSerializeNonPublic]
        private List<int> m_UsedPixels = new List<int>();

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

        public int StripeCamera_EncoderStripeOffset_pulses
        {
            get { return Selected.EncoderStripeOffset_pulses; }
            set { SetSelected(Selected.EncoderStripeOffset_pulses, value, v => Selected.EncoderStripeOffset_pulses = (int)v); }
        }

        /// <summary>
        /// Encoder pulses of a stripe with its offset, one pulse per camera line: the stripe's
        /// lines, the encoder correction (rounded) and the offset.
        /// </summary>
        public int StripeCamera_EncoderStripeHeightWithOffset_pulses =>
            CameraStripeHeight_lines + (int)Math.Round(Selected.EncoderStripeCorrection) + Selected.EncoderStripeOffset_pulses;

        public int GlobalStripeOffset
        {
            get { return Selected.GlobalStripeOffset; }
            set { SetSelected(Selected.GlobalStripeOffset, value, v => Selected.GlobalStripeOffset = (int)v); }
        }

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
        /// Height of the stripe on the web of the scan mode in use, in millimetres.
        /// </summary>
        public double PhysicalStripeHeight_mm
        {
            get { return Selected.PhysicalStripeHeight_mm; }
            set { SetSelected(Selected.PhysicalStripeHeight_mm, value, v => Selected.PhysicalStripeHeight_mm = v); }
        }

        /// <summary>
        /// Factor the physical stripe height is corrected by for the cameras.
        /// </summary>
        public double HeightCompensationFactor
        {
            get { return Selected.HeightCompensationFactor; }
            set { SetSelected(Selected.HeightCompensationFactor, value, v => Selected.HeightCompensationFactor = v); }
        }

        /// <summary>
        /// The physical stripe height corrected by the height compensation factor, in millimetres.
        /// </summary>
        public double CameraCorrectedStripeHeight_mm => Selected.PhysicalStripeHeight_mm * Selected.HeightCompensationFactor;

        /// <summary>
        /// Millimetres of web of a stripe with its offset (its encoder pulses, one per camera line).
        /// </summary>
        public double StripeCamera_EncoderStripeHeightWithOffset_mm_per_stripe =>
            StripeCamera_EncoderStripeHeightWithOffset_pulses * GD.Settings.CameraResolution_mm;

        /// <summary>
        /// Offset of the placement (the signals) along the web, in millimetres.
        /// </summary>
        public int PlacementOffset_mm
        {
            get { return m_PlacementOffset_mm; }
            set { SetValue(ref m_PlacementOffset_mm, value); }
        }

        /// <summary>
        /// True: each camera takes only its used pixels (the paddings cut off); false: the whole
        /// sensor width.
        /// </summary>
        public bool MinimizeStripeWidth
        {
            get { return m_MinimizeStripeWidth; }
            set { SetValue(ref m_MinimizeStripeWidth, value); }
        }

        /// <summary>
        /// Pixels left out at the left of each stripe camera slot's sensor.
        /// </summary>
        public int[] LeftPaddings => Enumerable.Range(0, GD.StripeCameraSlots).Select(i => ValueAt(m_LeftPaddings, i, 0)).ToArray();

        /// <summary>
        /// Pixels in use of each stripe camera slot's sensor after its left padding; the sensor
        /// width while none is set.
        /// </summary>
        public int[] StripeWidthNumberOfUsedPixels =>
            Enumerable.Range(0, GD.StripeCameraSlots).Select(i => ValueAt(m_UsedPixels, i, GD.Settings.StripeWidthPerCamera)).ToArray();

        /// <summary>
        /// Sets the left padding and the used pixels of one stripe camera (zero-based).
        /// </summary>
        public void SetPadding(int camera, int leftPadding, int numberOfUsedPixels)
        {
            SetAt(m_LeftPaddings, camera, leftPadding, 0);
            SetAt(m_UsedPixels, camera, numberOfUsedPixels, GD.Settings.StripeWidthPerCamera);
            NotifyPropertyChange(nameof(LeftPaddings));
            NotifyPropertyChange(nameof(StripeWidthNumberOfUsedPixels));
        }

        /// <summary>
        /// Where the stripe image shows the traversing camera's sync LEDs, by LED: across (pixels
        /// from the left) and along (lines from the middle of the stripe), as the system settings
        /// hold them (TraversingCameraConfiguration.SyncLeds). The arrays are the stored ones, so
        /// writing an element changes the setting.
        /// </summary>
        public int[] TraversingCameraSyncLedOffsetX => GD.SystemSettings.TraversingCameraConfiguration.SyncLeds.LedX;
        public int[] TraversingCameraSyncLedOffsetY => GD.SystemSettings.TraversingCameraConfiguration.SyncLeds.LedY;

        /// <summary>
        /// The keys of the scan modes with the names to show.
        /// </summary>
        public static IEnumerable<KeyValuePair<string, string>> GetLocalizedKeyNamesRange(IEnumerable<KeyValuePair<string, nqScanModeInspectionSetting>> entries)
        {
            return nqBaseInspectionSettings<nqScanModeInspectionSetting>.GetLocalizedKeyNamesRange(entries);
        }

        private void SetSelected(double before, double value, Action<double> set, [System.Runtime.CompilerServices.CallerMemberName] string propertyName = "")
        {
            if (before != value)
            {
                set(value);
                NotifyPropertyChange(propertyName);
            }
        }

        private static int ValueAt(List<int> values, int index, int unset) => index < values.Count ? values[index] : unset;

        private static void SetAt(List<int> values, int index, int value, int unset)
        {
            while (values.Count <= index)
            {
                values.Add(unset);
            }
            values[index] = value;
        }

        /// <summary>
        /// Copies the choice of another ScanModeInspectionSettings; anything else is ignored.
        /// </summary>
        public void Assign(object other)
        {
            if (other is ScanModeInspectionSettings source)
            {
                SelectedSettingsKey = source.SelectedSettingsKey;
                PlacementOffset_mm = source.PlacementOffset_mm;
                MinimizeStripeWidth = source.MinimizeStripeWidth;
                m_LeftPaddings = new List<int>(source.m_LeftPaddings);
                m_UsedPixels = new List<int>(source.m_UsedPixels);
            }
        }

        /// <summary>
        /// Largest stripe height with offset, in encoder pulses, that the IO controller takes: it
        /// is sent less two in one byte (I2cIOControl.SetPhysicalStripeHeight).
        /// </summary>
        public const int MaxEncoderStripeHeightWithOffset_pulses = byte.MaxValue + 2;

        /// <summary>
        /// The physical stripe height the cameras really take: the whole camera lines of the
        /// stripe back in millimetres of the web.
        /// </summary>
        public double CameraPhysicalStripeHeight_mm => CameraStripeHeight_lines * GD.Settings.CameraResolution_mm / Selected.HeightCompensationFactor;

        /// <summary>
        /// The factor millimetres along the web are corrected by when they are turned into camera
        /// lines (the height compensation factor of the scan mode in use).
        /// </summary>
        public double StripeCamera_StaticStripeCorrectionFactor => Selected.HeightCompensationFactor;

        /// <summary>
        /// The physical stripe height, at most the largest whose encoder pulses with the offset
        /// the IO controller takes.
        /// </summary>
        public double LimitPhysicalStripeHeight(double physicalStripeHeight_mm)
        {
            int maxLines = MaxEncoderStripeHeightWithOffset_pulses - (int)Math.Round(Selected.EncoderStripeCorrection) - Selected.EncoderStripeOffset_pulses;
            return Math.Min(physicalStripeHeight_mm, maxLines * GD.Settings.CameraResolution_mm / Selected.HeightCompensationFactor);
        }

        /// <summary>
        /// The encoder offset, at most the largest that keeps the stripe height with offset within
        /// what the IO controller takes.
        /// </summary>
        public int LimitEncoderOffsetPulses(int encoderStripeOffset_pulses)
        {
            return Math.Min(encoderStripeOffset_pulses, MaxEncoderStripeHeightWithOffset_pulses - CameraStripeHeight_lines - (int)Math.Round(Selected.EncoderStripeCorrection));
        }

        /// <summary>
        /// The stripe offset of one stripe camera (zero-based) in the scan mode in use.
        /// </summary>
        public int GetStripeOffset(int camera) => StripeOffsetArray()[camera];

        public void SetStripeOffset(int camera, int offset)
        {
            SetAt(Selected.StripeOffsets, camera, offset, 0);
            NotifyPropertyChange(nameof(nqScanModeInspectionSetting.StripeOffsets));
        }

        /// <summary>
        /// The digital gain of one stripe camera (zero-based) in the scan mode in use, in percent;
        /// zero while it has none.
        /// </summary>
        public double GetDigitalGain(int camera) => ValueAt(Selected.DigitalGains, camera, 0);

        public void SetDigitalGain(int camera, double gain)
        {
            SetAt(Selected.DigitalGains, camera, (int)Math.Round(gain), 0);
            NotifyPropertyChange(nameof(nqScanModeInspectionSetting.DigitalGains));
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
