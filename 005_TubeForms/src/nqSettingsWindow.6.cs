/*
 * Handles events and control changes for this part of the settings window. Updates from camera, IO
 * and production sources can arrive off the UI thread, so they are re-run on it with Invoke before
 * any control is touched. Camera setting edits that change the captured image follow one order:
 * PauseSystem, apply the change, discard the reference image, then ResumeSystem with the flag
 * PauseSystem returned. Many numeric box handlers limit the entered value, store it in settings
 * and hand the stored value back through acceptedValue. The close, hide and Dispose paths unhook
 * service events and switch off threshold measurement and sync LED calibration mode.
 */
using AuxiliaryFunctions;
using AuxiliaryFunctions.IO;
using CameraLogic;
using JalbeNix.CameraLogic.CameraControl;
using ImageUI;
using Brilato.Core;
using System.IO;

using Brilato.Core.InspectionConfig;

using JalbeNix.ServiceRegistry;
using System;
using System.Drawing;
using System.Drawing.Imaging;
using System.Drawing.Printing;
using System.IO.IsolatedStorage;
using System.Runtime.CompilerServices;
using System.Windows.Forms;
using System.Windows.Forms.DataVisualization.Charting;
using TubeContracts;
using TubeContracts.Configuration;
using TubeContracts.Enums;
using TubeContracts.Hardware;
using TubeContracts.Inspection;
using TubeControls;
using TubeHardware;
using System.Management;

using TubeUtilities;
using JalbeNix.ServiceRegistry.ServiceContracts;
using CommandLineParser = AuxiliaryFunctions.CommandLineParser;
using nqEyeSimulation = TubeHardware.nqEyeSimulator;

namespace TubeForms
{
    using JalbeNix.Utils;

    public partial class nqSettingsWindow : Form, IDisposable
    {
        private void TraversingCamera_NotifyUpdateDistanceBetweenImages(bool fullResolution, int encoderPulses,
            ResetTriggerOffsetControl resetTriggerOffsetControl)
        {
            // All three arguments are ignored; any change of the image distance only makes the
            // traversing camera debug tab reread its values.
            ActualizeTabTCDebug();
        }

        /// <summary>
        /// Closed event handler for the settings window.
        /// </summary>
        private void nqSettingsWindow_FormClosed(object sender, FormClosedEventArgs e)
        {
            // The type pattern skips the unsubscription when the service is not registered or does
            // not implement IWasteRemovalDetection, since a null entry never matches.
            if (JalbeNix.ServiceRegistry.ServiceExtensions.Services[ServiceType.WasteRemovalDetection]
                is IWasteRemovalDetection wasteRemovalDetectionService)
            {
                // The handler is wrapped through the same Invoker<int> conversion before removal,
                // so that the delegate removed here can compare equal to the one that was added.
                wasteRemovalDetectionService.OnWasteThresholdMeasurement -=
                    (Action<int>)(Invoker<int>)new Action<int>(OnWasteThresholdMeasurement);
            }

            // Threshold measurement is switched off before the window goes away, so that no
            // measurement keeps running with nothing left to show it.
            FlashOffDetectionSettings.MeasureThreshold = false;
            // Calibration mode is left first and only then is its change handler detached, so the
            // window can still react to the change this step triggers.
            if (TraversingCameraSyncLedsCalibrationMode)
            {
                SetTraversingCameraSyncLedsCalibrationMode(false);
            }
            TraversingCameraSyncLEDsCalibrationModeChanged -= UpdateTraversingCameraSyncLedsCalibrationMode;

            // Dispose calls this as well, so closing and then disposing the window runs it on both
            // paths.
            ExternalUnsubscriptions();
        }

        /// <summary>
        /// The class lists IDisposable again, so calls through IDisposable, such as a using block,
        /// reach this method. Calls through a Form or Component reference reach base Dispose
        /// instead and skip these unsubscriptions.
        /// </summary>
        public new void Dispose()
        {
            m_CameraInfoService.CameraResumed -= OnCameraResumed;
            ExternalUnsubscriptions();
            // The events are detached before base.Dispose releases the controls, so no late camera
            // or service callback can reach a disposed control.
            base.Dispose();
        }

        private void nqSettingsWindow_VisibleChanged(object sender, EventArgs e)
        {
            // Only hiding does any work here. Becoming visible again leaves calibration mode and
            // threshold measurement as they are.
            if (!Visible && TraversingCameraSyncLedsCalibrationMode)
            {
                SetTraversingCameraSyncLedsCalibrationMode(false);
            }

            if (!Visible)
            {
                FlashOffDetectionSettings.MeasureThreshold = false;
            }
        }

        /// <summary>
        /// Each of the four toggle handlers ignores its flag and rebuilds the whole set of tab
        /// pages through ShowTabPages.
        /// </summary>
        private void SystemProvider_ToggleTCDebugPage(bool showTCDebugPage)
        {
            ShowTabPages();
        }
        private void SystemProvider_ToggleWorkflowDebugPage(bool showTCDebugPage)
        {
            ShowTabPages();
        }
        private void SystemProvider_ToggleDMDebugPage(bool showDMDebugPage)
        {
            ShowTabPages();
        }
        private void SystemProvider_ToggleFilmRecorderPage(bool showFilmRecorderPage)
        {
            ShowTabPages();
        }

