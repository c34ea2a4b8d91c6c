using System;
using System.Diagnostics.CodeAnalysis;
using System.Drawing;
using System.Linq;
using System.Windows.Forms;
using AuxiliaryFunctions;
using TubeControls;
using Brilato.Core;
using Brilato.Core.InspectionConfig;
using Brilato.Core.SystemSettings;
using JalbeNix.ServiceRegistry;
using TubeContracts.Configuration;
using TubeContracts.Configuration.EagleView;
using TubeContracts.Configuration.Inspection;
using TubeContracts.Enums;
using TubeContracts.Hardware;
using TubeHardware;
using CommandLineParser = AuxiliaryFunctions.CommandLineParser;

#pragma warning disable CA1816 // Dispose-Methoden müssen SuppressFinalize aufrufen

namespace TubeForms
{
    /// <summary>
    /// This window holds all data for system settings.
    /// </summary>
    public partial class nqSettingsWindow : System.Windows.Forms.Form
    {
        private IHRDefectInspectionRecipe PrimarySet { get { return m_ClearLabelInspectionSettings.IsEnabled ? m_HRDefectClearLabelSettings : (IHRDefectInspectionRecipe)m_HRDefectSettings; } }

        private void nqNumericTextBox_SoftwareTriggerMaxFPS_ValueChanged(object sender, object value, out object acceptedValue)
        {
            // The entered value is treated as frames per minute and cast straight to int, so the
            // text box must deliver an int here. For example, 1200 gives 20 frames per second.
            double FPS = (int)value / 60.0; //FPS pro Sekunde (FPM / 60)
            // Stripe height in metres; a zero height makes MPS infinite here and FPS infinite in
            // SetSoftwareTrigger.
            double rasterHeight = m_ScanModeInspectionSettings.CameraCorrectedStripeHeight_mm / 1000; //Height in Meter.
            double MPS = FPS / rasterHeight; //Meter pro Sekunde

            // The round trip from FPM to frames per second and back cancels out exactly (MPS *
            // rasterHeight equals FPS), so this stores value/60*60. SetSoftwareTrigger may
            // overwrite it with the value the hardware accepted, and the box then shows that
            // rounded value.
            HardwareSettings.SoftwareTriggerSpeed = MPS * rasterHeight * 60.0; //ausgegebene eingestellte FPM - zurückgerechnet wg. Rundung und Hardware!
            SetSoftwareTrigger();

            // Read back after SetSoftwareTrigger so the box shows the speed the hardware actually
            // accepted, not the one that was typed.
            acceptedValue = (int)Math.Round(HardwareSettings.SoftwareTriggerSpeed);
        }

