#region Using directives

using System;
using System.Windows;
using System.Windows.Forms;
using JalbeNix.ServiceRegistry;
using JalbeNix.ServiceRegistry.ServiceContracts;
using Brilato.Core;
using Brilato.Core.InspectionConfig;
using TubeContracts.Configuration;
using TubeContracts.Hardware;
using TubeHardware;
using TubeWpfControls.Utilities;
using TubeControls;

#endregion

namespace TubeForms
{
    public partial class nqSettingsWindow : Form
    {
        private void SetDefectSizeSettings()
        {
            IHRDefectInspectionRecipe hrDefectInspectionSettings = PrimarySet;

            if (m_ClearLabelInspectionSettings.IsEnabled)
                m_HRDefectClearLabelSettings.SelectedSettingsKey = nqComboBox_HRInspectionDefect.SelectedKey;
            else
                m_HRDefectSettings.SelectedSettingsKey = nqComboBox_HRInspectionDefect.SelectedKey;

            nqNumericTextBox_HRDefectMinWidth.SetText(hrDefectInspectionSettings.MinWidth);
            nqNumericTextBox_HRDefectMinHeight.SetText(hrDefectInspectionSettings.MinHeight);
            nqNumericTextBox_HRDefectSplashLength.SetText(hrDefectInspectionSettings.SplashLength);
            nqNumericTextBox_MinimumDensityInPercent.SetText(hrDefectInspectionSettings.MinDensityInPercent);
            txtBlobFilterThreads.SetText(InspectionSettings.NumberOfBlobFilterThreads);
            nqNumericTextBox_HRSnowLoops.SetText(m_HRDefectSettings.SnowLoops);
            nqNumericTextBox_HRSnowNeighbourhood.SetText(m_HRDefectSettings.SnowNeighbourhood);
            nqNumericTextBox_HROpenLoops.SetText(m_HRDefectSettings.OpenLoops);
            nqNumericTextBox_HROpenNeighbourhood.SetText(m_HRDefectSettings.OpenNeighbourhood);

            var averagingSettings = ((ServiceExtensions.Services[ServiceType.SettingsService] as ISettingsService)[SettingsType.AveragingSettings] as AveragingSettings);
            nqNumericTextBox_AveragingRepeatCount.SetText(averagingSettings.RepeatCount);
            VisualHelper.SetCheckProgrammatically(nqCheckBox_AveragingEnabled, nqCheckBox_AveragingEnabled_CheckedChanged, averagingSettings.Enabled);
            nqNumericTextBox_AveragingErosion.SetText(averagingSettings.ErosionSize);
            nqNumericTextBox_AveragingDilation.SetText(averagingSettings.DilationSize);
            VisualHelper.SetCheckProgrammatically(nqCheckBox_mapAll, nqCheckBox_mapAll_CheckedChanged, averagingSettings.AveragingMapAll);
            OnAveragingValueChanged();

            m_HRDefectSecondarySettings.SelectedSettingsKey = nqComboBox_HRSecondaryInspectionDefect.SelectedKey;
            nqNumericTextBox_HRDefectMinWidthSecondary.SetText(m_HRDefectSecondarySettings.MinWidth);
            nqNumericTextBox_HRDefectMinHeightSecondary.SetText(m_HRDefectSecondarySettings.MinHeight);
            nqNumericTextBox_MinimumDensityInPercentSecondary.SetText(m_HRDefectSecondarySettings.MinDensityInPercent);
            nqNumericTextBox_HRDefectSplashLengthSecondary.SetText(m_HRDefectSecondarySettings.SplashLength);

            m_HRDefectMatrixSettings.SelectedSettingsKey = nqComboBox_HRMatrixInspectionDefect.SelectedKey;
            nqNumericTextBox_HRDefectMinWidthMatrix.SetText(m_HRDefectMatrixSettings.MinWidth);
            nqNumericTextBox_HRDefectMinHeightMatrix.SetText(m_HRDefectMatrixSettings.MinHeight);
            nqNumericTextBox_MinimumDensityInPercentMatrix.SetText(m_HRDefectMatrixSettings.MinDensityInPercent);
            nqNumericTextBox_HRDefectSplashLengthMatrix.SetText(m_HRDefectMatrixSettings.SplashLength);
        }

        private void DefectSizeProfileChanged(object sender, EventArgs e)
        {
            SetDefectSizeSettings();
        }

