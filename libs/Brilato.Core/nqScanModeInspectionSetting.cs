namespace Brilato.Core
{
    /// <summary>
    /// Stripe geometry of one scan mode.
    /// </summary>
    public class nqScanModeInspectionSetting
    {
        /// <summary>
        /// The backing bar under the web is angled; such a set-up has white balance images of
        /// its own.
        /// </summary>
        public bool BackingBarIsAngled { get; set; }
    }
}