        private void Production_NewMasterCameraStripeEvent(IntPtr newMasterCameraStripe)
        {
            // Incoming stripes are throttled. A stripe is drawn only if at least
            // masterCameraStripeBitmapMinDisplayTime has passed since the last drawn one. With a
            // 200 ms minimum and stripes at 0, 100 and 250 ms, the stripes at 0 and 250 are shown.
            // UTC time keeps local clock changes out of the comparison.
            DateTime now = DateTime.UtcNow;
            if (now - masterCameraStripeBitmapLastDisplayTimeUtc >= masterCameraStripeBitmapMinDisplayTime)
            {
                ShowNewMasterCameraStripe(newMasterCameraStripe);
                // The timestamp moves only when a stripe was drawn, so skipped stripes never push
                // back the next display.
                masterCameraStripeBitmapLastDisplayTimeUtc = now;
            }
        }

        private void ShowNewMasterCameraStripe(IntPtr newMasterCameraStripe)
        {
            // Control.Invoke blocks the calling thread until the UI thread has run the copy, so
            // the native buffer behind newMasterCameraStripe is read before the caller continues.
            if (InvokeRequired)
            {
                Invoke(new Action(() => { ShowNewMasterCameraStripe(newMasterCameraStripe); }));
                return;
            }

            // The bitmap is rebuilt only when it is missing or the sensor width or stripe height
            // has changed. In every other case the same Bitmap object is reused and only its
            // pixels are overwritten.
            if (masterCameraStripeBitmap == null
                || masterCameraStripeBitmap.Width != StripeCameraSettings.StripeCameraSensorWidthPX
                || masterCameraStripeBitmap.Height != m_ScanModeInspectionSettings.CameraStripeHeight_lines)
            {
                // The stride is width × 4 bytes for the 32 bpp format. For example, a width of
                // 1024 gives a stride of 4096 bytes per line.
                masterCameraStripeBitmap = new Bitmap(
                    StripeCameraSettings.StripeCameraSensorWidthPX,
                    m_ScanModeInspectionSettings.CameraStripeHeight_lines,
                    StripeCameraSettings.StripeCameraSensorWidthPX * 4, // RGB, 8 bit per channel, 4th channel empty
                    PixelFormat.Format32bppRgb,
                    newMasterCameraStripe);
                masterCameraStripeBitmapRectangle = new Rectangle(0, 0,
                    StripeCameraSettings.StripeCameraSensorWidthPX,
                    m_ScanModeInspectionSettings.CameraStripeHeight_lines);
                // The byte count covers every line of the bitmap. A width of 1024 and a height of
                // 64 give 1024 × 4 × 64 = 262144 bytes, so each copy replaces the whole image.
                masterCameraStripeBitmapDataLength
                    = (ulong)(StripeCameraSettings.StripeCameraSensorWidthPX * 4 * m_ScanModeInspectionSettings.CameraStripeHeight_lines);
                // The picture box is twice the bitmap size in both directions. A 1024 × 64 stripe
                // is shown in a 2048 × 128 box.
                pictureBox_TraversingCameraSearchSyncLeds.Width = 2 * masterCameraStripeBitmap.Width;
                pictureBox_TraversingCameraSearchSyncLeds.Height = 2 * masterCameraStripeBitmap.Height;
                pictureBox_TraversingCameraSearchSyncLeds.Image = masterCameraStripeBitmap;
            }
            else if (pictureBox_TraversingCameraSearchSyncLeds.Image == null)
            {
                pictureBox_TraversingCameraSearchSyncLeds.Image = masterCameraStripeBitmap;
            }

            // The bits are locked write-only, because the copy only writes into them and never
            // reads the old pixels.
            BitmapData bitmapData = masterCameraStripeBitmap.LockBits(masterCameraStripeBitmapRectangle,
            ImageLockMode.WriteOnly, masterCameraStripeBitmap.PixelFormat);
            ImagingCore.Memory.memcpy(bitmapData.Scan0, newMasterCameraStripe, masterCameraStripeBitmapDataLength); 
            masterCameraStripeBitmap.UnlockBits(bitmapData);

            // RotateFlip changes the bitmap in place. The next call's full copy overwrites every
            // pixel, so flips from earlier stripes never add up.
            if (WebViewingSettings.MirrorLeftRight)
            { 
                masterCameraStripeBitmap.RotateFlip(RotateFlipType.RotateNoneFlipX);
            }
            // Rotate180FlipX is the same as a vertical flip. With both mirror flags set, the two
            // flips together rotate the stripe by 180 degrees.
            if (WebViewingSettings.MirrorUpDown)
            {
                masterCameraStripeBitmap.RotateFlip(RotateFlipType.Rotate180FlipX);
            }

            // Refresh repaints the picture box at once, so it shows the new pixels now and not at
            // the next idle paint.
            pictureBox_TraversingCameraSearchSyncLeds.Refresh();
        }

