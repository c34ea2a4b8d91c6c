/*
 * Read-only PDF comparison options: barcode format, sample and substitution strings, PDF and
 * report directories, and switches for loading, automatic opening and confirmation.
 */
namespace TubeContracts.Configuration
{
    public interface IPdfComparisonConfiguration
    {
        string BarcodeFormat { get; }
        string BarcodeSample { get; }
        string BarcodeSubstitution { get; }
        bool CanLoadFromBarcode { get; }
        bool InspectionWithoutComparison { get; }
        bool LoadFromBarcode { get; }
        bool OpenComparisonAutomatically { get; }
        string PdfDirectory { get; }
        string ReportDirectory { get; }
        bool ShowConfirmationMessage { get; }
        bool BarcodeReaderAvailable { get; }
    }
}
