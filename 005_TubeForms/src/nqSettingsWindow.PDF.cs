/*
 * Loads the PDF comparison settings into this settings window and writes each user edit back to
 * the static PdfComparisonSettings. ReloadPDFComparisonSettings fills the check boxes through
 * VisualHelper.SetCheckProgrammatically. It fills the barcode text boxes with their TextChanged
 * handler detached, so loading triggers no write-back. The barcode format is used as a regular
 * expression: ParsePdfLoadingSample applies it with the substitution to the sample and shows the
 * result. txtPDFRefreshParsingResult stores all three texts only when that succeeds, and a
 * directory box is stored only when its path exists.
 */
using Brilato.Core;
using System;
using System.Drawing;
using System.IO;
using System.Text.RegularExpressions;
using System.Windows.Forms;
using TubeControls;

namespace TubeForms
{
    partial class nqSettingsWindow
    {
        private void ReloadPDFComparisonSettings()
        {
            // Removing before adding leaves the handler attached after the assignment even if it
            // was not attached before, because removing an absent handler does nothing.
            void SetTextWithoutNotification(TextBox txt, string str)
            {
                // If we simply changed text here it may be sent to PDF loading verification
                // BarcodeFormat verification should be activated only by user input, so we disable event during text assignment
                txt.TextChanged -= this.txtPDFRefreshParsingResult;
                txt.Text = str;
                txt.TextChanged += this.txtPDFRefreshParsingResult;
            }

            // Two boxes are inverted against their settings: this one shows the negation of
            // InspectionWithoutComparison, and cbxPdfUseBarcodeReader shows the negation of
            // BarcodeReaderAvailable. Their handlers negate again when writing back.
            VisualHelper.SetCheckProgrammatically(this.cbxPdfComparisonRequiredBeforeInspection, new EventHandler(this.cbxPdfComparisonRequiredBeforeInspection_CheckedChanged), !PdfComparisonSettings.InspectionWithoutComparison);
            VisualHelper.SetCheckProgrammatically(this.cbxConfirmationRequired, new EventHandler(this.cbxConfirmationRequired_CheckedChanged), PdfComparisonSettings.ConfirmationRequired);
            VisualHelper.SetCheckProgrammatically(this.cbxMultipleValidations, new EventHandler(this.cbxMultipleValidations_CheckedChanged), PdfComparisonSettings.MultipleValidationsAllowed);
            VisualHelper.SetCheckProgrammatically(this.cbxPdfConfirmation, new EventHandler(this.cbxPdfConfirmation_CheckedChanged), PdfComparisonSettings.ShowConfirmationMessage);
            VisualHelper.SetCheckProgrammatically(this.cbxPdfCompareOnInspectionStart, new EventHandler(this.cbxPdfCompareOnInspectionStart_CheckedChanged), PdfComparisonSettings.OpenComparisonAutomatically);
            VisualHelper.SetCheckProgrammatically(this.cbxPdfLoadFromBarcode, new EventHandler(this.cbxPdfLoadFromBarcode_CheckedChanged), PdfComparisonSettings.LoadFromBarcode);
            VisualHelper.SetCheckProgrammatically(this.cbxPdfUseBarcodeReader, new EventHandler(this.cbxPdfUseBarcodeReader_CheckedChanged), !PdfComparisonSettings.BarcodeReaderAvailable);

            // The directory texts are assigned without suppression, so any TextChanged handler on
            // these boxes runs and checks the path.
            this.txtPdfDirectory.Text = PdfComparisonSettings.PdfDirectory;
            this.txtPdfReportDirectory.Text = PdfComparisonSettings.ReportDirectory;

            // Calibration can be verified only while a reference image exists.
            this.btnVerifyPDFCalibration.Enabled = ReferenceImageService.ReferenceImagePresent;

            SetTextWithoutNotification(this.txtPdfBarcodeFormat, PdfComparisonSettings.BarcodeFormat);
            SetTextWithoutNotification(this.txtPdfBarcodeSubstitution, PdfComparisonSettings.BarcodeSubstitution);
            SetTextWithoutNotification(this.txtPdfFBarcodeSample, PdfComparisonSettings.BarcodeSample);
            // This call is needed because the text assignments above raised no TextChanged; it
            // refreshes the result box and the format color. Its return value is ignored, so
            // nothing is written back to the settings here.
            ParsePdfLoadingSample();
        }

        private void cbxPdfComparisonRequiredBeforeInspection_CheckedChanged(object sender, EventArgs e)
        {
            PdfComparisonSettings.InspectionWithoutComparison = !this.cbxPdfComparisonRequiredBeforeInspection.Checked;
        }

        private void cbxPdfCompareOnInspectionStart_CheckedChanged(object sender, EventArgs e)
        {
            PdfComparisonSettings.OpenComparisonAutomatically = this.cbxPdfCompareOnInspectionStart.Checked;
        }

        private void cbxConfirmationRequired_CheckedChanged(object sender, EventArgs e)
        {
            PdfComparisonSettings.ConfirmationRequired = this.cbxConfirmationRequired.Checked;
        }


        private void cbxMultipleValidations_CheckedChanged(object sender, EventArgs e)
        {
            PdfComparisonSettings.MultipleValidationsAllowed = this.cbxMultipleValidations.Checked;
        }

