/*
 * License queries per feature: whether a feature is enabled, its kind of license and the days
 * left, plus the license's customer, project, serial and ID data.
 */
using JalbeNix.ServiceRegistry.Exceptions;

namespace JalbeNix.ServiceRegistry.ServiceContracts
{
    /// <summary>
    /// Invalid and ValidUntil are second names for Disabled and WithExpirationDate, with the same
    /// values, so comparing either name gives the same result.
    /// </summary>
    public enum LicenseType
    {
        Disabled = 0,
        NeverExpires = 1,
        WithExpirationDate = 2,
        Invalid = Disabled,
        ValidUntil = WithExpirationDate
    }

    /// <summary>
    /// Every feature has an explicit number, so adding or reordering members leaves the existing
    /// values as they are.
    /// </summary>
    public enum Licenses
    {
        /// <summary>
        /// WebMonitoring is 0; the numbers run without gaps up to MultiMonitorSupport at 69.
        /// </summary>
        WebMonitoring = 0,
        CoarseInspection = 1,
        FineInspectionAndMaskEditor = 2,
        PlacementQueueAndDefectQueueWindow = 3,
        JobManagement = 4,
        ReportManagement = 5,
        DynamicRollMap = 6,
        SnapshotRecording = 7,
        SpeedStrobe = 8,
        DistanceMonitoring = 9,
        EagleViewLiveMonitor = 10,
        PdfComparison = 11,
        QLinkPress = 12,
        QLinkRewinder = 13,
        QLinkViewer = 14,
        QLinkArchiver = 15,
        QLinkMakeViewableRolls = 16,
        QLinkMakeEditableRolls = 17,
        QLinkEditor = 18,
        FastCut = 19,
        ControlLamp = 20,
        CounterEnable = 21,
        DefectControl = 22,
        DefectQueue = 23,
        DefectQueuePharma = 24,
        EdgeProcessing = 25,
        ExactLengthDetection = 26,
        FocusTouch = 27,
        FunctionalityQLink = 28,
        HandScan = 29,
        HighResInspection = 30,
        IndividualJobSettings = 31,
        Inspection = 32,
        JobBarcodeSettings = 33,
        JobPdfSettings = 34,
        LaneDetection = 35,
        LineInspectFax = 36,
        LowResInspection = 37,
        MultiLane = 38,
        NycamP1000 = 39,
        OnlineRecipes = 40,
        P5mm = 41,
        PDF = 42,
        PDFCreationTotalCounter = 43,
        PDFImport = 44,
        PDF_Reporting = 45,
        PlacementReelLicense = 46,
        QInspectorRewindExternal = 47,
        QLink = 48,
        QLinkInterfaceV3 = 49,
        QLinkLicense = 50,
        QLinkMasterLicense = 51,
        QLinkReader = 52,
        QLinkV2Production = 53,
        QlinkV2Interface = 54,
        QlinkV3Production = 55,
        QualityControlMDI = 56,
        REDUCED_ROLLS_EXTERNAL_1 = 57,
        REDUCED_ROLLS_EXTERNAL_2 = 58,
        REDUCED_ROLLS_IN_PRODUCTION_1 = 59,
        REDUCED_ROLLS_IN_PRODUCTION_2 = 60,
        Repeat_Out = 61,
        Report = 62,
        ReportGeneration = 63,
        RewindReverse = 64,
        Rewind_Label = 65,
        Signaling = 66,
        inspectionRewind = 67,
        WebUser = 68,
        MultiMonitorSupport = 69,

        // Other names the callers use for the features above.
        BrilatoCoarse = CoarseInspection,
        /// <summary>
        /// Each alias equals its target, so IsLicenseFeatureEnabled(Licenses.BrilatoFine) asks the
        /// same as FineInspectionAndMaskEditor; ToString on such a value may return either name.
        /// </summary>
        BrilatoFine = FineInspectionAndMaskEditor,
        Rewinder = QLinkRewinder,
        Snapshot = SnapshotRecording,
        PDFValidation = PdfComparison,
        nqPdfReport = PDF_Reporting,
        /// <summary>
        /// Differs from Inspection only in letter case; C# treats them as distinct names with the
        /// same value.
        /// </summary>
        inspection = Inspection
    }

    /// <summary>
    /// Read-only view of the loaded license and its per-feature grants.
    /// </summary>
    public interface ILicenseService
    {
        string LicenseCustomer { get; }
        string LicenseProject { get; }
        string LicenseSystemSN { get; }
        string LicenseID { get; }
        bool IsValid { get; }
        bool IsLicenseFeatureEnabled(Licenses feature);
        int LicenseFeatureDaysAvailable(Licenses feature);
        LicenseType GetLicenseType(Licenses feature);
    }
}