        /// <summary>
        /// Applies HardwareSettings.SoftwareTrigger to the cameras or the IO board, depending on
        /// the firmware revision. Revisions below 3 drive the cameras directly; from 3 on, the IO
        /// board generates the trigger.
        /// </summary>
        private void SetSoftwareTrigger()
        {
            if (HardwareSettings.SoftwareTrigger)
            {
                // SoftwareTriggerSpeed is stored per minute. For example, 30 m/min with a 0.05 m
                // stripe gives 0.5 m/s and 10 frames per second.
                double MPS = HardwareSettings.SoftwareTriggerSpeed / 60.0; //Liniengeschwindigkeit gibt Meter pro Sekunde an!
                double rasterHeight = m_ScanModeInspectionSettings.CameraCorrectedStripeHeight_mm / 1000; //Height in Meter.
                double FPS = MPS / rasterHeight;

                if (HardwareSettings.FirmwareRevision < 3)
                {
                    // Cameras are paused and external triggering is turned off before the rate
                    // changes, and the prior running state is restored at the end, so no frames
                    // are captured at a mixed rate.
                    var isActive = PauseSystem();
                    MyVision?.SetExternalTriggerEnabledState(false);
                    if (m_CameraSettings.UseVision)
                    {
                        uEyeSetFrameRateForStripeCameras(FPS);
                    }
                    else
                    {
                        // Without the vision path the trigger is set as a period in microseconds.
                        // For example, 10 FPS gives 100000 µs.
                        uEyeSetTriggerDelayForStripeCameras((int)(1e6 / FPS));
                    }
                    // The reference image was taken at the old rate and is dropped so it is not
                    // compared against new frames.
                    ReferenceImageService.DiscardReferenceImage();
                    ResumeSystem(isActive);
                }
                else
                {
                    // The IO board returns the frame rate it actually set, which can differ
                    // through rounding. It is converted back to FPM so the stored speed matches
                    // the hardware.
                    double orgAmSpeed = IOControl.SetSoftwareTrigger(FPS);
                    HardwareSettings.SoftwareTriggerSpeed = orgAmSpeed * rasterHeight * 60.0; //ausgegebene eingestellte FPM - zurückgerechnet wg. Rundung und Hardware!
                }
            }
            else
            {
                if (HardwareSettings.FirmwareRevision < 3)
                {
                    // With the software trigger off, older firmware hands triggering back to the
                    // external signal; newer firmware stops the board trigger by setting a rate of
                    // 0.
                    MyVision?.SetExternalTriggerEnabledState(true);
                }
                else
                {
                    IOControl.SetSoftwareTrigger(0);
                }
            }
        }

        private void uEyeRequestPause()
        {
            if (Vision.Instance != null)
            {
                MyVision.ChangeStripeCameraStateSync(uEyeThreadState.Pause);
            }
        }

        private void uEyeRequestResume()
        {
            if (Vision.Instance != null)
            {
                MyVision.ChangeStripeCameraStateSync(uEyeThreadState.Freerun);
            }
        }
        #region Eagle View

        private void uEyeRequestTraversingCameraPause()
        {
            if (Vision.Instance != null)
            {
                MyVision.ChangeTraversingCameraStateSync(uEyeThreadState.Pause);
            }
        }

        private void uEyeRequestTraversingCameraResume()
        {
            if (Vision.Instance != null)
            {
                MyVision.ChangeTraversingCameraStateSync(uEyeThreadState.Freerun);
            }
        }

        /// <summary>
        /// Recomputes the stripe AOIs from the current mirror settings, so it must run after
        /// MirrorLeftRight or MirrorUpDown has been changed. The line skip count for copying
        /// stripes depends on the same AOI and is refreshed with it.
        /// </summary>
        private void uEyeInitStripeAOI()
        {
            if (Vision.Instance != null)
            {
                MyVision.InitStripeAOIs(WebViewingSettings.MirrorLeftRight,
                    WebViewingSettings.MirrorUpDown,
                    StripeCameraSettings.StripeCameraSensorHeightPX,
                    StripeCameraSettings.StripeCameraSensorWidthPX,
                    m_ScanModeInspectionSettings.CameraStripeHeight_lines,
                    m_ScanModeInspectionSettings.GlobalStripeOffset,
                    m_ScanModeInspectionSettings.StripeOffsetArray(),
                    StripeCameraSettings.AoiStartOffset,
                    StripeCameraSettings.AoiExpansionSize);

                tsProductionData.Instance.UpdateNumberOfLinesToSkipFromTopDuringCopyStripe();
            }
        }