        private void cbxPdfConfirmation_CheckedChanged(object sender, EventArgs e)
        {
            PdfComparisonSettings.ShowConfirmationMessage = this.cbxPdfConfirmation.Checked;
        }

        private void txtSearchForDirectory_Click(object sender, EventArgs e)
        {
            if(sender is TextBox pdfTextBox)
            {
                using (var fb = new FolderBrowserDialog())
                {
                    fb.RootFolder = System.Environment.SpecialFolder.Desktop;
                    // if text box contains full path, we use it as selected path, otherwise we reset selection and user will select folder on their own
                    fb.SelectedPath = Uri.TryCreate(pdfTextBox.Text, UriKind.Absolute, out Uri uri) ? uri.LocalPath : string.Empty;

                    if (fb.ShowDialog() == DialogResult.OK)
                    {                       
                        // Assigning Text raises TextChanged, so the directory checks below run if
                        // the box is wired to them.
                        pdfTextBox.Text = fb.SelectedPath;
                    }
                }
            }
        }

        private void txtPDFBarcodeSample_Click(object sender, EventArgs e)
        {
            if (sender is TextBox txtBox)
            {
                var newBarcodeSample = nqTextKeyboard.GetStringFromTextKeyboard(txtBox.Text);
                // A null result leaves the current text unchanged.
                if(newBarcodeSample != null)
                {
                    txtBox.Text = newBarcodeSample;
                }
            }
        }

        private void txtOSK_Click(object sender, EventArgs e)
        {
            if(sender is TextBox txtBox)
            {
                try
                {
                    System.Diagnostics.Process.Start("osk.exe");
                    // Focus goes back to the text box so that keystrokes from the on-screen
                    // keyboard land in it.
                    txtBox.Focus();
                }
                catch (Exception ex)
                {
                    // The message is shown at most once while m_OSKNotStartableAlreadyShown stays
                    // true; the warning is logged on every failure.
                    if (!m_OSKNotStartableAlreadyShown)
                    {
                        var msg = string.Format(TubeResources.UserMessages.PROCESS_FAILED_TO_START, "Touch Keyboard (osk.exe)");
                        var interactionWindow = new TubeWpfControls.Utilities.InteractionWindow(msg);
                        interactionWindow.Focus();
                        interactionWindow.ShowDialog();
                        m_OSKNotStartableAlreadyShown = true;
                    }
                    log.Warn(ex, "Could not start osk.exe");
                }
            }
        }

        private void txtPDFRefreshParsingResult(object sender, EventArgs e)
        {
            // All three settings are written together, so a format that fails to parse leaves the
            // stored format, sample and substitution as they were.
            if (ParsePdfLoadingSample())
            {
                // To not overload message propagation - each TextBox "TextChanged" calls multiple time, we only invoke callback, if format was parsed correctly
                PdfComparisonSettings.BarcodeFormat = txtPdfBarcodeFormat.Text;
                PdfComparisonSettings.BarcodeSample = txtPdfFBarcodeSample.Text;
                PdfComparisonSettings.BarcodeSubstitution = txtPdfBarcodeSubstitution.Text;
            }
        }
        private bool ParsePdfLoadingSample()
        {
            var format = txtPdfBarcodeFormat.Text;
            var replaceString = txtPdfBarcodeSubstitution.Text;
            var input = txtPdfFBarcodeSample.Text;

            try
            {
                // Regex.Replace throws ArgumentException for an invalid pattern. Example: format
                // (\d+)-(\d+), substitution $2$1 and sample 12-34 give 3412.
                var result = Regex.Replace(input, format, replaceString);
                txtPdfBarcodeResult.Text = result;
                txtPdfBarcodeFormat.ForeColor = Color.Black;
                return true;
            }
            catch (ArgumentException)
            {
                // Red marks the format box as the failing input, and the result box is cleared so
                // no stale result stays visible.
                txtPdfBarcodeFormat.ForeColor = Color.Red;
                txtPdfBarcodeResult.Text = string.Empty;
                return false;
            }
        }

        private void cbxPdfLoadFromBarcode_CheckedChanged(object sender, EventArgs e)
        {
            PdfComparisonSettings.LoadFromBarcode = this.cbxPdfLoadFromBarcode.Checked;
        }

        private void cbxPdfUseBarcodeReader_CheckedChanged(object sender, EventArgs e)
        {
            PdfComparisonSettings.BarcodeReaderAvailable = !this.cbxPdfUseBarcodeReader.Checked;
        }
        
        private void txtPDFDirectory_TextChanged(object sender, EventArgs e)
        {
            // A path that does not exist, including empty text, is only colored red; the last
            // valid path stays stored.
            if (Directory.Exists(this.txtPdfDirectory.Text))
            {
                PdfComparisonSettings.PdfDirectory = this.txtPdfDirectory.Text;
                this.txtPdfDirectory.ForeColor = Color.Black;
            }
            else
                this.txtPdfDirectory.ForeColor = Color.Red;
        }

        private void txtPDFReportDirectory_TextChanged(object sender, EventArgs e)
        {
            // Same rule as for the PDF directory: only an existing path reaches ReportDirectory.
            if (Directory.Exists(this.txtPdfReportDirectory.Text))
            {
                PdfComparisonSettings.ReportDirectory = this.txtPdfReportDirectory.Text;
                this.txtPdfReportDirectory.ForeColor = Color.Black;
            }   
            else
                this.txtPdfReportDirectory.ForeColor = Color.Red;
        }      
    }
}