        private void SystemProvider_TraversingCamera_SyncLedsStateChanged(Int32 syncLedsCode)
        {
            // If the text boxes are live and the call is off the UI thread, the whole method
            // re-runs through Invoke. The abnormal code check below then also runs only once, on
            // the UI thread.
            if (DiagnosisUpdateable)
            {
                if (InvokeRequired)
                {
                    Invoke(new Action(() => { SystemProvider_TraversingCamera_SyncLedsStateChanged(syncLedsCode); }));
                    return;
                }

                textbox_TraversingCameraSyncLedsState.Text = syncLedsCode.ToString();
                // The second box keeps the last code that was not 0, so a non-zero reading stays
                // visible after the state returns to 0.
                if (syncLedsCode != 0)
                {
                    textbox_LastTraversingCameraSyncLedsStateNot0.Text = syncLedsCode.ToString();
                }
            }

            bool syncCodeAbnormal = false;
            int syncMaxCodePossible = m_ScanModeInspectionSettings.StripeCamera_EncoderStripeHeightWithOffset_pulses;
            // The largest valid code is the stripe height in encoder pulses, divided by 8 through
            // the right shift, plus one. For example, 800 pulses give 100 + 1 = 101, so codes
            // above 101 count as abnormal. Any negative code is abnormal as well.
            syncMaxCodePossible = (syncMaxCodePossible >> 3) + 1;
            if (syncLedsCode > syncMaxCodePossible || syncLedsCode < 0)
            {
                syncCodeAbnormal = true;
            }

            // The dialog appears only for an abnormal code, while "don't show again" is not set
            // and no such dialog has been counted yet.
            if (syncCodeAbnormal 
                && !tsProductionData.Instance.StripeLEDCodeDontShowAgain
                && tsProductionData.Instance.CountedStripeLEDCodeDialogs < 1)
            {
                // This marshaling is needed on the path where DiagnosisUpdateable is false,
                // because the first block did not move the call to the UI thread.
                if (InvokeRequired)
                {
                    Invoke(new Action(() => { SystemProvider_TraversingCamera_SyncLedsStateChanged(syncLedsCode); }));
                    return;
                }

                string errorMsg = null;
                if (syncLedsCode < 0) // this means: frame dropped because sync string was not found
                { 
                    errorMsg = $"LED code = {syncLedsCode}. Something is wrong";
                }
                else if (syncLedsCode > 0) // sync code value is too high for expected number
                {
                    if (syncCodeAbnormal)
                    {
                        // The code is turned into a length from the code minus one. For example,
                        // code 150 with a resolution of 0.5 mm gives 149 × 0.5 = 74.5 mm, which is
                        // shown next to the stripe height in mm.
                        double syncCode_length = (syncLedsCode - 1) * HardwareSettings.TraversingCameraSyncLedsResolution_mm;
                        double syncMax_length = m_ScanModeInspectionSettings.StripeCamera_EncoderStripeHeightWithOffset_mm_per_stripe;
                        errorMsg = $"LED code is wrong! Detected value is {syncLedsCode} [{syncCode_length} mm], " +
                                      $"max possible value is {syncMaxCodePossible} [{syncMax_length} mm]!";
                    }
                }

                // Code 0 never reaches this point, because 0 is within range and so never
                // abnormal.
                if(errorMsg != null)
                {
                    // Without production data the plain message box is used, with no "don't show
                    // again" toggle and no dialog counter.
                    if (tsProductionData.Instance == null)
                    {
                        nqMessageBoxAgain.Show(errorMsg);
                    }
                    else
                    {
                        nqMessageBoxAgain.Show(errorMsg, true,
                            tsProductionData.Instance.StripeLEDCodeDontShowMessageAgainToggle,
                            tsProductionData.Instance.StripeLEDCodeDialogsToggler,
                            tsProductionData.Instance.StripeLEDCodeDialogsTogglerLock);
                    }
                }
            }
        }

        private void SystemProvider_TraversingCamera_NewLedCode(Int64 lineAbsolutePosition, Int32 lineInSequence,
            int repeatCounterTotalOfSequenceStart, Int32 repeatCounterTotalCurrent)
        {
            // If the diagnosis box is live and the call is off the UI thread, the whole method
            // re-runs through Invoke. The debug log block below then does not marshal a second
            // time.
            if (this.DiagnosisUpdateable)
            {
                if (this.InvokeRequired)
                {
                    this.Invoke(new Action(() => { SystemProvider_TraversingCamera_NewLedCode(lineAbsolutePosition, lineInSequence, repeatCounterTotalOfSequenceStart, repeatCounterTotalCurrent); }));
                    return;
                }

                this.textBox_TriggerLine.Text = lineInSequence.ToString();
            }

            if (this.TCDebugUpdateable)
            {
                if (this.InvokeRequired)
                {
                    this.Invoke(new Action(() => { SystemProvider_TraversingCamera_NewLedCode(lineAbsolutePosition, lineInSequence, repeatCounterTotalOfSequenceStart, repeatCounterTotalCurrent); }));
                    return;
                }

                // TCDebugLine counts every LED code received while the debug tab is live,
                // including codes whose line is not appended to the log.
                this.TCDebugLine++;
                // The label index is the repeat count since the sequence started, modulo the
                // labels on the cylinder. Start 100, current 107 and 3 labels give 7 % 3 = 1. If
                // current is below start, C# % gives a negative index, which the "-00" format
                // section prints.
                int repeatCounterLabel = (int)((repeatCounterTotalCurrent - repeatCounterTotalOfSequenceStart) % ImageAcquisitionSettings.TraversingCamera_NumberOfLabelsOnCylinder);
                // Both differences are taken against the values stored at the end of the previous
                // call to this block.
                Int64 lineDifference = lineAbsolutePosition - lastLineAbsolutePosition;
                Int64 lineInSequenceDifference = lineInSequence - lastLineInSequence;

                // Each numeric format has positive, negative and zero sections, so the columns
                // keep their width. With "+00000;-00000;000000", 12 prints as "+00012", -12 as
                // "-00012" and 0 as "000000".
                string line = $"{this.TCDebugLine:0000}  {lineAbsolutePosition:0000000000}  {lineDifference:+00000;-00000;000000}    {lineInSequence:000000}  {lineInSequenceDifference:+00000;-00000;000000}   {repeatCounterTotalOfSequenceStart:00000000;-0000000;00000000}  {repeatCounterTotalCurrent:0000000}  {repeatCounterLabel:000;-00;000}";
                // The last positions are updated even when the line is not appended, so the next
                // difference is always measured from the code just before it.
                lastLineAbsolutePosition = lineAbsolutePosition;
                lastLineInSequence = lineInSequence;

                // Unticking scroll only stops new lines from being appended. The counters and
                // differences keep advancing.
                if (this.nqCheckBox_TCDebugScroll.Checked)
                {
                    this.tbxTCDebugLog.AppendText(Environment.NewLine);
                    this.tbxTCDebugLog.AppendText(line);
                }
            }
        }