        private void uEyeSetPhysicalStripeHeight()
        {
            if (Vision.Instance != null)
            {
                MyVision.SetPhysicalStripeHeight(m_ScanModeInspectionSettings.StripeCamera_EncoderStripeOffset_pulses,
                    m_ScanModeInspectionSettings.StripeCamera_EncoderStripeHeightWithOffset_pulses,
                    WebViewingSettings.MirrorLeftRight,
                    WebViewingSettings.MirrorUpDown,
                    StripeCameraSettings.StripeCameraSensorHeightPX,
                    StripeCameraSettings.StripeCameraSensorWidthPX,
                    m_ScanModeInspectionSettings.CameraStripeHeight_lines,
                    m_ScanModeInspectionSettings.GlobalStripeOffset,
                    m_ScanModeInspectionSettings.StripeOffsetArray(),
                    StripeCameraSettings.AoiStartOffset,
                    StripeCameraSettings.AoiExpansionSize,
                    HardwareSettings.StripeCameraResolutionMM);

                // The IO board may round the pulse count to a value the camera supports. The user
                // is told when the count actually used differs from the configured one.
                var encoderStripeHeight = IOControl.SetStripeHeight(m_ScanModeInspectionSettings.StripeCamera_EncoderStripeHeightWithOffset_pulses);
                if (encoderStripeHeight != m_ScanModeInspectionSettings.StripeCamera_EncoderStripeHeightWithOffset_pulses)
                {
                    _ = StatusMessageService.PopupMessage(string.Format("Encoder pulses have been changed from {0} to {1} for compatibility reasons with the camera. Using a different stripe height might improve results.", m_ScanModeInspectionSettings.StripeCamera_EncoderStripeHeightWithOffset_pulses, encoderStripeHeight));
                }
            }
        }

        private void uEyeSetColorSaturationForStripeCameras()
        {
            if (Vision.Instance != null)
            {
                // Camera indices start at 1 and run up to the expected count inclusive.
                for (int i = 1; i <= HardwareSettings.NumberOfStripeCamerasExpected; i++)
                {
                    MyVision.SetColorSaturationUVChannelBased(i, StripeCameraSettings.ColorSaturationU, StripeCameraSettings.ColorSaturationV);
                }
            }
        }

        private void uEyeSetColorSaturationForTraversingCamera()
        {
            if (Vision.Instance != null && MyVision.TraversingCamera != null)
            {
                MyVision.TraversingCamera.SetSaturation(EagleViewCameraImageSettings.ColorSaturationU, EagleViewCameraImageSettings.ColorSaturationV);
            }
        }

        private void uEyeSetTriggerDelayForStripeCameras(int us)
        {
            if (Vision.Instance != null)
            {
                MyVision.SetTriggerDelayForStripeCameras(us);
            }
        }

        private void uEyeSetFrameRateForStripeCameras(double fps)
        {
            if (Vision.Instance != null)
            {
                MyVision.SetFrameRateForStripeCameras(fps);
            }
        }

        private void uEyeSetSoftwareTriggerForTraversingCameraEnabled()
        {
            if (Vision.Instance != null)
            {
                // The two values select the traversing camera trigger source depending on whether
                // the software trigger is on.
                int trigger = HardwareSettings.SoftwareTrigger ? 4104 : 4097;
                MyVision.SetTriggerForTraversingCameras(trigger);
            }
        }

        private void uEyeSetLeftRightMirrorForStripeCameras()
        {
            if (Vision.Instance != null)
            {
                MyVision.SetLeftRightMirrorForStripeCameras(WebViewingSettings.MirrorLeftRight);
            }
        }

        private void uEyeSetLeftRightMirrorForTraversingCamera()
        {
            if (Vision.Instance != null && MyVision.TraversingCamera != null)
            {
                MyVision.SetLeftRightMirrorForTraversingCameras(WebViewingSettings.TraversingCameraMirrorLeftRight);
            }
        }

        private void uEyeSetUpDownMirrorForStripeCameras()
        {
            if (Vision.Instance != null)
            {
                MyVision.SetUpDownMirrorForStripeCameras(WebViewingSettings.MirrorUpDown);
                // The up/down mirror changes which lines count as the top of a stripe, so the skip
                // count is refreshed.
                tsProductionData.Instance.UpdateNumberOfLinesToSkipFromTopDuringCopyStripe();
            }
        }

        private void uEyeSetUpDownMirrorForTraversingCamera()
        {
            if (Vision.Instance != null)
            {
                MyVision.SetUpDownMirrorForTraversingCameras(WebViewingSettings.TraversingCameraMirrorUpDown);
            }
        }

