using System;
using System.Threading.Tasks;
using JalbeNix.ServiceRegistry;
using JalbeNix.ServiceRegistry.ServiceContracts;
using JalbeNix.ServiceRegistry.Services;
using NLog;
using TubeContracts.Configuration;
using TubeContracts.PdfReport;

namespace JalbeNix.PdfReport.Service
{
    /// <summary>
    /// Writes the PDF report of a roll: header, counters of the roll counter, inspection settings,
    /// reference image and the defect history chart. CreateReport takes the roll's data at once and
    /// writes the file in the background; the result comes through ReportGenerationSuccessdAsync
    /// (with the file's path) or ReportGenerationFailedAsync, on a background thread.
    /// </summary>
    public class PdfReportService : IPdfReportService, IInitializableService
    {
        private static Logger log = LogManager.GetCurrentClassLogger();

        private ISettingsService m_SettingsService;
        private IPdfReportSettings m_PdfReportSettings;
        private IRollCounterReadService m_RollCounter;

        public PdfReportService()
        {
            // Registered at once, so the windows find the service before the registry is
            // initialized.
            RegistryServices.Register(this);
        }

        public event Action<string> ReportGenerationSuccessdAsync = fileName => { };
        public event Action<Exception> ReportGenerationFailedAsync = ex => { };

        public ServiceType ServiceType => ServiceType.PdfReport;

        public bool Initialized { get; private set; }

        /// <summary>
        /// True: the report is of the roll being inspected; false: of the roll before it.
        /// </summary>
        public bool UseCurrentRoll { get; set; } = true;

        /// <summary>
        /// Stays uninitialized until the settings service holds the PDF report settings and the
        /// roll counter is initialized.
        /// </summary>
        public void Initialize()
        {
            var registry = this.GetRegistry();
            if (!(registry[ServiceType.SettingsService] is ISettingsService settingsService))
                return;

            if (!(settingsService[SettingsType.PdfReport] is IPdfReportSettings pdfReportSettings))
                return;

            if (!(registry[ServiceType.RollCounterRead] is IRollCounterReadService rollCounter))
                return;

            m_SettingsService = settingsService;
            m_PdfReportSettings = pdfReportSettings;
            m_RollCounter = rollCounter;
            Initialized = true;
        }

        /// <summary>
        /// Writes the report named after name (the job) for the roll of setup. The counters are
        /// read up to the repeat counted at this call; the file is written on a background task.
        /// </summary>
        public void CreateReport(string name, IPdfReportSetup setup)
        {
            RollReport report;
            try
            {
                if (!Initialized)
                    throw new InvalidOperationException("The PDF report service is not initialized.");
                if (setup == null)
                    throw new ArgumentNullException(nameof(setup));

                var rollCounterSettings = m_SettingsService[SettingsType.RollCounter] as IRollCounterSettings;
                report = new RollReport(name, setup, m_PdfReportSettings, m_RollCounter.GetCounter(UseCurrentRoll),
                    rollCounterSettings?.CountNotInspectedAsDefect ?? false, DateTime.Now);
            }
            catch (Exception ex)
            {
                Task.Run(() => OnFailed(name, ex));
                return;
            }

            Task.Run(() => Write(report));
        }

        private void Write(RollReport report)
        {
            string fileName;
            try
            {
                fileName = report.Write();
            }
            catch (Exception ex)
            {
                OnFailed(report.JobName, ex);
                return;
            }

            log.Info("PDF report of roll {0} written to {1}", report.RollNumber, fileName);
            ReportGenerationSuccessdAsync(fileName);
        }

        private void OnFailed(string name, Exception ex)
        {
            log.Error(ex, "PDF report {0} could not be written", name);
            ReportGenerationFailedAsync(ex);
        }
    }
}
