/*
 * Writes control changes straight into shared settings objects: PDF report options, zone teaching,
 * registration histogram modes, defect view storage and the controller version. Each handler acts
 * only on its own control and its own setting. The extended settings button is the one place that
 * also invalidates the stored settings, after it opens a window.
 */
using Brilato.Core;
using System;
using System.Windows.Forms;
using TubeContracts.Enums;

namespace TubeForms
{
    partial class nqSettingsWindow
    {
        private void nqComboBoxPdfReportDefectSize_SelectedIndexChanged(object sender, EventArgs e)
        {
            // The selected item's text must name a LaneDefectSize member; text that does not parse
            // leaves the stored size unchanged.
            if(Enum.TryParse(this.nqComboBoxPdfReportDefectSize.SelectedItem.ToString(), out LaneDefectSize defectSize))
            {
                PdfReportSettings.InspectionDefectSizeToPdfReport = defectSize;
            }
        }

        private void nqCheckBoxGroupByJobName_CheckedChanged(object sender, EventArgs e)
        {
            PdfReportSettings.GroupByJobName = this.nqCheckBoxGroupByJobName.Checked;
        }

        private void nqCheckBoxCreateInMakeReady_CheckedChanged(object sender, EventArgs e)
        {
            PdfReportSettings.CreateInMakeReady = this.nqCheckBoxCreateInMakeReady.Checked;
        }

        private void cbxTeaching_CheckedChanged(object sender, EventArgs e)
        {
            ZoneProcessingSettings.TeachingEnabled = cbxTeaching.Checked;
        }

        private void txtTeachDilation_ValueChanged(object sender, object value, out object acceptedValue)
        {
            // The value is stored first and then read back as acceptedValue, so the box shows
            // whatever the property returns rather than the raw entry.
            ZoneProcessingSettings.TeachDilation = (int) value;
            acceptedValue = ZoneProcessingSettings.TeachDilation;
        }


        private void nqCheckBox_UseSquareBasedRegistration_CheckedChanged(object sender, EventArgs e)
        {
            Brilato.Core.DistanceMonitoring.IconBasedMeasurement.Instance.UseInitialRegistrationMethodSSD = this.nqCheckBox_UseSquareBasedRegistration.Checked;
        }

        /// <summary>
        /// The defect view settings are looked up in the settings registry and cast with as, and
        /// the flag is written on every change of the check box.
        /// </summary>
        private void cbxDefectAreas_CheckedChanged(object sender, EventArgs e)
        {
            (JalbeNix.ServiceRegistry.ServiceExtensions.Settings[JalbeNix.ServiceRegistry.ServiceContracts.SettingsType.STYPE_DefectViewEnhancementSettings] as Brilato.Core.SystemSettings.nqSystemSettingsDefectViewEnhancement).StoreDefectAreas = cbxDefectAreas.Checked;
        }

        private void cbxTakeLastReportName_CheckedChanged(object sender, EventArgs e)
        {
            PdfReportSettings.UseLastReportName = cbxTakeLastReportName.Checked;
        }
      
        /// <summary>
        /// This runs on each text change, so every intermediate text, keystroke by keystroke, is
        /// written to ControllerVersion.
        /// </summary>
        private void txtController_TextChanged(object sender, EventArgs e)
        {
            (JalbeNix.ServiceRegistry.ServiceExtensions.Settings[JalbeNix.ServiceRegistry.ServiceContracts.SettingsType.STYPE_HardwareSettings] as Brilato.Core.SystemSettings.HardwareSettings).ControllerVersion = txtController.Text;
        }

        private void nqCheckBoxUseSSDX_CheckedChanged(object sender, EventArgs e)
        {
            RegistrationSettings.HistogramUseSquaresForX = this.nqCheckBoxUseSSDX.Checked;
        }

        private void nqCheckBoxUseSSDY_CheckedChanged(object sender, EventArgs e)
        {
            RegistrationSettings.HistogramUseSquaresForY = this.nqCheckBoxUseSSDY.Checked;
        }

        private void btnExtendedSettings_Click(object sender, EventArgs e)
        {
            // The Invalidate call below runs only after ShowWindow returns, and it targets the
            // application-setting store.
            TubeWpfControls.ExtendedSettingsWindow.ShowWindow();
            // Settings.Invalidate is not actually required, as Properties return "live" information from corresponding SystemSettings instances
            // but we need to propagate this information
            JalbeNix.ServiceRegistry.ServiceExtensions.Settings.Invalidate(JalbeNix.ServiceRegistry.ServiceContracts.StoreIn.STORE_IN_APPLICATION_SETTING);
        }
    }
}