        private void uEyeCalculateColorCorr()
        {
            if (Vision.Instance != null)
            {
                MyVision.CalculateColorCorrForStripeCameras(tsProductionData.Instance.UseWhiteBalanceShadowBuffer,
                    tsMemory.Instance.WhiteBalanceBuffer,
                    tsMemory.Instance.WhiteBalanceShadowBuffer,
                    StripeCameraSettings.WhiteBalBlueAverage,
                    StripeCameraSettings.WhiteBalGreenAverage,
                    StripeCameraSettings.WhiteBalRedAverage,
                    WebViewingSettings.MirrorUpDown,
                    WebViewingSettings.MirrorLeftRight,
                    m_ScanModeInspectionSettings.BackingBarIsAngled,
                    InspectionSettings.GenerateDebugImages);
            }
        }

        private void nqCheckBox_EnableWhiteBalance_CheckedChanged(object sender, EventArgs e)
        {
            ReferenceImageService.DiscardReferenceImage();
            StripeCameraSettings.UseWhiteBalance = nqCheckBox_EnableWhiteBalance.Checked;
        }

        private void nqCheckBox_HasAlt1WebViewing_CheckedChanged(object sender, EventArgs e)
        {
            string selectedKey = WebViewingSettings.SelectedSettingsKey;
            bool mirrorLeftRight = WebViewingSettings.MirrorLeftRight;
            WebViewingSettings.AllowAlt1WebViewing = nqCheckBox_HasAlt1WebViewing.Checked;
            SetEnabledAlt1(WebViewingSettings.AllowAlt1WebViewing);
            // When alternative viewing is disabled while it is active, selection falls back to the
            // normal settings set.
            if (!WebViewingSettings.AllowAlt1WebViewing && WebViewingSettings.SelectedSettingsKey != "NORMAL")
            {
                WebViewingSettings.SelectedSettingsKey = "NORMAL";
            }
            // The way in use changed: the main window sets the cameras and the IO to it.
            if (WebViewingSettings.SelectedSettingsKey != selectedKey)
            {
                GD.SystemProvider.RaiseChangeWebViewingSetting((nqWebViewingSetting)WebViewingSettings.GetSettings(WebViewingSettings.SelectedSettingsKey), mirrorLeftRight != WebViewingSettings.MirrorLeftRight);
            }
        }
        /// <summary>
        /// Konfiguriert die Centered LeftRight-Einstellung im Settings-Fenster anzuwenden und zu verwalten
        /// </summary>

        private void Change_MirrorLeftRight(bool value, string propertyKey)
        {
            if (WebViewingSettings.SelectedSettingsKey == propertyKey)
            {
                var isActive = PauseSystem();
                try
                {
                    WebViewingSettings.MirrorLeftRight = value;
                    uEyeInitStripeAOI();
                    uEyeSetLeftRightMirrorForStripeCameras();
                    uEyeCalculateColorCorr();
                    EventChangeLeftRightMirrorMode?.Invoke();
                    ReferenceImageService.DiscardReferenceImage();
                }
                finally
                {
                    ResumeSystem(isActive);
                }
            }
            else
            {
                WebViewingSettings.GetSettings(propertyKey).MirrorLeftRight = value;
            }
        }

