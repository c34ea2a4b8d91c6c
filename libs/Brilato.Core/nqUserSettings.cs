using System.Collections.Generic;
using System.Linq;
using System.Xml.Serialization;

namespace Brilato.Core
{
    /// <summary>
    /// Settings of the loaded job (GD.Settings), written to the user settings file of the job or
    /// configuration folder. The web viewing and scan mode settings stand in files of their own.
    /// </summary>
    public class nqUserSettings
    {
        /// <summary>
        /// Colour saturation by matrix calculation, one value per camera ID; 1.0 leaves the
        /// colours as the camera delivers them.
        /// </summary>
        public List<double> ColorSaturationByMatrixCalculation { get; set; } = Enumerable.Repeat(1.0, GD.StripeCameraSlots).ToList();

        /// <summary>
        /// Grey values (0 to 255) a white reference should have after white balance.
        /// </summary>
        public int WhiteBalRedAverage { get; set; } = 128;
        public int WhiteBalGreenAverage { get; set; } = 128;
        public int WhiteBalBlueAverage { get; set; } = 128;

        /// <summary>
        /// True when the white balance correction is applied to the stripes.
        /// </summary>
        public bool bWhiteBalance { get; set; }

        /// <summary>
        /// Mirroring of the stripe images in use, taken from the web viewing setting in use.
        /// </summary>
        [XmlIgnore]
        public bool MirrorLeftRight { get; set; }
        [XmlIgnore]
        public bool MirrorUpDown { get; set; }

        /// <summary>
        /// The ways of viewing the web ("NORMAL", ...): mirroring, rotation, encoder direction.
        /// </summary>
        [XmlIgnore]
        public nqWebViewingSettings mWebViewingSettings { get; set; } = new nqWebViewingSettings();

        /// <summary>
        /// The scan modes ("REFLECTIVE", ...) with their stripe geometry.
        /// </summary>
        [XmlIgnore]
        public nqScanModeInspectionSettings mScanModeInspectionSettings { get; set; } = new nqScanModeInspectionSettings();

        /// <summary>
        /// Stripe geometry of the scan mode in use.
        /// </summary>
        [XmlIgnore]
        public nqScanModeInspectionSetting ScanModeInspectionSetting { get; set; } = new nqScanModeInspectionSetting();
    }
}
