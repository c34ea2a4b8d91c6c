using JalbeNix.ServiceRegistry;
using JalbeNix.ServiceRegistry.ServiceContracts;
using TubeContracts.Configuration;

namespace Brilato.Core.SystemSettings
{
    /// <summary>
    /// Options of the comparison of the reference against its PDF files, kept with the system. A
    /// barcode read names the PDF file: BarcodeFormat is a regular expression replaced by
    /// BarcodeSubstitution, the result taken inside PdfDirectory.
    /// </summary>
    [StoreIn(StoreIn.System)]
    public class PdfComparisonConfiguration : ISettings, IPdfComparisonConfiguration
    {
        public SettingsType[] Type => new[] { SettingsType.PdfComparison };

        public Settingsgroup Settingsgroup => Settingsgroup.PDFValidation;

        public string Name => "PdfComparison";

        public string BarcodeFormat { get; set; } = string.Empty;

        /// <summary>
        /// A barcode as the reader gives it, to try BarcodeFormat on.
        /// </summary>
        public string BarcodeSample { get; set; } = string.Empty;

        public string BarcodeSubstitution { get; set; } = string.Empty;

        public bool LoadFromBarcode { get; set; }

        /// <summary>
        /// Loading from a barcode is chosen and a format and a folder to resolve it with are set.
        /// </summary>
        public bool CanLoadFromBarcode => LoadFromBarcode && !string.IsNullOrWhiteSpace(BarcodeFormat) && !string.IsNullOrWhiteSpace(PdfDirectory);

        public bool BarcodeReaderAvailable { get; set; }

        /// <summary>
        /// The inspection may start without the reference compared against its PDF.
        /// </summary>
        public bool InspectionWithoutComparison { get; set; } = true;

        public bool OpenComparisonAutomatically { get; set; }

        public string PdfDirectory { get; set; } = string.Empty;

        /// <summary>
        /// Folder of the comparison reports; empty: the folder of the roll.
        /// </summary>
        public string ReportDirectory { get; set; } = string.Empty;

        public bool ShowConfirmationMessage { get; set; } = true;

        /// <summary>
        /// The operator confirms a comparison's result, and may validate the reference more than
        /// once.
        /// </summary>
        public bool ConfirmationRequired { get; set; }

        public bool MultipleValidationsAllowed { get; set; }

        /// <summary>
        /// True when the reference can be compared against its PDF: the comparison is licensed
        /// and the job names PDF files (the reference validation service, once initialized).
        /// </summary>
        public bool IsEnabled()
        {
            var licenseService = ServiceExtensions.Services[ServiceType.LicenseService] as ILicenseService;
            var validationService = ServiceExtensions.Services[ServiceType.ReferenceValidation] as IReferenceValidationService;
            return licenseService != null && licenseService.IsLicenseFeatureEnabled(Licenses.PdfComparison) &&
                validationService != null && validationService.Initialized &&
                validationService.PdfFiles != null && validationService.PdfFiles.Length > 0;
        }

        /// <summary>
        /// True when the reference is to be compared against its PDF before the inspection starts:
        /// the comparison is possible and opens automatically or is required.
        /// </summary>
        public bool ShowInspectionWindow()
        {
            return IsEnabled() && (OpenComparisonAutomatically || !InspectionWithoutComparison);
        }

        /// <summary>
        /// True when the inspection may start: it may without a comparison, no comparison is
        /// possible, or the reference has been compared (the validation service holds its
        /// validated view).
        /// </summary>
        public bool IsInspectionAllowed()
        {
            var validationService = ServiceExtensions.Services[ServiceType.ReferenceValidation] as IReferenceValidationService;
            return InspectionWithoutComparison || !IsEnabled() || validationService?.ValidatedView != null;
        }

        /// <summary>
        /// Copies the values of another PdfComparisonConfiguration; anything else is ignored.
        /// </summary>
        public void Assign(object other)
        {
            if (other is PdfComparisonConfiguration source)
            {
                BarcodeFormat = source.BarcodeFormat;
                BarcodeSample = source.BarcodeSample;
                BarcodeSubstitution = source.BarcodeSubstitution;
                LoadFromBarcode = source.LoadFromBarcode;
                BarcodeReaderAvailable = source.BarcodeReaderAvailable;
                InspectionWithoutComparison = source.InspectionWithoutComparison;
                OpenComparisonAutomatically = source.OpenComparisonAutomatically;
                PdfDirectory = source.PdfDirectory;
                ReportDirectory = source.ReportDirectory;
                ShowConfirmationMessage = source.ShowConfirmationMessage;
                ConfirmationRequired = source.ConfirmationRequired;
                MultipleValidationsAllowed = source.MultipleValidationsAllowed;
            }
        }
    }
}
