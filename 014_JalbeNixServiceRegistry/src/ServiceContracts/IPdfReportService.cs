/*
 * Creates PDF reports from a setup and reports success with a string or failure with an exception
 * by event.
 */
using System;
using TubeContracts.PdfReport;

namespace JalbeNix.ServiceRegistry.ServiceContracts
{
    public interface IPdfReportService
    {
        event Action<string> ReportGenerationSuccessdAsync;
        event Action<Exception> ReportGenerationFailedAsync;
        bool UseCurrentRoll { get; set; }
        void CreateReport(string name, IPdfReportSetup setup);

    }
}
