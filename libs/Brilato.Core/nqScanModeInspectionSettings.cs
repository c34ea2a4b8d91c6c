namespace Brilato.Core
{
    /// <summary>
    /// The scan modes ("REFLECTIVE", ...) by name, written to the scan mode inspection settings
    /// file.
    /// </summary>
    public class nqScanModeInspectionSettings : nqBaseInspectionSettings<nqScanModeInspectionSetting>
    {
    }
}