        private void nqComboBox_HRInspectionLight_SelectedIndexChanged(object sender, EventArgs e)
        {
            var comboBox = sender as nqComboBox;
            if (comboBox == null)
                return;
            m_HRLightSettings.SelectedSettingsKey = comboBox.SelectedKey;
            nqNumericTextBox_HRLightTolRed.SetText(m_HRLightSettings.LightToleranceRed);
            nqNumericTextBox_HRLightTolGreen.SetText(m_HRLightSettings.LightToleranceGreen);
            nqNumericTextBox_HRLightTolBlue.SetText(m_HRLightSettings.LightToleranceBlue);
        }

        private void nqComboBox_HRInspectionColor_SelectedIndexChanged(object sender, EventArgs e)
        {
            var comboBox = sender as nqComboBox;
            if (comboBox == null)
                return;
            m_HRColorSettings.SelectedSettingsKey = comboBox.SelectedKey;
            nqNumericTextBox_HRColorTolRed.SetText(m_HRColorSettings.ColorToleranceRed);
            nqNumericTextBox_HRColorTolGreen.SetText(m_HRColorSettings.ColorToleranceGreen);
            nqNumericTextBox_HRColorTolBlue.SetText(m_HRColorSettings.ColorToleranceBlue);
        }

        private void nqComboBox_ScanModeInspection_SelectedIndexChanged(object sender, EventArgs e)
        {
            ChangeScanMode(sender, e, nqComboBox_ScanModeInspection.SelectedKey, nqComboBox_ScanModeInspection_SelectedIndexChanged);
            VisualHelper.SetSelectedKeyProgrammatically(nqComboBox_ScanModeInspectionTC2, nqComboBox_ScanModeInspectionTC2_SelectedIndexChanged,
                m_ScanModeInspectionSettings.SelectedSettingsKey.ToUpper());
        }

        private void nqComboBox_ScanModeInspectionTC2_SelectedIndexChanged(object sender, EventArgs e)
        {
            ChangeScanMode(sender, e, nqComboBox_ScanModeInspectionTC2.SelectedKey, nqComboBox_ScanModeInspectionTC2_SelectedIndexChanged);
            VisualHelper.SetSelectedKeyProgrammatically(nqComboBox_ScanModeInspection, nqComboBox_ScanModeInspection_SelectedIndexChanged,
                m_ScanModeInspectionSettings.SelectedSettingsKey.ToUpper());
        }

        private void ChangeScanMode(object sender, EventArgs e, string selectedKey, EventHandler hdlr)
        {
            // Ask the user if really intended to change the settings as it might be as external files, e.g. DAT files, and settings are to be changed accordingly
            if (ApplicationService.ChangeScanMode(this, (nqComboBox)sender, hdlr)
            )
            {
                bool systemStateChanged = PauseSystem();
                try
                {
                    uEyeSetPhysicalStripeHeight();
                    nqNumericTextBox_StripeOffset.SetText(m_ScanModeInspectionSettings.GetStripeOffset(selectedCameraIDMinus1));
                    nqNumericTextBox_PhysicalStripeHeight.SetText(m_ScanModeInspectionSettings.PhysicalStripeHeight_mm);
                    nqNumericTextBox_HeightCompensationFactor.SetText(m_ScanModeInspectionSettings.HeightCompensationFactor);
                    UpdateLabelCameraPhysicalStripeHeight();
                    tbxStripeHeight.Text = m_ScanModeInspectionSettings.CameraStripeHeight_lines.ToString();
                    UpdateGlobalStripeOffsetControls();
                    nqNumericTextBox_EncoderOffset.SetText(m_ScanModeInspectionSettings.StripeCamera_EncoderStripeOffset_pulses);
                    ApplyPlacementOffsetOnControls();
                    ApplyDigitalGains();
                    UpdateCameraIDDependedValues();
                    uEyeCalculateColorCorr();
                    uEyeInitStripeAOI();
                    UpdateTraversingCameraSyncLedsLocations();

                    ReferenceImageService.DiscardReferenceImage();
                }
                finally
                {
                    ResumeSystem(systemStateChanged);
                }
            }
        }

        private void nqNumericTextBox_GlobalStripeOffset_ValueChanged(object sender, object value, out object acceptedValue)
        {
            ChangeGlobalStripeOffset(sender, value, out acceptedValue);
            UpdateGlobalStripeOffsetControls();
        }

