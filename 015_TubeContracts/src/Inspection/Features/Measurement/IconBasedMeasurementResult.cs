using System.Drawing;
using System.Globalization;

namespace TubeContracts.Inspection.Features.Measurement
{
    /// <summary>
    /// Result of registering the reference patch of one reticle (its icon) in the live image: how
    /// well it matched, how far it was found from its reference position and where it was searched.
    /// </summary>
    public class IconBasedMeasurementResult : IIconBasedMeasurementResult
    {
        /// <summary>
        /// Normalised cross correlation of the best match, -1 to 1.
        /// </summary>
        public double RegistrationQuality { get; set; }

        /// <summary>
        /// Whole-pixel offset of the best match from the reference position, in millimetres.
        /// </summary>
        public double RegistrationOffsetInMillimeter { get; set; }

        /// <summary>
        /// Sub-pixel refinement of the match around the whole-pixel offset, in millimetres.
        /// </summary>
        public double UpsamplingOffsetInMillimeter { get; set; }

        public double TotalOffsetInMillimeter { get; set; }

        public bool RegistrationOffsetOK { get; set; }

        public bool RegistrationQualityOK { get; set; }

        /// <summary>
        /// Area of the live image the icon was searched in.
        /// </summary>
        public Rectangle Roi { get; set; }

        public bool InUse { get; set; }

        /// <summary>
        /// The measuring direction as an arrow: "↕" vertical, "↔" horizontal.
        /// </summary>
        public string StringDirection => IsVertical ? "↕" : "↔";

        public bool IsVertical { get; set; }

        /// <summary>
        /// Example: "↕ quality 0.93 (ok), offset +0.120 mm (registration +0.100, upsampling
        /// +0.020, ok)".
        /// </summary>
        public override string ToString()
        {
            return string.Format(CultureInfo.InvariantCulture,
                "{0} quality {1:0.00} ({2}), offset {3:+0.000;-0.000;0.000} mm (registration {4:+0.000;-0.000;0.000}, upsampling {5:+0.000;-0.000;0.000}, {6})",
                StringDirection, RegistrationQuality, RegistrationQualityOK ? "ok" : "too bad", TotalOffsetInMillimeter,
                RegistrationOffsetInMillimeter, UpsamplingOffsetInMillimeter, RegistrationOffsetOK ? "ok" : "out of range");
        }
    }
}