        private void SystemProvider_TraversingCamera_ImageStabilizationRegistrationYChanged()
        {
            if (this.DiagnosisUpdateable)
            {
                if (this.InvokeRequired)
                {
                    this.Invoke(new Action(() => { SystemProvider_TraversingCamera_ImageStabilizationRegistrationYChanged(); }));
                    return;
                }

                // The handler has no arguments; it reads the current value from the traversing
                // camera production data when it runs.
                this.textBox_TraversingCameraImageStabilizationRegistrationY.Text = tsTCProductionData.Instance.ImageStabilizationRegistrationY.ToString();
            }
        }

        private void SystemProvider_TraversingCamera_ImageStabilizationRegistrationQualityChanged()
        {
            if (this.DiagnosisUpdateable)
            {
                if (this.InvokeRequired)
                {
                    this.Invoke(new Action(() => { SystemProvider_TraversingCamera_ImageStabilizationRegistrationQualityChanged(); }));
                    return;
                }
                
                // The quality is shown with nine decimals. For example, 0.5 is shown as
                // "0.500000000".
                this.textBox_TraversingCameraImageStabilizationRegistrationQuality.Text = tsTCProductionData.Instance.ImageStabilizationRegistrationQuality.ToString("0.000000000");
            }
        }


        private bool PauseSystem()
        {
            // The stripe cameras count as running only when a Vision instance exists. The returned
            // flag is what callers pass to ResumeSystem, so acquisition is resumed only if it was
            // running before.
            bool wasRunning = Vision.Instance != null && MyVision.IsSCRunning;

            if (wasRunning)
            {
                // The form is disabled while the stripe cameras are paused.
                Enabled = false;

                uEyeRequestPause();
            }

            return wasRunning;
        }

        private void ResumeSystem(bool resumeAcquisition)
        {
            // The IO state is refreshed on every resume, also when acquisition was not running
            // before the pause.
            IOControl.Refresh(true);

            if (resumeAcquisition)
            {
                uEyeRequestResume();
            }
        }

        /// <summary>
        /// This works like PauseSystem but checks only the traversing camera and leaves the form
        /// enabled.
        /// </summary>
        private bool PauseTraversingCamera()
        {
            bool wasRunning = Vision.Instance != null && MyVision.IsTCRunning;

            if (wasRunning)
            {
                uEyeRequestTraversingCameraPause();
            }

            return wasRunning;
        }

        private void ResumeTraversingCamera(bool resumeAcquisition)
        {
            if (resumeAcquisition)
            {
                uEyeRequestTraversingCameraResume();
            }
        }

        private void ReloadCompanyLogo()
        {
            string fileName = Path.Combine(Directories.PathConfig, Files.CompanyLogoFileName);
            
            if (File.Exists(fileName))
            {
                // Image.FromStream needs its stream for as long as the image lives. Copying it
                // into a new Bitmap lets the stream be closed while the picture box keeps its own
                // copy.
                var fs = new FileStream(fileName, FileMode.Open);
                using (Image streamImage = Image.FromStream(fs))
                {
                    this.pictureBox_CompanyLogo.Image = new Bitmap(streamImage);
                }
                fs.Close();
            }
        }

        private void nqNumericTextBox_RedCorr_ValueChanged(object sender, object value, out object acceptedValue)
        {
            // Each white balance average is limited to 0 to 255, stored, and then the color
            // correction is recalculated from all three averages.
            StripeCameraSettings.WhiteBalRedAverage = AuxMath.LimitValue((int) value, 0, 255);
            acceptedValue = StripeCameraSettings.WhiteBalRedAverage;
            uEyeCalculateColorCorr();
        }

        private void nqNumericTextBox_GreenCorr_ValueChanged(object sender, object value, out object acceptedValue)
        {
            StripeCameraSettings.WhiteBalGreenAverage = AuxMath.LimitValue((int) value, 0, 255);
            acceptedValue = StripeCameraSettings.WhiteBalGreenAverage;
            uEyeCalculateColorCorr();
        }

        private void nqNumericTextBox_BlueCorr_ValueChanged(object sender, object value, out object acceptedValue)
        {
            StripeCameraSettings.WhiteBalBlueAverage = AuxMath.LimitValue((int) value, 0, 255);
            acceptedValue = StripeCameraSettings.WhiteBalBlueAverage;
            uEyeCalculateColorCorr();
        }

        private void HandleColorCorrectionTextBoxes()
        {
            nqNumericTextBox_RedCorr.SetText(StripeCameraSettings.WhiteBalRedAverage);
            nqNumericTextBox_GreenCorr.SetText(StripeCameraSettings.WhiteBalGreenAverage);
            nqNumericTextBox_BlueCorr.SetText(StripeCameraSettings.WhiteBalBlueAverage);

            // For a grayscale master camera only the blue box stays visible, with a gray
            // background.
            if (m_CameraSettings.UseVision && StripeCameraControl.Instance.Master.IsGrayScale)
            {
                nqNumericTextBox_GreenCorr.Visible = false;
                nqNumericTextBox_RedCorr.Visible = false;
                nqNumericTextBox_BlueCorr.BackColor = Color.Gray;
            }
        }