        /// <summary>
        /// Konfiguriert die Centered UpDown-Einstellung im Settings-Fenster anzuwenden und zu verwalten
        /// </summary>
        private void Change_MirrorUpDown(bool value, string propertyKey)
        {
            if (WebViewingSettings.SelectedSettingsKey == propertyKey)
            {
                var isActive = PauseSystem();
                try
                {
                    WebViewingSettings.MirrorUpDown = value;
                    // The order of mirroring and AOI setup depends on the camera path: with vision the
                    // mirror is set before the AOIs are built, otherwise after. In both cases the
                    // color correction runs last, on the final geometry.
                    if (m_CameraSettings.UseVision)
                    {
                        uEyeSetUpDownMirrorForStripeCameras();
                    }
                    uEyeInitStripeAOI();
                    if (!m_CameraSettings.UseVision)
                    {
                        uEyeSetUpDownMirrorForStripeCameras();
                    }
                    uEyeCalculateColorCorr();
                    // Listeners update the parameters that depend on the mirror only after the cameras
                    // and AOIs have been reconfigured.
                    EventChangeUpDownMirrorMode?.Invoke(); // Aktualisierung der horizontalen Parameter nach dem Update
                    ReferenceImageService.DiscardReferenceImage();
                }
                finally
                {
                    ResumeSystem(isActive);
                }
            }
            else
            {
                //Initialsetting for the correct startview for hard changed switch position of up/down mirror
                WebViewingSettings.GetSettings(propertyKey).MirrorUpDown = value;
            }


        }

        /// <summary>
        /// Konfiguriert die Centered Invertierung der Encoderdirektion im Settings-Fenster anzuwenden und zu verwalten
        /// </summary>
        private void Change_InvertEncoderDirection(bool value, string propertyKey)
        {
            if (WebViewingSettings.SelectedSettingsKey == propertyKey)
            {
                WebViewingSettings.InvertEncoderDirection = value;
                // The IO board expects the non-inverted direction flag, hence the negation.
                IOControl.SetEncoderDirection(!WebViewingSettings.InvertEncoderDirection);
            }
            else
            {
                WebViewingSettings.GetSettings(propertyKey).InvertEncoderDirection = value;
            }
        }

        /// <summary>
        /// Konfiguriert die Centered LiveBild-Rotationseinstellung im Settings-Fenster anzuwenden und zu verwalten
        /// </summary>
        private void Change_RotateLiveImage(bool value, string propertyKey)
        {
            if (WebViewingSettings.SelectedSettingsKey == propertyKey)
            {
                // Inspection is stopped before rotation changes because its results would no
                // longer match the image orientation.
                InspectionService.DeactivateInspection("Rotation changed");
                var isActive = PauseSystem();
                WebViewingSettings.RotateLiveImage = value;
                ResumeSystem(isActive);
            }
            else
            {
                WebViewingSettings.GetSettings(propertyKey).RotateLiveImage = value;
            }
        }

        /// <summary>
        /// Konfiguriert die TraversingCamera LeftRight-Einstellung im Settings-Fenster anzuwenden und zu verwalten
        /// </summary>

        private void Change_TraversingCameraMirrorLeftRight(bool value, string propertyKey)
        {
            if (WebViewingSettings.SelectedSettingsKey == propertyKey)
            {
                var isActive = PauseTraversingCamera();
                WebViewingSettings.TraversingCameraMirrorLeftRight = value;
                uEyeSetLeftRightMirrorForTraversingCamera();
                ResumeTraversingCamera(isActive);
            }
            else
            {
                WebViewingSettings.GetSettings(propertyKey).TraversingCameraMirrorLeftRight = value;
            }
        }

        /// <summary>
        /// Konfiguriert die TraversingCamera UpDown-Einstellung im Settings-Fenster anzuwenden und zu verwalten
        /// </summary>
        private void Change_TraversingCameraMirrorUpDown(bool value, string propertyKey)
        {
            if (WebViewingSettings.SelectedSettingsKey == propertyKey)
            {
                var isActive = PauseTraversingCamera();
                WebViewingSettings.TraversingCameraMirrorUpDown = value;
                uEyeSetUpDownMirrorForTraversingCamera();
                ResumeTraversingCamera(isActive);
            }
            else
            {
                //Initialsetting for the correct startview for hard changed switch position of up/down mirror
                WebViewingSettings.GetSettings(propertyKey).TraversingCameraMirrorUpDown = value;
            }
        }

