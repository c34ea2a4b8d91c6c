using System.Collections.ObjectModel;
using System.Linq;
using JalbeNix.ServiceRegistry.ServiceContracts;
using TubeContracts.Configuration;
using TubeContracts.Enums;

namespace JalbeNix.PdfReport.Settings
{
    /// <summary>
    /// Header text, naming and creation rules of the PDF roll reports, kept with the system. By
    /// default the report has no header text, is created only when asked for and counts defects
    /// from the small size on.
    /// </summary>
    [StoreIn(StoreIn.System)]
    public class PdfReportSettings : ISettings, IPdfReportSettings
    {
        public SettingsType[] Type => new[] { SettingsType.PdfReport };

        public Settingsgroup Settingsgroup => Settingsgroup.Report;

        public string Name => "PdfReport";

        public string CompanyName { get; set; } = string.Empty;
        public string AddressLine1 { get; set; } = string.Empty;
        public string AddressLine2 { get; set; } = string.Empty;
        public string AddressLine3 { get; set; } = string.Empty;

        /// <summary>
        /// Offer the name of the last report instead of the loaded job's name.
        /// </summary>
        public bool UseLastReportName { get; set; }
        public string LastReportName { get; set; } = string.Empty;

        /// <summary>
        /// Ask for a report when the roll counter is reset.
        /// </summary>
        public bool AskToCreateAfterReset { get; set; }
        public bool CreateInMakeReady { get; set; }

        /// <summary>
        /// Write each report into a folder named after its job.
        /// </summary>
        public bool GroupByJobName { get; set; }

        /// <summary>
        /// Smallest defect size the report counts and draws.
        /// </summary>
        public LaneDefectSize InspectionDefectSizeToPdfReport { get; set; } = LaneDefectSize.Small;

        public string MachineNumber { get; set; } = string.Empty;

        public ObservableCollection<string> RecentOperators { get; set; } = new ObservableCollection<string>();

        public bool AutomaticallyCreateReportOnRollReset { get; set; }

        /// <summary>
        /// Copies the values of another IPdfReportSettings; anything else is ignored.
        /// </summary>
        public void Assign(object other)
        {
            if (other is IPdfReportSettings source)
            {
                CompanyName = source.CompanyName;
                AddressLine1 = source.AddressLine1;
                AddressLine2 = source.AddressLine2;
                AddressLine3 = source.AddressLine3;
                UseLastReportName = source.UseLastReportName;
                LastReportName = source.LastReportName;
                AskToCreateAfterReset = source.AskToCreateAfterReset;
                CreateInMakeReady = source.CreateInMakeReady;
                GroupByJobName = source.GroupByJobName;
                InspectionDefectSizeToPdfReport = source.InspectionDefectSizeToPdfReport;
                MachineNumber = source.MachineNumber;
                RecentOperators = new ObservableCollection<string>(source.RecentOperators ?? Enumerable.Empty<string>());
                AutomaticallyCreateReportOnRollReset = source.AutomaticallyCreateReportOnRollReset;
            }
        }
    }
}
