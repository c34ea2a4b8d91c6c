using JalbeNix.ServiceRegistry.Exceptions;

namespace JalbeNix.ServiceRegistry.ServiceContracts
{
    /// <summary>
    /// Numeric values are fixed, so changing them alters how license types are read.
    /// </summary>
    public enum LicenseType
    {
        Disabled = 0,
        NeverExpires = 1,
        WithExpirationDate = 2
    }

    /// <summary>
    /// Feature numbers are explicit, so changing one would move the license it refers to.
    /// </summary>
    public enum Licenses
    {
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
        FastCut = 19
    }

    /// <summary>
    /// License holder data and the state of each feature.
    /// </summary>
    public interface ILicenseService
    {
        string LicenseCustomer { get; }
        string LicenseProject { get; }
        string LicenseSystemSN { get; }
        string LicenseID { get; }
        bool IsValid { get; }
        bool IsLicenseFeatureEnabled(Licenses feature);
        /// <summary>
        /// Days left for a feature that expires.
        /// </summary>
        int LicenseFeatureDaysAvailable(Licenses feature);
        LicenseType GetLicenseType(Licenses feature);
    }
}