        private void butEmpty_Click(object sender, EventArgs e)
        {
            // Clears only the displayed list; a file already written by the Write File button is
            // left as it is.
            lstDebug.Items.Clear();
        }

        private void butStartLog_Click(object sender, EventArgs e)
        {
        }

        private void butStopLog_Click(object sender, EventArgs e)
        {
        }

        private void butWriteFile_Click(object sender, EventArgs e)
        {
            // StreamWriter with a path overwrites any earlier debug log file, and each list item
            // is written as one line of its ToString text.
            StreamWriter debugLog = new StreamWriter(Path.Combine(Directories.PathDebug, Files.DebugLogFileName));
            foreach (object displayedObject in this.lstDebug.Items)
            {
                debugLog.WriteLine(displayedObject.ToString());
            }
            debugLog.Close();
        }

        private void butCatchLiveAverageImage_Click(object sender, EventArgs e)
        {
            // The button turns red at once, before the live average image is caught.
            butCatchLiveAverageImage.BackColor = Color.Red;
            EventCatchLiveAverageImage();
        }

        private void butSetTraversingCameraTriggerOffset_Click(object sender, EventArgs e)
        {
            bool disableSendTriggerOffsetFromSystem = MyVision.DisableSendTriggerOffsetFromSystem;

            int triggerOffset = 0;
            // The offset stays 0 unless the flag is set. A failed TryParse also leaves it 0.
            if (disableSendTriggerOffsetFromSystem)
            {
                int.TryParse(nqNumericTextBox_TraversingCameraTriggerOffset.Text, out triggerOffset);
            }
            MyVision.SendTriggerOffsetFromDebug(triggerOffset, disableSendTriggerOffsetFromSystem, ImageAcquisitionSettings.TraversingCamera_IsHardwareFullResolutionMode);
            // The caption follows the flag read at the start of this handler: "Release" when it
            // was set, "Set Trigger Offset" otherwise.
            butSetTraversingCameraTriggerOffset.Text = disableSendTriggerOffsetFromSystem ? "Release" : "Set Trigger Offset";
        }


        private void nqNumericTextBox_WebMovement_ValueChanged(object sender, object value, out object acceptedValue)
        {
            // The value is stored without limits.
            RegistrationSettings.WebMovementXMax_mm = (double) value;
            acceptedValue = RegistrationSettings.WebMovementXMax_mm;
        }

        private void butLiveAverageImage_Click(object sender, EventArgs e)
        {
            EventLiveAverageImage();
        }

        private void nqNumericTextBox_TraversingCameraTriggerOffset_ValueChanged(object sender, object value, out object acceptedValue)
        {
            // Any integer is accepted and nothing is stored; the offset is read from the box's
            // text when the set button is clicked.
            acceptedValue = (int) value;
        }

        private void nqNumericTextBox_LeftPadding_ValueChanged(object sender, object value, out object acceptedValue)
        {
            int PaddingLeft = m_ScanModeInspectionSettings.LeftPaddings[selectedCameraIDMinus1];
            // The new left padding is limited to 0 to width − 3, which leaves at least 3 pixels of
            // the sensor after it.
            int PaddingLeft_tmp = AuxMath.LimitValue((int)value, 0, StripeCameraSettings.StripeCameraSensorWidthPX-3);
            int numberOfUsedPixels_mem = m_ScanModeInspectionSettings.StripeWidthNumberOfUsedPixels[selectedCameraIDMinus1];
            // This remainder is taken with the old left padding. For example, width 1024, old left
            // 100 and 600 used pixels give 324. A new left of 800 then gives 800 + 324 = 1124 >
            // 1024, so the right value becomes 1024 − 800 = 224.
            int PaddingRight_tmp = StripeCameraSettings.StripeCameraSensorWidthPX - PaddingLeft - numberOfUsedPixels_mem;
            // If the new left padding plus that remainder fits within the sensor, the remainder
            // stays the right padding, which UpdatePaddingValuesLeftRight takes. Otherwise the
            // right padding is width - new left. For example, a new left of 200 gives
            // 200 + 148 <= 2048, so 2048 - 200 - 148 = 1700 pixels are used.
            int PaddingRight_new = (PaddingLeft_tmp + PaddingRight_tmp <= StripeCameraSettings.StripeCameraSensorWidthPX) ?
                PaddingRight_tmp : StripeCameraSettings.StripeCameraSensorWidthPX - PaddingLeft_tmp;
            UpdatePaddingValuesLeftRight(selectedCameraIDMinus1, PaddingLeft_tmp, PaddingRight_new);
            acceptedValue = PaddingLeft_tmp;
        }