        /// <summary>
        /// Konfiguriert die TraversingCamera Invertierung der X-Achsendirektion im Settings-Fenster anzuwenden und zu verwalten
        /// </summary>
        private void Change_TraversingCameraOppositeXOrientations(bool value, string propertyKey)
        {
            // These orientation flags are always stored only, never pushed to hardware here, even
            // for the selected set.
            WebViewingSettings.GetSettings(propertyKey).TraversingCameraOppositeXOrientations = value;
        }

        /// <summary>
        /// Konfiguriert die TraversingCamera Invertierung der Y-Achsendirektion im Settings-Fenster anzuwenden und zu verwalten
        /// </summary>
        private void Change_TraversingCameraOppositeYOrientations(bool value, string propertyKey)
        {
            WebViewingSettings.GetSettings(propertyKey).TraversingCameraOppositeYOrientations = value;
        }
        #endregion Eagle View
        #region Region for normal View
        //LR
        private void nqCheckBox_EnableLeftRightMirror_CheckedChanged_norm(object sender, System.EventArgs e)
        {
            Change_MirrorLeftRight(nqCheckBox_EnableLeftRightMirror_norm.Checked, "NORMAL");
        }

        private void nqCheckBox_EnableUpDownMirror_CheckedChanged_norm(object sender, System.EventArgs e)
        {
            Change_MirrorUpDown(nqCheckBox_EnableUpDownMirror_norm.Checked, "NORMAL");
        }

        private void nqCheckBox_InvertEncoderDirection_CheckedChanged_norm(object sender, EventArgs e)
        {
            Change_InvertEncoderDirection(nqCheckBox_InvertEncoderDirection_norm.Checked, "NORMAL");
        }

        private void nqCheckBox_RotateLiveImage_CheckedChanged_norm(object sender, EventArgs e)
        {
            Change_RotateLiveImage(nqCheckBox_RotateLiveImage_norm.Checked, "NORMAL");
        }

        #endregion
        #region Alt1
        private void nqCheckBox_EnableLeftRightMirror_CheckedChanged_alt1(object sender, System.EventArgs e)
        {
            Change_MirrorLeftRight(nqCheckBox_EnableLeftRightMirror_alt1.Checked, "ALT1");
        }

        private void nqCheckBox_EnableUpDownMirror_CheckedChanged_alt1(object sender, System.EventArgs e)
        {
            Change_MirrorUpDown(nqCheckBox_EnableUpDownMirror_alt1.Checked, "ALT1");
        }
        private void nqCheckBox_InvertEncoderDirection_CheckedChanged_alt1(object sender, EventArgs e)
        {
            Change_InvertEncoderDirection(nqCheckBox_InvertEncoderDirection_alt1.Checked, "ALT1");
        }

        private void nqCheckBox_RotateLiveImage_CheckedChanged_alt1(object sender, EventArgs e)
        {
            Change_RotateLiveImage(nqCheckBox_RotateLiveImage_alt1.Checked, "ALT1");
        }
        #endregion
        private void ckbxHRCoupledFilter_CheckedChanged(object sender, EventArgs e)
        {

        }

        private void gbxPlacementControl_Paint(object sender, PaintEventArgs e)
        {
            GroupBox gbx = (GroupBox)sender;
            // Clears the group box background on every paint.
            e.Graphics.Clear(gbx.BackColor);
        }

        private void nqCheckBox_DefectSignalControl_CheckedChanged(object sender, EventArgs e)
        {
            IOControlSettings.DefectControlForCurrentModeEnabled = nqCheckBox_DefectSignalControl.Checked;
            // Signal flags apply to the current mode only; the placement controls are refreshed to
            // match the new enable state.
            UpdatePlacementControls();
        }

        private void nqCheckBox_RewinderControl_CheckedChanged(object sender, EventArgs e)
        {
            IOControlSettings.RewinderControlForCurrentModeEnabled = nqCheckBox_RewinderControl.Checked;
            UpdatePlacementControls();
        }

