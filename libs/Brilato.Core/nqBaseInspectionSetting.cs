namespace Brilato.Core
{
    /// <summary>
    /// An entry of an inspection settings list whose name can be shown in the operator's language.
    /// </summary>
    public class nqBaseInspectionSetting
    {
        /// <summary>
        /// True when Localization holds the names to show; otherwise the key is shown.
        /// </summary>
        public bool Localizable { get; set; }

        public nqLocalization Localization { get; set; }
    }
}
