using JalbeNix.ServiceRegistry.ServiceContracts;
using TubeContracts.Configuration;

namespace Brilato.Core
{
    /// <summary>
    /// The stripe cameras as the program found and set them up: the sensor size the camera
    /// initialisation reports (GD.Settings), the AOI margins of the system settings and the white
    /// balance targets of the job (GD.Settings). It only looks them up, so it is not stored.
    /// </summary>
    public class StripeCameraSettings : ISettings, IStripeCameraSettings
    {
        public SettingsType[] Type => new[] { SettingsType.StripeCamera };

        public Settingsgroup Settingsgroup => Settingsgroup.Common;

        public string Name => "StripeCamera";

        public int StripeCameraSensorWidthPX => GD.Settings.StripeWidthPerCamera;

        public int StripeCameraSensorHeightPX => GD.Settings.CameraSensorHeightOfStripeCameras;

        public int AoiStartOffset => GD.SystemSettings.AoiStartOffset;

        public int AoiExpansionSize => GD.SystemSettings.AoiExpansionSize;

        public int WhiteBalRedAverage => GD.Settings.WhiteBalRedAverage;

        public int WhiteBalGreenAverage => GD.Settings.WhiteBalGreenAverage;

        public int WhiteBalBlueAverage => GD.Settings.WhiteBalBlueAverage;

        /// <summary>
        /// Holds nothing of its own to copy.
        /// </summary>
        public void Assign(object other)
        {
        }
    }
}