        private void nqNumericTextBox_RightPadding_ValueChanged(object sender, object value, out object acceptedValue)
        {
            int PaddingLeft = m_ScanModeInspectionSettings.LeftPaddings[selectedCameraIDMinus1];
            int numberOfUsedPixels_mem = m_ScanModeInspectionSettings.StripeWidthNumberOfUsedPixels[selectedCameraIDMinus1];
            // The number of used pixels is limited to 3 to the sensor width. The left padding is
            // kept unless the two together pass the width. For example, width 1024, left 300 and
            // 900 used give 1200 > 1024, so left becomes 1024 − 900 = 124.
            int numberOfUsedPixels_tmp = AuxMath.LimitValue((int)value, 3, StripeCameraSettings.StripeCameraSensorWidthPX);
            int PaddingLeft_tmp = (numberOfUsedPixels_tmp + PaddingLeft <= StripeCameraSettings.StripeCameraSensorWidthPX) ?
                PaddingLeft : StripeCameraSettings.StripeCameraSensorWidthPX - numberOfUsedPixels_tmp;
            UpdatePaddingValuesLeftRight(selectedCameraIDMinus1, PaddingLeft_tmp, numberOfUsedPixels_tmp);
            acceptedValue = numberOfUsedPixels_tmp;
        }


        private void SetIOPins(IOPins pin, bool high)
        {
            // The button handlers update their flag before calling here, so IOManuallyActivated is
            // true while at least one of the four manual outputs is set.
            bool isAnyOutputSet = m_SetDefectOutput | m_SetFinalStopOutput | m_SetSlowDownOutput | m_SetInspectionActiveOutput;
            IOControlSettings.IOManuallyActivated = isAnyOutputSet;
            // A running inspection is switched off before any pin is set by hand.
            if (InspectionService.InspectionEnabled)
            {
                InspectionService.DeactivateInspection("Setting IO manually");
            }

            IOControl.SetIO(pin, high, true);
        }

        private void butSetDefectOutput_Click(object sender, EventArgs e)
        {
            // The defect output is labeled "Reverse" when rewind handling is set to signal output.
            string signalName = RewindHandling.SignalOutput == IOControlSettings.RewindHandling ? "Reverse" : "Defect";
            // Each click inverts the flag, then the caption and color show the new state: red with
            // "Reset" while the output is set, light gray with "Set" while it is not.
            if (m_SetDefectOutput)
            {
                m_SetDefectOutput = false;
                this.butSetDefectOutput.Text = "Set " + signalName + " Output";
                this.butSetDefectOutput.BackColor = Color.LightGray;
            }
            else
            {
                m_SetDefectOutput = true;
                this.butSetDefectOutput.Text = "Reset " + signalName +" Output";
                this.butSetDefectOutput.BackColor = Color.Red;
            }

            SetIOPins(IOPins.Defect, m_SetDefectOutput);
        }

        /// <summary>
        /// Same toggle pattern as the defect output, for the final stop pin.
        /// </summary>
        private void butSetFinalStopOutput_Click(object sender, EventArgs e)
        {
            if (m_SetFinalStopOutput)
            {
                m_SetFinalStopOutput = false;
                this.butSetFinalStopOutput.Text = "Set Final Stop Output";
                this.butSetFinalStopOutput.BackColor = Color.LightGray;
            }
            else
            {
                m_SetFinalStopOutput = true;
                this.butSetFinalStopOutput.Text = "Reset Final Stop Output";
                this.butSetFinalStopOutput.BackColor = Color.Red;
            }

            SetIOPins(IOPins.FinalStop, m_SetFinalStopOutput);
        }

        /// <summary>
        /// Same toggle pattern, for the slow down pin.
        /// </summary>
        private void butSetSlowDownOutput_Click(object sender, EventArgs e)
        {
            if (m_SetSlowDownOutput)
            {
                m_SetSlowDownOutput = false;
                this.butSetSlowDownOutput.Text = "Set Slow Down Output";
                this.butSetSlowDownOutput.BackColor = Color.LightGray;
            }
            else
            {
                m_SetSlowDownOutput = true;
                this.butSetSlowDownOutput.Text = "Reset Slow Down Output";
                this.butSetSlowDownOutput.BackColor = Color.Red;
            }

            SetIOPins(IOPins.SlowDown, m_SetSlowDownOutput);
        }

        /// <summary>
        /// Same toggle pattern, for the inspection active pin.
        /// </summary>
        private void btnSetInspectionActive_Click(object sender, EventArgs e)
        {
            if (m_SetInspectionActiveOutput)
            {
                m_SetInspectionActiveOutput = false;
                this.btnSetInspectionActive.Text = "Set Inspection Active";
                this.btnSetInspectionActive.BackColor = Color.LightGray;
            }
            else
            {
                m_SetInspectionActiveOutput = true;
                this.btnSetInspectionActive.Text = "Reset Inspection Active";
                this.btnSetInspectionActive.BackColor = Color.Red;
            }

            SetIOPins(IOPins.InspectionActive, m_SetInspectionActiveOutput);
        }



        private void butShowCalibration_Click(object sender, EventArgs e)
        {
            // The panel toggles only while rewinder control is ticked. Without it, every click
            // hides the panel.
            panelCurve.Visible = nqCheckBox_RewinderControl.Checked && !panelCurve.Visible;
        }


        private void butCalibrateCurve_Click(object sender, EventArgs e)
        {
            // cf is handed to the popup as its callback, together with a message that asks the
            // user to press OK at full machine speed.
            StatusMessageService.PopupMessage("Run with full machine speed and press ok to recalibrate.", 
                () =>
                {
                    cf();
                },
                null, null, MessageButtons.OkCancel);
        }

        /// <summary>
        /// Drops the braking curve, so that it is measured again from the next stops, and shows
        /// the chart of the empty curve.
        /// </summary>
        private void cf()
        {
            (ServiceExtensions.Settings[SettingsType.BrakingCurve] as IBrakingCurveSettings)?.Recalibrate();
            // The chart is refilled at once, so it shows the curve as it stands after Recalibrate.
            FillBrakingChart();
        }