        [SuppressMessage("Critical Maintainability", "CA1508:Avoid dead conditional code", Justification = "checked in nested anonymous function.")]
        private void tabSettings_Selected(object sender, TabControlEventArgs e)
        {
            if (e.Action == TabControlAction.Selected)
            {
                // The tab flags are reset on every selection, so at most one of them is true.
                mDiagnosisTabSelected = e.TabPage == tabDiagnosis;
                if (mDiagnosisTabSelected)
                {
                    SystemProvider_TraversingCamera_SyncLedsStateChanged(tsTCProductionData.Instance.CameraSyncLedsState);
                }
                mDebugTabSelected = e.TabPage == tabDebug;
                mTCDebugTabSelected = e.TabPage == tabTCDebug;
                mWorkflowDebugTabSelected = e.TabPage == tabWorkflowDebug;
                // Only a visible page is remembered as the last selected one.
                if (e.TabPage != null && e.TabPage.Visible)
                {
                    selectedTabPage = e.TabPage;
                }
                if (tabSettings.SelectedTab == tabSettings.TabPages[tabTCDebug.Name])
                {
                    ActualizeTabTCDebug();
                }
            }
        }

        #region NQ 2.0 TubeCamera
        /// <summary>
        /// Can be called from non-UI threads; it marshals itself onto the UI thread synchronously
        /// before touching controls. Nothing happens while TCDebugUpdateable is false.
        /// </summary>
        private void ActualizeTabTCDebug()
        {
            if (TCDebugUpdateable)
            {
                if (InvokeRequired)
                {
                    Invoke(new Action(() => { ActualizeTabTCDebug(); }));
                    return;
                }
                nqIHardwareInfo controller = MyVision.Controller;

                nqNumericTextBox_CylinderLength_mm.SetText(controller.CurrentDistanceBetweenImages_mm);
                nqNumericTextBox_TriggerOffset_mm.SetText(controller.CurrentCurrentTriggerOffset_mm);

                TextBox_CylinderLength_enc.Text = "" + controller.CurrentDistanceBetweenImages_EncoderPulses;
                TextBox_TriggerOffset_enc.Text = "" + controller.CurrentTriggerOffset_EncoderPulses;
                label_HardwareFullResolution.Text = ImageAcquisitionSettings.TraversingCamera_IsHardwareFullResolutionMode ? "YES" : "NO";

                // The lowest five special mode bits are shown one per label as 0 or 1; higher bits
                // are ignored.
                ushort statusBits = controller.CurrentSpecialModes;
                int bit0, bit1, bit2, bit3, bit4;
                bit0 = ((statusBits & 0x01) > 0) ? 1 : 0;
                bit1 = ((statusBits & 0x02) > 0) ? 1 : 0;
                bit2 = ((statusBits & 0x04) > 0) ? 1 : 0;
                bit3 = ((statusBits & 0x08) > 0) ? 1 : 0;
                bit4 = ((statusBits & 0x10) > 0) ? 1 : 0;

                lbl_Bit0.Text = bit0.ToString();
                lbl_Bit1.Text = bit1.ToString();
                lbl_Bit2.Text = bit2.ToString();
                lbl_Bit3.Text = bit3.ToString();
                lbl_Bit4.Text = bit4.ToString();

                // Without an expected traversing camera and without GUI simulation, the I2C boxes
                // stay disabled. The master camera boxes use the same condition.
                if (!(HardwareSettings.TraversingCameraExpected || CommandLineParser.Arguments.Instance["TcGuiSimulation"].IsSet))
                {
                    nqCheckBox_TraverseI2C_Read.Enabled = nqCheckBox_TraverseI2C_Write.Enabled = false;
                }
                else if (Vision.Instance != null && MyVision.TraversingCamera != null)
                {
                    // Checks are set without firing their handlers, so displaying the state does
                    // not write it back. A box is shown checked when communication is not
                    // suppressed.
                    TubeControls.VisualHelper.SetCheckProgrammatically(nqCheckBox_TraverseI2C_Read, nqCheckBox_TraverseI2C_Read_CheckedChanged, !MyVision.TraversingCamera.SuppressI2CReadCommunication);
                    TubeControls.VisualHelper.SetCheckProgrammatically(nqCheckBox_TraverseI2C_Write, nqCheckBox_TraverseI2C_Write_CheckedChanged, !MyVision.TraversingCamera.SuppressI2CWriteCommunication);
                }

                if (!(HardwareSettings.TraversingCameraExpected || CommandLineParser.Arguments.Instance["TcGuiSimulation"].IsSet))
                {
                    nqCheckBox_MasterI2C_Read.Enabled = nqCheckBox_MasterI2C_Write.Enabled = false;
                }
                else if (Vision.Instance != null && MyVision.MasterCamera != null)
                {
                    TubeControls.VisualHelper.SetCheckProgrammatically(nqCheckBox_MasterI2C_Read, nqCheckBox_MasterI2C_Read_CheckedChanged, !MyVision.MasterCamera.SuppressI2CReadCommunication);
                    TubeControls.VisualHelper.SetCheckProgrammatically(nqCheckBox_MasterI2C_Write, nqCheckBox_MasterI2C_Write_CheckedChanged, !MyVision.MasterCamera.SuppressI2CWriteCommunication);
                }

                TubeControls.VisualHelper.SetCheckProgrammatically(nqCheckBox_LEDWarn, nqCheckBox_LEDWarn_CheckedChanged, !tsProductionData.Instance.StripeLEDCodeDontShowAgain);
                TubeControls.VisualHelper.SetCheckProgrammatically(nqCheckBox_SoundModeOn, nqCheckBox_SoundModeOn_CheckedChanged, tsTCProductionData.Instance.SoundJokeModeOn);
            }


        }

