using System.Collections.Generic;
using System.Linq;

namespace Brilato.Core
{
    public static partial class GD
    {
        /// <summary>
        /// Settings of the loaded job.
        /// </summary>
        public static class Settings
        {
            /// <summary>
            /// Colour saturation by matrix calculation, one value per camera ID; 1.0 leaves the
            /// colours as the camera delivers them.
            /// </summary>
            public static List<double> ColorSaturationByMatrixCalculation { get; set; } = Enumerable.Repeat(1.0, StripeCameraSlots).ToList();

            /// <summary>
            /// Grey values (0 to 255) a white reference should have after white balance.
            /// </summary>
            public static int WhiteBalRedAverage { get; set; } = 128;
            public static int WhiteBalGreenAverage { get; set; } = 128;
            public static int WhiteBalBlueAverage { get; set; } = 128;

            /// <summary>
            /// True when the white balance correction is applied to the stripes.
            /// </summary>
            public static bool bWhiteBalance { get; set; }

            public static bool MirrorLeftRight { get; set; }
            public static bool MirrorUpDown { get; set; }

            /// <summary>
            /// Stripe geometry of the scan mode in use.
            /// </summary>
            public static nqScanModeInspectionSetting ScanModeInspectionSetting { get; set; } = new nqScanModeInspectionSetting();
        }
    }
}