        private void nqNumericTextBox_GlobalStripeOffsetTC2_ValueChanged(object sender, object value, out object acceptedValue)
        {
            ChangeGlobalStripeOffset(sender, value, out acceptedValue);
            UpdateGlobalStripeOffsetControls();
        }

        private void ChangeGlobalStripeOffset(object sender, object value, out object acceptedValue)
        {
            bool systemStateChanged = PauseSystem();
            try
            {
                m_ScanModeInspectionSettings.GlobalStripeOffset = (int)value;
                uEyeInitStripeAOI();
                acceptedValue = m_ScanModeInspectionSettings.GlobalStripeOffset;
                ReferenceImageService.DiscardReferenceImage();
            }
            finally
            {
                ResumeSystem(systemStateChanged);
            }
        }

        private void UpdateLabelCameraPhysicalStripeHeight()
        {
            label_CameraPhysicalStripeHeight_mm.Text = $"({m_ScanModeInspectionSettings.CameraPhysicalStripeHeight_mm:0.000} / {m_ScanModeInspectionSettings.StripeCamera_EncoderStripeHeightWithOffset_mm_per_stripe:0.000} / {m_ScanModeInspectionSettings.StripeCamera_EncoderStripeHeightWithOffset_pulses})";
        }

        private void nqNumericTextBox_PhysicalStripeHeight_ValueChanged(object sender, object value, out object acceptedValue)
        {
            double limitedValue = m_ScanModeInspectionSettings.LimitPhysicalStripeHeight((double)value);
            if (limitedValue != (double)value)
            {
                bool useLimit = true;
                var w = new InteractionWindow($"Encoder would be out of range for a pysical stripe height of {value}mm. Do you want to limit this value?",
                    () => { useLimit = true; },
                    () => { useLimit = false; });
                w.ShowDialog();   // MODAL --------------------
                if (useLimit)
                    value = limitedValue;
            }
            bool systemStateChanged = PauseSystem();
            m_ScanModeInspectionSettings.PhysicalStripeHeight_mm = (double)value;
            m_ScanModeInspectionSettings.PhysicalStripeHeight_mm = m_ScanModeInspectionSettings.CameraPhysicalStripeHeight_mm;
            uEyeSetPhysicalStripeHeight();
            acceptedValue = m_ScanModeInspectionSettings.PhysicalStripeHeight_mm;
            UpdateLabelCameraPhysicalStripeHeight();
            tbxStripeHeight.Text = m_ScanModeInspectionSettings.CameraStripeHeight_lines.ToString();

            ReferenceImageService.DiscardReferenceImage();

            ResumeSystem(systemStateChanged);
            if (HardwareSettings.SoftwareTrigger)
            {
                SetSoftwareTrigger();
                nqNumericTextBox_SoftwareTriggerMaxFPS.SetText((int)Math.Round(HardwareSettings.SoftwareTriggerSpeed));
            }
        }

        private void nqNumericTextBox_HeightCompensationFactor_ValueChanged(object sender, object value, out object acceptedValue)
        {
            acceptedValue = UpdateHeightCompensation(value);
        }

        private object UpdateHeightCompensation(object value)
        {
            bool systemStateChanged = PauseSystem();
            m_ScanModeInspectionSettings.HeightCompensationFactor = (double)value;
            uEyeSetPhysicalStripeHeight();
            object accepted = m_ScanModeInspectionSettings.HeightCompensationFactor;
            UpdateLabelCameraPhysicalStripeHeight();
            tbxStripeHeight.Text = m_ScanModeInspectionSettings.CameraStripeHeight_lines.ToString();

            ReferenceImageService.DiscardReferenceImage();

            ResumeSystem(systemStateChanged);
            return accepted;
        }

        private void btnDecreaseHeightCompensation_Click(object sender, EventArgs e)
        {
            nqNumericTextBox_HeightCompensationFactor.Value =
                UpdateHeightCompensation((double)nqNumericTextBox_HeightCompensationFactor.Value - 0.001);
        }

        private void btnIncreaseHeightCompensation_Click(object sender, EventArgs e)
        {
            nqNumericTextBox_HeightCompensationFactor.Value =
                UpdateHeightCompensation((double)nqNumericTextBox_HeightCompensationFactor.Value + 0.001);
        }

