using Brilato.Core.SystemSettings;
using JalbeNix.ServiceRegistry;
using JalbeNix.ServiceRegistry.ServiceContracts;
using TubeContracts.Configuration;

namespace Brilato.Core
{
    /// <summary>
    /// The stripe cameras as the program found and set them up: the sensor size the camera
    /// initialisation reports (GD.Settings), the AOI margins of the system settings and the white
    /// balance targets of the job (GD.Settings). It only looks them up, so it is not stored;
    /// what is its own (colour saturation, debayering, white balance divider) is kept with the
    /// job.
    /// </summary>
    [StoreIn(StoreIn.Job)]
    public class StripeCameraSettings : ObservableSettings, ISettings, IStripeCameraSettings
    {
        private int m_ColorSaturationU = 100;
        private int m_ColorSaturationV = 100;
        private bool m_UseDirectDebayering;
        private int m_WhiteBalanceShiftDivider = 1;

        public SettingsType[] Type => new[] { SettingsType.StripeCamera };

        public Settingsgroup Settingsgroup => Settingsgroup.Common;

        public string Name => "StripeCamera";

        public int StripeCameraSensorWidthPX => GD.Settings.StripeWidthPerCamera;

        public int StripeCameraSensorHeightPX => GD.Settings.CameraSensorHeightOfStripeCameras;

        /// <summary>
        /// Sensor width of all stripe cameras expected (HardwareSettings) side by side.
        /// </summary>
        public int StripeCameraSensorWidthSumPX =>
            StripeCameraSensorWidthPX * ((ServiceExtensions.Settings?[SettingsType.Hardware] as HardwareSettings)?.NumberOfStripeCamerasExpected ?? 1);

        public int AoiStartOffset
        {
            get { return GD.SystemSettings.AoiStartOffset; }
            set { SetGlobal(GD.SystemSettings.AoiStartOffset, value, v => GD.SystemSettings.AoiStartOffset = v); }
        }

        public int AoiExpansionSize
        {
            get { return GD.SystemSettings.AoiExpansionSize; }
            set { SetGlobal(GD.SystemSettings.AoiExpansionSize, value, v => GD.SystemSettings.AoiExpansionSize = v); }
        }

        public int WhiteBalRedAverage
        {
            get { return GD.Settings.WhiteBalRedAverage; }
            set { SetGlobal(GD.Settings.WhiteBalRedAverage, value, v => GD.Settings.WhiteBalRedAverage = v); }
        }

        public int WhiteBalGreenAverage
        {
            get { return GD.Settings.WhiteBalGreenAverage; }
            set { SetGlobal(GD.Settings.WhiteBalGreenAverage, value, v => GD.Settings.WhiteBalGreenAverage = v); }
        }

        public int WhiteBalBlueAverage
        {
            get { return GD.Settings.WhiteBalBlueAverage; }
            set { SetGlobal(GD.Settings.WhiteBalBlueAverage, value, v => GD.Settings.WhiteBalBlueAverage = v); }
        }

        /// <summary>
        /// True when the white balance correction is applied to the stripes (GD.Settings).
        /// </summary>
        public bool UseWhiteBalance
        {
            get { return GD.Settings.bWhiteBalance; }
            set { SetGlobal(GD.Settings.bWhiteBalance, value, v => GD.Settings.bWhiteBalance = v); }
        }

        /// <summary>
        /// Colour saturation of the stripe cameras per channel (U and V), in percent.
        /// </summary>
        public int ColorSaturationU
        {
            get { return m_ColorSaturationU; }
            set { SetValue(ref m_ColorSaturationU, value); }
        }

        public int ColorSaturationV
        {
            get { return m_ColorSaturationV; }
            set { SetValue(ref m_ColorSaturationV, value); }
        }

        /// <summary>
        /// True: the colour images are made from the raw (Bayer) images with the white balance
        /// files of the cameras; false: by the Bayer definition.
        /// </summary>
        public bool UseDirectDebayering
        {
            get { return m_UseDirectDebayering; }
            set { SetValue(ref m_UseDirectDebayering, value); }
        }

        /// <summary>
        /// Divider of the white balance correction; a change makes the correction be calculated
        /// again.
        /// </summary>
        public int WhiteBalanceShiftDivider
        {
            get { return m_WhiteBalanceShiftDivider; }
            set { SetValue(ref m_WhiteBalanceShiftDivider, value); }
        }

        /// <summary>
        /// Copies what is its own of another StripeCameraSettings; anything else is ignored.
        /// </summary>
        public void Assign(object other)
        {
            if (other is StripeCameraSettings source)
            {
                ColorSaturationU = source.ColorSaturationU;
                ColorSaturationV = source.ColorSaturationV;
                UseDirectDebayering = source.UseDirectDebayering;
                WhiteBalanceShiftDivider = source.WhiteBalanceShiftDivider;
            }
        }

        private void SetGlobal<T>(T before, T value, System.Action<T> set, [System.Runtime.CompilerServices.CallerMemberName] string propertyName = "")
        {
            if (!Equals(before, value))
            {
                set(value);
                NotifyPropertyChange(propertyName);
            }
        }
    }
}
