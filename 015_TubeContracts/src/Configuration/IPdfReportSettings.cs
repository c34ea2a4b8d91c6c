using System.Collections.ObjectModel;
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

        /// <summary>
        /// Number of the machine the report names when the report's setup names none.
        /// </summary>
        string MachineNumber { get; set; }

        /// <summary>
        /// The operators chosen lately, the current one first; the report names the first when
        /// the report's setup names no operator.
        /// </summary>
        ObservableCollection<string> RecentOperators { get; set; }

        /// <summary>
        /// Write the report of a roll by itself when the roll counter is reset.
        /// </summary>
        bool AutomaticallyCreateReportOnRollReset { get; set; }
    }
}