        #endregion NQ 2.0 TubeCamera

        #region LRInspection

        private void nqComboBox_LRInspectionDefect_SelectedIndexChanged(object sender, EventArgs e)
        {
            var comboBox = sender as nqComboBox;
            if (comboBox == null)
            {
                return;
            }

            // Switching the preset key changes which values the settings object returns; the boxes
            // are reloaded from the new preset. Senders that are not an nqComboBox are ignored.
            m_LRDefectSettings.SelectedSettingsKey = comboBox.SelectedKey;
            nqNumericTextBox_GridX.SetText(m_LRDefectSettings.GridX);
            nqNumericTextBox_GridY.SetText(m_LRDefectSettings.GridY);
            nqNumericTextBox_DefectsInRadius.SetText(m_LRDefectSettings.DefectsInRadius);
            nqNumericTextBox_SearchRadius.SetText(m_LRDefectSettings.SearchRadius);
        }

        private void nqComboBox_LRInspectionLight_SelectedIndexChanged(object sender, EventArgs e)
        {
            var comboBox = sender as nqComboBox;
            if (comboBox == null)
            {
                return;
            }
            m_LRLightSettings.SelectedSettingsKey = comboBox.SelectedKey;
            nqNumericTextBox_LightTolRed.SetText(m_LRLightSettings.LightToleranceRed);
            nqNumericTextBox_LightTolGreen.SetText(m_LRLightSettings.LightToleranceGreen);
            nqNumericTextBox_LightTolBlue.SetText(m_LRLightSettings.LightToleranceBlue);
        }

        private void nqComboBox_LRInspectionColor_SelectedIndexChanged(object sender, EventArgs e)
        {
            var comboBox = sender as nqComboBox;
            if (comboBox == null)
            {
                return;
            }
            m_LRColorSettings.SelectedSettingsKey = comboBox.SelectedKey;
            nqNumericTextBox_ColorTolRed.SetText(m_LRColorSettings.ColorToleranceRed);
            nqNumericTextBox_ColorTolGreen.SetText(m_LRColorSettings.ColorToleranceGreen);
            nqNumericTextBox_ColorTolBlue.SetText(m_LRColorSettings.ColorToleranceBlue);
        }
        #endregion

    }
}