        private void nqNumericTextBox_StripeOffset_ValueChanged(object sender, object value, out object acceptedValue)
        {
            bool systemStateChanged = PauseSystem();
            try
            {
                m_ScanModeInspectionSettings.SetStripeOffset(selectedCameraIDMinus1, (int)value);
                uEyeInitStripeAOI();
                UpdateCameraIDDependedValues();
                acceptedValue = m_ScanModeInspectionSettings.GetStripeOffset(selectedCameraIDMinus1);
                ReferenceImageService.DiscardReferenceImage();
            }
            finally
            {
                ResumeSystem(systemStateChanged);
            }
        }

        private void nqNumericTextBox_EncoderOffset_ValueChanged(object sender, object value, out object acceptedValue)
        {
            bool systemStateChanged = PauseSystem();
            value = m_ScanModeInspectionSettings.LimitEncoderOffsetPulses((int)value);
            m_ScanModeInspectionSettings.StripeCamera_EncoderStripeOffset_pulses = (int)value;
            uEyeSetPhysicalStripeHeight();
            acceptedValue = m_ScanModeInspectionSettings.StripeCamera_EncoderStripeOffset_pulses;
            ReferenceImageService.DiscardReferenceImage();
            ResumeSystem(systemStateChanged);
            nqNumericTextBox_PhysicalStripeHeight.SetText(m_ScanModeInspectionSettings.PhysicalStripeHeight_mm);
            nqNumericTextBox_HeightCompensationFactor.SetText(m_ScanModeInspectionSettings.HeightCompensationFactor);
            UpdateLabelCameraPhysicalStripeHeight();
            tbxStripeHeight.Text = m_ScanModeInspectionSettings.CameraStripeHeight_lines.ToString();
        }

        private void nqComboBox_CameraID_SelectedIndexChanged(object sender, EventArgs e)
        {
            UpdateCameraIDDependedValues();
        }

        private void cbxAllowPaddingChange_CheckedChanged(object sender, EventArgs e)
        {
            // minimizeStripes = WindowMode (checked = "proportional" / unchecked = "full active area")
            // m_ScanModeInspectionSettings.MinimizeStripeWidth = value easiest variable to fetch for this setting. 
            // if(m_ScanModeInspectionSettings.MinimizeStripeWidth == true), proportional box is not checked (WindowMode is "complete stripe width")
            // Enabling / disabling paddings needs a restart now since recipe saving is not triggered by the local settings gui

            var minimizeStripes = !cbxAllowPaddingChange.Checked;

            if (minimizeStripes != m_ScanModeInspectionSettings.MinimizeStripeWidth)
            {
                // Reset checkbox to original value.
                VisualHelper.SetCheckProgrammatically(cbxAllowPaddingChange, cbxAllowPaddingChange_CheckedChanged, !m_ScanModeInspectionSettings.MinimizeStripeWidth);

                StatusMessageService.PopupMessage("Enabling or disabling dynamic paddings requires a TubeScan Restart. Settings will be saved for this reason. Do you want to continue?", () =>
                {
                    // Set the padding in all cameras (image background)
                    m_ScanModeInspectionSettings.MinimizeStripeWidth = minimizeStripes;

                    // Set the padding in run-time.
                    if (nqCheckBox_RepeatInspection.Checked)
                        Brilato.Core.tsProductionData.Instance.UpdateRepeatConfig(true);
                    else
                    {
                        // Capture full width.
                        SetWindowAOIWidthInCameras();
                    }

                    // Load settings as they won't be saved automatically by the local settings gui: one of the parameters can be the dynamic padding.
                    ApplicationService.SetSettingValueAndSaveMachineSettings<bool>("GraphicalUserInterface.dynamicStripePadding", minimizeStripes);

#if !STANDALONE
                    // Restart program, because the triggers are configured only at the preinit and after a reset.
                    Restart();
#endif
                });
            }
        }

        private void UpdatePaddingValues(int cameraIDMinus1, int newLeftPadding, int newStripeWidthNumberOfUsedPixelsArray)
        {
            ReferenceImageService.DiscardReferenceImage();
            ZoneSettings.ClearZones();

            m_ScanModeInspectionSettings.SetPadding(cameraIDMinus1, newLeftPadding, newStripeWidthNumberOfUsedPixelsArray);
            UpdateCameraIDDependedValues();

            Brilato.Core.tsProductionData.Instance.UpdateRepeatConfig(true);
        }

