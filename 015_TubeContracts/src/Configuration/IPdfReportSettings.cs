using TubeContracts.Enums;

namespace TubeContracts.Configuration
{
    /// <summary>
    /// Header text and naming rules for PDF reports, with a minimum defect size to report.
    /// </summary>
    public interface IPdfReportSettings
    {
        string AddressLine1 { get; set; }
        string AddressLine2 { get; set; }
        string AddressLine3 { get; set; }
        bool UseLastReportName { get; set; }
        string LastReportName { get; set; }
        string CompanyName { get; set; }
        bool AskToCreateAfterReset { get; set; }
        bool CreateInMakeReady { get; set; }
        bool GroupByJobName { get; set; }
        LaneDefectSize InspectionDefectSizeToPdfReport { get; set; }
    }
}