        private void nqComboBox_BayerFilter_SelectedIndexChanged(object sender, EventArgs e)
        {
            nqComboBox box = sender as nqComboBox;
            if (box == null)
            {
                return;
            }

            // The Vision path pauses the stripe cameras before switching the color mode and
            // resumes them afterward only if they were running.
            if (m_CameraSettings.UseVision)
            {
                bool wasRunning = PauseSystem();

                // Direct debayering is used only when white balance files exist and the first
                // entry is selected. Every other choice falls back to the Bayer definition.
                StripeCameraSettings.UseDirectDebayering = StripeCameraControl.Instance.WhiteBalanceFilesAvailable && box.SelectedIndex == 0;

                if (StripeCameraSettings.UseDirectDebayering)
                {
                    MyVision.SetCurrentColorProcessingMode(box.SelectedKey);
                }
                else
                {
                    MyVision.SetCurrentBayerDefinition(box.SelectedKey);
                    // The empty key clears any color processing mode set earlier, so only the
                    // Bayer definition applies.
                    MyVision.SetCurrentColorProcessingMode("");
                }

                // The stored reference image is dropped after every change that alters the
                // captured image.
                ReferenceImageService.DiscardReferenceImage();

                ResumeSystem(wasRunning);
            }
            else
            {
                // Without Vision the filter is stored in the camera settings even when no Vision
                // instance exists; it reaches the cameras only when an instance is present.
                nqBayerFilter selectedItem = (nqBayerFilter)box.SelectedKey;
                m_CameraSettings.BayerFilter = selectedItem;
                if (Vision.Instance != null)
                {
                    bool wasRunning = PauseSystem();
                    MyVision.SetCurrentColorConverterForStripeCameras(selectedItem.ColorConversionMode);
                    ReferenceImageService.DiscardReferenceImage();
                    ResumeSystem(wasRunning);
                }
            }
        }

        private void nqComboBox_TraversingCameraBayerFilter_SelectedIndexChanged(object sender, EventArgs e)
        {
            nqComboBox box = sender as nqComboBox;
            if (box == null)
            {
                return;
            }

            // The traversing camera filter is applied without pausing any camera, unlike the
            // stripe camera filter.
            nqBayerFilter selectedItem = (nqBayerFilter) box.SelectedKey;
            EagleViewCameraImageSettings.BayerFilter = selectedItem;
            if (Vision.Instance != null)
            {
                MyVision.SetCurrentColorConverterForTraversingCamera(selectedItem.ColorConversionMode);
            }
        }

        private void nqComboBox_TraversingCameraEdgeEnhancement_SelectedIndexChanged(object sender, EventArgs e)
        {
            nqComboBox box = sender as nqComboBox;
            if (box == null)
            {
                return;
            }

            // Only the enhancement's sharpen value is passed to the traversing camera; the whole
            // item is kept in the settings.
            nqEdgeEnhancement selectedItem = (nqEdgeEnhancement)box.SelectedKey;
            EagleViewCameraImageSettings.EdgeEnhancement = selectedItem;
            if (Vision.Instance != null)
            {
                MyVision.SetCurrentEdgeEnhancementForTraversingCamera(selectedItem.SharpenValue);
            }
        }

        private void nqComboBox_StrobeMode_SelectedIndexChanged(object sender, EventArgs e)
        {
            nqComboBox box = sender as nqComboBox;
            if (box == null)
            {
                return;
            }

            if (m_CameraSettings.UseVision)
            {
                bool wasRunning = PauseSystem();

                MyVision.SetCurrentShutterMode(box.SelectedKey);

                ReferenceImageService.DiscardReferenceImage();

                ResumeSystem(wasRunning);
            }
            else
            {
                // Without Vision the strobe mode is stored first. When cameras are present, the
                // color correction is recalculated after the shutter mode changes.
                nqStrobeMode selectedItem = (nqStrobeMode)box.SelectedKey;
                StrobeIlluminationSettings.StrobeMode = selectedItem;
                if (Vision.Instance != null)
                {
                    bool wasRunning = PauseSystem();
                    MyVision.SetShutterModeForStripeCameras(selectedItem);
                    uEyeCalculateColorCorr();
                    ReferenceImageService.DiscardReferenceImage();
                    ResumeSystem(wasRunning);
                }
            }

            ReferenceImageService.DiscardReferenceImage();
        }

        private void nqNumericTextBox_MasterGain_ValueChanged(object sender, object value, out object acceptedValue)
        {
            bool wasRunning = PauseSystem();
            // The gain is limited to 0 to 100. Settings use the 0-based camera index, while Vision
            // calls take the 1-based camera ID.
            IDSCameraSettings.SetMasterGain(selectedCameraIDMinus1, AuxMath.LimitValue((int)value, 0, 100));
            if (Vision.Instance != null)
            {
                MyVision.SetMasterGain(selectedCameraIDMinus1 + 1, IDSCameraSettings.GetMasterGains()[selectedCameraIDMinus1], -1, -1, -1);
            }

            // The accepted value is read back from the settings, so the box shows the limited
            // value. For example, an entry of 130 is shown as 100.
            acceptedValue = IDSCameraSettings.GetMasterGains()[selectedCameraIDMinus1];
            UpdateCameraIDDependedValues();
            ReferenceImageService.DiscardReferenceImage();
            ResumeSystem(wasRunning);
        }