        private void UpdatePaddingValuesLeftRight(int cameraIDMinus1, int newLeftPadding, int newRightPadding)
        {
            int width = StripeCameraSettings.StripeCameraSensorWidthPX - newLeftPadding - newRightPadding;
            UpdatePaddingValues(cameraIDMinus1, newLeftPadding, width);
        }

        /// <summary>
        /// Captures the full sensor width: every stripe camera's window starts at the left edge
        /// and uses all its pixels, and the cameras get their AOIs anew.
        /// </summary>
        private void SetWindowAOIWidthInCameras()
        {
            for (int cameraIDMinus1 = 0; cameraIDMinus1 < m_ScanModeInspectionSettings.LeftPaddings.Length; cameraIDMinus1++)
            {
                m_ScanModeInspectionSettings.SetPadding(cameraIDMinus1, 0, StripeCameraSettings.StripeCameraSensorWidthPX);
            }
            UpdateCameraIDDependedValues();
            PerformActionWhenCameraStopped(uEyeInitStripeAOI);
        }

        private void UpdateCameraIDDependedValues()
        {
            selectedCameraIDMinus1 = ((ListControl)nqComboBox_CameraID).SelectedIndex;
            labelCameraSerialNo.Text = selectedCameraIDMinus1 == -1 ? "" : HardwareSettings.CameraSerialNumbers[selectedCameraIDMinus1];
            nqNumericTextBox_StripeOffset.SetText(selectedCameraIDMinus1 == -1 ? 0 : m_ScanModeInspectionSettings.GetStripeOffset(selectedCameraIDMinus1));
            nqNumericTextBox_LeftPadding.SetText(selectedCameraIDMinus1 == -1 ? 0 : m_ScanModeInspectionSettings.LeftPaddings[selectedCameraIDMinus1]);
            tbxWidth.Text = m_ScanModeInspectionSettings.StripeWidthNumberOfUsedPixels == null || selectedCameraIDMinus1 == -1 ? "" : m_ScanModeInspectionSettings.StripeWidthNumberOfUsedPixels[selectedCameraIDMinus1].ToString();
            nqNumericTextBox_RightPadding.SetText(m_ScanModeInspectionSettings.StripeWidthNumberOfUsedPixels == null || selectedCameraIDMinus1 == -1 ? 0 :
                StripeCameraSettings.StripeCameraSensorWidthPX - m_ScanModeInspectionSettings.LeftPaddings[selectedCameraIDMinus1] - m_ScanModeInspectionSettings.StripeWidthNumberOfUsedPixels[selectedCameraIDMinus1]);

            nqNumericTextBox_LeftPadding.Enabled = nqNumericTextBox_RightPadding.Enabled = !m_ScanModeInspectionSettings.MinimizeStripeWidth;
            VisualHelper.SetCheckProgrammatically(cbxAllowPaddingChange, cbxAllowPaddingChange_CheckedChanged, !m_ScanModeInspectionSettings.MinimizeStripeWidth);

            panelGainVision.Visible = m_CameraSettings.UseVision;
            panel_Gain.Visible = !m_CameraSettings.UseVision;
            if (m_CameraSettings.UseVision)
            {
                SetDigitalGain();
                labelDigitalGainRange.Text = MyVision.DigitalGainInfo.ToString();
            }
            else
            {
                nqNumericTextBox_MasterGain.SetText(selectedCameraIDMinus1 == -1 ? 0 : IDSCameraSettings.GetMasterGains()[selectedCameraIDMinus1]);
                VisualHelper.SetCheckProgrammatically(nqCheckBox_GainBoost, nqCheckBox_GainBoost_CheckedChanged, selectedCameraIDMinus1 != -1 && IDSCameraSettings.GetGainBoosts()[selectedCameraIDMinus1]);
            }
            UpdateInfos();
        }

        private void SetDigitalGain()
        {
            var proposed = m_ScanModeInspectionSettings.GetDigitalGain(selectedCameraIDMinus1);
            var value = MyVision.SetDigitalGain(selectedCameraIDMinus1, proposed);
            numericTextBoxVisionGain.SetText(value);
            m_ScanModeInspectionSettings.SetDigitalGain(selectedCameraIDMinus1, value);
        }

