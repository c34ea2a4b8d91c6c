using System.Collections.Generic;

namespace Brilato.Core
{
    /// <summary>
    /// Stripe geometry of one scan mode.
    /// </summary>
    public class nqScanModeInspectionSetting : nqBaseInspectionSetting
    {
        /// <summary>
        /// Height of one stripe on the web, in millimetres; 10 mm (100 lines of 0.1 mm) until set.
        /// </summary>
        public double PhysicalStripeHeight_mm { get; set; } = 10;

        /// <summary>
        /// Factor the stripe height is corrected by.
        /// </summary>
        public double HeightCompensationFactor { get; set; } = 1.0;

        /// <summary>
        /// Lines every stripe is moved by.
        /// </summary>
        public int GlobalStripeOffset { get; set; }

        /// <summary>
        /// Correction of the encoder pulses per stripe.
        /// </summary>
        public double EncoderStripeCorrection { get; set; }

        /// <summary>
        /// The backing bar under the web is angled; such a set-up has white balance images of
        /// its own.
        /// </summary>
        public bool BackingBarIsAngled { get; set; }

        /// <summary>
        /// Encoder pulses from the trigger to the start of a stripe.
        /// </summary>
        public int EncoderStripeOffset_pulses { get; set; }

        /// <summary>
        /// Lines each stripe camera's stripe is moved by, besides GlobalStripeOffset; a camera
        /// without an entry is not moved.
        /// </summary>
        public List<int> StripeOffsets { get; set; } = new List<int>();

        /// <summary>
        /// Gain of each stripe camera in this scan mode, in percent of its range; a camera without
        /// an entry keeps its gain.
        /// </summary>
        public List<int> DigitalGains { get; set; } = new List<int>();
    }
}