        private void nqCheckBox_GainBoost_CheckedChanged(object sender, EventArgs e)
        {
            bool wasRunning = PauseSystem();

            IDSCameraSettings.SetGainBoost(
                selectedCameraIDMinus1,
                nqCheckBox_GainBoost.Checked);
            if (Vision.Instance != null)
            {
                // The boost is read back from the settings for the selected camera and passed to
                // that camera by its 1-based ID.
                MyVision.SetGainBoost(selectedCameraIDMinus1 + 1, IDSCameraSettings.GetGainBoosts()[selectedCameraIDMinus1]);
            }
            UpdateCameraIDDependedValues();

            ReferenceImageService.DiscardReferenceImage();
            ResumeSystem(wasRunning);
        }

        private void nqComboBox_Language_SelectedIndexChanged(object sender, EventArgs e)
        {
            // All C# code: Apply language change when TubeScan is restarted.
            UserIOSettings.CurrentLanguage = (Language)nqComboBox_Language.SelectedIndex;
            // Only the current thread's language changes now; the message then asks for a restart.
            TubeScanLanguages.SetCurrentThreadLanguage(UserIOSettings.CurrentLanguage);
            nqMessageBox.Show(TubeResources.UserMessages.RESTART_TUBESCAN, nqMessageBox.nqMessageBoxButton.Ok, true);
        }

        /// <summary>
        /// Delivers the DLL version.
        /// </summary>
        public static string GetDLLVersion()
        {
            string version = null;
            // The simulation flag from the command line decides whether the real or the simulated
            // camera library reports its version.
            if(!CommandLineParser.UseSimArg.UseSimulation)
            {
                version = nqEye.GetDLLVersion();
            }
            else
            {
                version = nqEyeSimulation.GetDLLVersion();
            }
            return version;
        }

        /// <summary>
        /// Updates info boxes about camera and sensor.
        /// </summary>
        public void UpdateInfos()
        {
            lbxCameraInfo.Items.Clear();

            var nqeye_version = GetDLLVersion();
            lbxCameraInfo.Items.Add(nqeye_version);

            // The expected camera count is passed in along with the simulation state.
            int noOfCameras = nqEye.GetNumberOfCameras(!CommandLineParser.UseSimArg.UseSimulation, HardwareSettings.FullNumberOfCamerasExpected);
            string connected = $"Connected cameras: {noOfCameras}";
            lbxCameraInfo.Items.Add(connected);

            // Sensor info is requested only for an open selected camera. The "not available" line
            // is added only when no Vision instance exists.
            if (tsProductionData.CameraInitializedOK)
            {
                int cameraId = selectedCameraIDMinus1 + 1;

                if (Vision.Instance != null)
                {
                    if (MyVision.IsOpen(cameraId))
                    {
                        MyVision.GetSensorInfo(cameraId);
                    }
                }
                else
                {
                    lbxCameraInfo.Items.Add("Sensor info not available!");
                }
            }
        }

        private void cmbxEdgeEnhancement_SelectedIndexChanged(object sender, EventArgs e)
        {
            nqComboBox box = sender as nqComboBox;
            if (box == null)
            {
                return;
            }

            // Only the selected key is stored; no camera is updated here.
            m_SharpenVisualSettings.SelectedSettingsKey = box.SelectedKey;
        }

        protected override void OnActivated(EventArgs e)
        {
            base.OnActivated(e);

            // Data is reloaded on every activation, so values changed elsewhere show up when the
            // window gets focus.
            ReloadData(false, true);

            if (!this.CanFocus)
                SendToBack();
        }

        private void nqNumericTextBox_ColorSaturation_ValueChanged(object sender, object value, out object acceptedValue)
        {
            // The box shows the value that the matrix calculation returns, not the value entered.
            acceptedValue = MyVision.SetColorSaturationByMatrixCalculation((double)value);
        }

        private void nqNumericTextBox_ColorSaturationU_ValueChanged(object sender, object value, out object acceptedValue)
        {
            bool wasRunning = PauseSystem();

            // The value is stored without limits. The saturation is then applied to the stripe
            // cameras while they are paused.
            StripeCameraSettings.ColorSaturationU = (int) value;
            acceptedValue = StripeCameraSettings.ColorSaturationU;

            uEyeSetColorSaturationForStripeCameras();
            ReferenceImageService.DiscardReferenceImage();

            ResumeSystem(wasRunning);
        }

        private void nqNumericTextBox_ColorSaturationV_ValueChanged(object sender, object value, out object acceptedValue)
        {
            bool wasRunning = PauseSystem();

            StripeCameraSettings.ColorSaturationV = (int)value;
            acceptedValue = StripeCameraSettings.ColorSaturationV;

            uEyeSetColorSaturationForStripeCameras();
            ReferenceImageService.DiscardReferenceImage();

            ResumeSystem(wasRunning);
        }

        private void nqCheckBox_SoftwareTriggerForStripeCamerasEnabled_CheckedChanged(object sender, EventArgs e)
        {
            HardwareSettings.SoftwareTrigger = nqCheckBox_SoftwareTriggerForStripeCamerasEnabled.Checked;

            // The new setting is stored before SetSoftwareTrigger runs, so that call sees it.
            SetSoftwareTrigger();

            if (HardwareSettings.SoftwareTrigger)
            {
                // Math.Round uses banker's rounding by default. For example, 12.5 shows as 12 and
                // 13.5 as 14.
                nqNumericTextBox_SoftwareTriggerMaxFPS.SetText((int)Math.Round(HardwareSettings.SoftwareTriggerSpeed));
            }
        }
    }
}