        private void nqCheckBox_RegistrationFineTuning_CheckedChanged(object sender, EventArgs e)
        {
            RegistrationSettings.EnableRegistrationFineTuning = nqCheckBox_RegistrationFineTuning.Checked;
        }

        private void nqCheckBox_MissingTriggerDetection_CheckedChanged(object sender, EventArgs e)
        {
            m_CameraSettings.EnableStripeCamerasMissingTriggerDetection = nqCheckBox_MissingTriggerDetection.Checked;
            if (Vision.Instance != null)  // when not yet valid, it is applied later on
                MyVision.EnableMissingTriggerDetection = m_CameraSettings.EnableStripeCamerasMissingTriggerDetection;
        }

        private void nqCheckBox_CoarseInspectionEdgeTolerantMode_CheckedChanged(object sender, EventArgs e)
        {
            InspectionService.DeactivateInspection("CoarseInspectionEdgeTolerantMode");
            System.Threading.Thread.Sleep(250);

            InspectionSettings.EdgeTolerantMode = nqCheckBox_CoarseInspectionEdgeTolerantMode.Checked;

            nqCheckBox_FineInspectionEdgeTolerantMode.Checked = InspectionSettings.EdgeTolerantMode;
        }

        private void nqCheckBox_FineInspectionEdgeTolerantMode_CheckedChanged(object sender, EventArgs e)
        {
            InspectionService.DeactivateInspection("FineInspectionEdgeTolerantMode");
            System.Threading.Thread.Sleep(250);

            InspectionSettings.EdgeTolerantMode = nqCheckBox_FineInspectionEdgeTolerantMode.Checked;

            nqCheckBox_CoarseInspectionEdgeTolerantMode.Checked = InspectionSettings.EdgeTolerantMode;

            if (!InspectionSettings.EdgeTolerantMode)
                ReferenceImageService.DiscardReferenceImage();
        }

        private void textBox_CompanyName_Click(object sender, EventArgs e)
        {
            var companyName = nqTextKeyboard.GetStringFromTextKeyboard(PdfReportSettings.CompanyName);
            if (companyName != null)
            {
                PdfReportSettings.CompanyName = companyName;
                textBox_CompanyName.Text = companyName;
            }
        }

        private void textBox_AddressLine1_Click(object sender, EventArgs e)
        {
            var addressLine1 = nqTextKeyboard.GetStringFromTextKeyboard(PdfReportSettings.AddressLine1);
            if (addressLine1 != null)
            {
                PdfReportSettings.AddressLine1 = addressLine1;
                textBox_AddressLine1.Text = addressLine1;
            }
        }

        private void textBox_AddressLine2_Click(object sender, EventArgs e)
        {
            var addressLine2 = nqTextKeyboard.GetStringFromTextKeyboard(PdfReportSettings.AddressLine2);
            if (addressLine2 != null)
            {
                PdfReportSettings.AddressLine2 = addressLine2;
                textBox_AddressLine2.Text = addressLine2;
            }
        }

        private void textBox_AddressLine3_Click(object sender, EventArgs e)
        {
            var addressLine3 = nqTextKeyboard.GetStringFromTextKeyboard(PdfReportSettings.AddressLine3);
            if (addressLine3 != null)
            {
                PdfReportSettings.AddressLine3 = addressLine3;
                textBox_AddressLine3.Text = addressLine3;
            }
        }

        private void nqTextButton_CompanyLogoFilePathBrowse_Click(object sender, EventArgs e)
        {
            if (openFileDialog_ReportCompanyLogo.ShowModal() == DialogResult.OK)
            {
                string fileName = this.openFileDialog_ReportCompanyLogo.FileName;
                if (System.IO.File.Exists(fileName))
                {
                    string trgPath = System.IO.Path.Combine(AuxiliaryFunctions.IO.Directories.PathConfig, AuxiliaryFunctions.IO.Files.CompanyLogoFileName);
                    System.IO.File.Copy(fileName, trgPath, true);
                    ReloadCompanyLogo();
                }
            }

            this.BringToFront();
        }

        private void textBox_MachineNumber_Click(object sender, EventArgs e)
        {
            var machineNumber = nqTextKeyboard.GetStringFromTextKeyboard(PdfReportSettings.MachineNumber);
            if (machineNumber != null)
            {
                PdfReportSettings.MachineNumber = machineNumber;
                textBox_MachineNumber.Text = machineNumber;
            }
        }

