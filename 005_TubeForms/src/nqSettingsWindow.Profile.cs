/*
 * Handles profile-page controls: PDF report creation on roll reset, a debug dump of the signal,
 * defect and QLink queues, and buttons that open further settings or monitoring windows. The two
 * report check boxes exclude each other. The dump looks up every service in the registry and skips
 * any that is absent.
 */
using AuxiliaryFunctions;
using System;
using System.Diagnostics;
using System.Text;
using System.Windows.Forms;
using TubeContracts.Enums;
using TubeWpfControls.Utilities;

namespace TubeForms
{
    partial class nqSettingsWindow
    {
        private void cbxAskToCreateAndShowPdfReport_CheckedChanged(object sender, EventArgs e)
        {
            PdfReportSettings.AskToCreateAfterReset = cbxAskToCreateAndShowPdfReport.Checked;
            // Unchecking the other box raises its CheckedChanged, which stores false for that
            // setting if the box is wired to its handler, so the two options are not both on.
            if (cbxAskToCreateAndShowPdfReport.Checked)
                cbxAutoCreateReport.Checked = false;
        }

        private void cbxAutoCreateReport_CheckedChanged(object sender, EventArgs e)
        {
            PdfReportSettings.AutomaticallyCreateReportOnRollReset = cbxAutoCreateReport.Checked;
            if (cbxAutoCreateReport.Checked)
                cbxAskToCreateAndShowPdfReport.Checked = false;
        }
        private void btnDumpQueues_Click(object sender, EventArgs e)
        {
            try
            {
                StringBuilder dump = new StringBuilder();
                var signalQueue = JalbeNix.ServiceRegistry.ServiceExtensions.Services[JalbeNix.ServiceRegistry.ServiceType.STYPE_SignalQueueService] as JalbeNix.Signaling.Interface.ISignalQueue;
                if (signalQueue != null)
                {
                    // The range 0 to int.MaxValue asks for every queued signal.
                    var signals = signalQueue.GetSignals(0, int.MaxValue);
                    dump.AppendLine(String.Format("\tDump of SignalQueue: {0} Signals in Queue", signals.Length));
                    foreach (var signal in signals)
                    {
                        dump.AppendLine(String.Format("\t\tsignal: {0}", signal));
                    }
                }

                var defectQueue = JalbeNix.ServiceRegistry.ServiceExtensions.Services[JalbeNix.ServiceRegistry.ServiceType.STYPE_DefectQueue] as JalbeNix.ServiceRegistry.IDefectQueueService;
                if (defectQueue != null)
                {
                    var defects = defectQueue.GetDefects();
                    dump.AppendLine(String.Format("\tDump of DefecQueue: {0} Defects in Queue", defects.Length));
                    foreach (var defect in defects)
                    {
                        dump.AppendLine(String.Format("\t\tdefect: {0}", defect));
                    }
                }

                // Nothing is logged when neither queue service is registered.
                if (dump.Length > 0)
                {
                    dump.Insert(0, "Debug dump of signal queue and defect queue:\n");
                    // AppendLine ends each line with the two-character Windows line break, and
                    // this removes the final one before logging.
                    dump.Remove(dump.Length - 2, 2);
                    log.Info(dump);
                }

                // The main window logs its QLink signal queues as well.
                DumpQLinkSignalQueue?.Invoke();

                var licenseService = JalbeNix.ServiceRegistry.ServiceExtensions.Services[JalbeNix.ServiceRegistry.ServiceType.STYPE_LicenseService] as JalbeNix.ServiceRegistry.ServiceContracts.ILicenseService;
                // QLink signals are logged only when the license service reports a rewinder
                // license.
                if (licenseService != null && Brilato.Licensing.LicenseServiceExtensions.IsQLinkRewinder(licenseService))
                {
                    var qLinkSignalService = JalbeNix.ServiceRegistry.ServiceExtensions.Services[JalbeNix.ServiceRegistry.ServiceType.STYPE_QLinkSignalService] as JalbeNix.ServiceRegistry.IQLinkSignalService;
                    if (qLinkSignalService != null)
                    {
                        qLinkSignalService.LogSignals();
                    }
                }
            }
            catch(Exception ex)
            {
                // Any failure stops the rest of the dump and is logged as a warning instead of
                // reaching the UI.
                log.Warn(ex, "Failed to log debug dump");
            }
        }

        private void btnAdditionalMeasures_Click(object sender, EventArgs e)
        {
            // Each click creates a new window and shows it without blocking.
            TubeWpfControls.PerformanceMonitoringWindow window = new TubeWpfControls.PerformanceMonitoringWindow();
            window.Show();
        }
        private void btnPharmaSettings_Click(object sender, EventArgs e)
        {
            // Shows the view registered under m_defectQueueSettingsID as a non-modal view.
            m_MVVMService.ShowView(m_defectQueueSettingsID, autoClose: true, showModal: false);
        }

        private void cbxSpliceOnRenameRoll_CheckedChanged(object sender, EventArgs e)
        {
            QLinkConfig.AllowRollSpliceOnRollRenaming = cbxSpliceOnRenameRoll.Checked;
        }

        private void cbxCreateAutoWasteSignals_CheckedChanged(object sender, EventArgs e)
        {
            RewinderSettings.CreateAutoWasteSignals = this.cbxCreateAutoWasteSignals.Checked;
        }

        private void nqCheckBox_StoreCsvResultsForDefaultJob_CheckedChanged(object sender, EventArgs e)
        {
            s_globalSettings.StoreCsvResultsForDefaultJob = this.nqCheckBox_StoreCsvResultsForDefaultJob.Checked;
        }

        private void buttonTextInspectionSettings_Click(object sender, EventArgs e)
        {
            // Passes this window's handle to the call that opens the text inspection settings.
            EnhancedZoneInspectionService.ShowSettingsWindow(this.Handle);
        }

        private void cbxShowDefectOnTarget_CheckedChanged(object sender, EventArgs e)
        {
            DefectQueueSettings.ShowDefectOnTarget = cbxShowDefectOnTarget.Checked;
        }
    }
}