        private void nqCheckBox_UseDefectSignalForAlarm_CheckedChanged(object sender, EventArgs e)
        {
            IOControlSettings.AlarmControlEnabled = nqCheckBox_UseDefectSignalForAlarm.Checked;
            UpdatePlacementControls();
        }

        private void cbxUseInspectionActive_CheckedChanged(object sender, EventArgs e)
        {
            IOControlSettings.InspectionActiveControlEnabled = cbxUseInspectionActive.Checked;
            UpdatePlacementControls();
        }

        private void SetDenunciator()
        {
            // Indicator enabled if either defect found is enabled and not on the controll lamp, or inspection active is enabled, but not on the defect lamp.
            var alarmEnabled = IOControlSettings.AlarmControlEnabled && (!IOControlSettings.DefectFoundOccupied || !s_licenseService.IsLicenseFeatureEnabled(Licenses.ControlLamp)) &&
                (IOControlSettings.InspectionReadyOutput != IOPins.IOLampOutInspectionIsActive);
            var inspectionActiveEnabled = IOControlSettings.InspectionActiveControlEnabled && !IOControlSettings.InspectionActiveOccupied && (IOControlSettings.InspectionReadyOutput != IOPins.IOLampOutDefectFound);

            nqNumericTextBox_AlarmSignalDuration.Enabled = alarmEnabled;

            if (alarmEnabled & inspectionActiveEnabled)
            {
                panel_UseDefectSignalForAlarm.Enabled = true;
                pictureBox__UseDefectSignalForAlarm.Image = TubeForms.Properties.Resources.Denunciator;
            }
            else if (alarmEnabled)
            {
                panel_UseDefectSignalForAlarm.Enabled = true;
                pictureBox__UseDefectSignalForAlarm.Image = TubeForms.Properties.Resources.DenunciatorInspectionActiveGray;
            }
            else if (inspectionActiveEnabled)
            {
                panel_UseDefectSignalForAlarm.Enabled = false;
                pictureBox__UseDefectSignalForAlarm.Image = TubeForms.Properties.Resources.DenunciatorDefectGray;
            }
            else
            {
                panel_UseDefectSignalForAlarm.Enabled = false;
                pictureBox__UseDefectSignalForAlarm.Image = TubeForms.Properties.Resources.DenunciatorGray;
            }
        }

        private void nqComboBox_NumberOfFeeds_SelectedIndexChanged(object sender, EventArgs e)
        {
            InspectionSettings.NumberOfParallelFeedsInAlgorithms =
                int.Parse(nqComboBox_NumberOfFeeds.Text);
            NumberOfParallelFeedsInAlgorithmsChanged?.Invoke();
        }

        private void nqCheckBox_UseAvx2_CheckedChanged(object sender, EventArgs e)
        {
            tsProcessor.Instance.useAVX2 = nqCheckBox_UseAvx2.Checked;
        }

        private void nqCheckBox_TraversingCameraSoftwareTriggerEnabled_CheckedChanged(object sender, EventArgs e)
        {
            bool cameraPaused = PauseTraversingCamera();

            Brilato.Core.tsTCProductionData.Instance.SoftwareTriggerEnabled = nqCheckBox_TraversingCameraSoftwareTriggerEnabled.Checked;
            uEyeSetSoftwareTriggerForTraversingCameraEnabled();

            ResumeTraversingCamera(cameraPaused);
        }

        private void nqCheckBox_TraversingCameraLeftRightMirror_CheckedChanged_norm(object sender, EventArgs e)
        {
            Change_TraversingCameraMirrorLeftRight(nqCheckBox_TraversingCameraLeftRightMirror_norm.Checked, "NORMAL");
        }

        private void nqCheckBox_TraversingCameraUpDownMirror_CheckedChanged_norm(object sender, EventArgs e)
        {
            Change_TraversingCameraMirrorUpDown(nqCheckBox_TraversingCameraUpDownMirror_norm.Checked, "NORMAL");
        }

        private void nqCheckBox_TraversingCameraAndStripeCamerasHaveOppositeMechanicalXOrientations_CheckedChanged_norm(object sender, EventArgs e)
        {
            Change_TraversingCameraOppositeXOrientations(nqCheckBox_TraversingCameraAndStripeCamerasHaveOppositeMechanicalXOrientations_norm.Checked, "NORMAL");
        }
    }
}
