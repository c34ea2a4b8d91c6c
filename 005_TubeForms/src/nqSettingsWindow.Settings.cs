/*
 * Writes numeric and check-box edits into placement, averaging, inspection, roll-map, overload,
 * recording and camera settings. The numeric handlers share one signature: each receives the
 * entered value, stores it and returns the stored value in acceptedValue, so the box shows what
 * was kept. Several handlers keep pairs consistent. The medium and large defect sizes stay
 * strictly ordered in whichever mode is active, and the two placement-offset boxes mirror one
 * shared value. Averaging settings are fetched from the data store service on each call instead of
 * being held in a field.
 */
using Brilato.Core;
using System;

namespace TubeForms
{
    partial class nqSettingsWindow
    {
        private void nqNumericTextBox_slowDownSpeed_ValueChanged(object sender, object value, out object acceptedValue)
        {
            PlacementSettings.SlowDownSpeed_mpmin = (double) value;
            acceptedValue = PlacementSettings.SlowDownSpeed_mpmin;
        }

        private void label66_Click(object sender, EventArgs e)
        {
            
        }

        private void nqNumericTextBox_AveragingRepeatCount_ValueChanged(object sender, object value, out object acceptedValue)
        {
            Brilato.Core.AveragingSettings pdms = (JalbeNix.ServiceRegistry.ServiceExtensions.Services[JalbeNix.ServiceRegistry.ServiceType.STYPE_DataStoreService] as JalbeNix.ServiceRegistry.ServiceContracts.ISettingsService)[JalbeNix.ServiceRegistry.ServiceContracts.SettingsType.STYPE_AveragingSettings] as Brilato.Core.AveragingSettings;
            pdms.RepeatCount = (int) value;
            acceptedValue = pdms.RepeatCount;
            // Re-reads Active after the repeat count is stored, so the erosion and dilation boxes
            // are enabled only while it is true.
            OnAveragingValueChanged();
        }

        private void OnAveragingValueChanged()
        {
            Brilato.Core.AveragingSettings pdms = (JalbeNix.ServiceRegistry.ServiceExtensions.Services[JalbeNix.ServiceRegistry.ServiceType.STYPE_DataStoreService] as JalbeNix.ServiceRegistry.ServiceContracts.ISettingsService)[JalbeNix.ServiceRegistry.ServiceContracts.SettingsType.STYPE_AveragingSettings] as Brilato.Core.AveragingSettings;
            nqNumericTextBox_AveragingErosion.Enabled = nqNumericTextBox_AveragingDilation.Enabled = pdms.Active;
        }

        private void nqNumericTextBox_AveragingErosion_ValueChanged(object sender, object value, out object acceptedValue)
        {
            Brilato.Core.AveragingSettings pdms = (JalbeNix.ServiceRegistry.ServiceExtensions.Services[JalbeNix.ServiceRegistry.ServiceType.STYPE_DataStoreService] as JalbeNix.ServiceRegistry.ServiceContracts.ISettingsService)[JalbeNix.ServiceRegistry.ServiceContracts.SettingsType.STYPE_AveragingSettings] as Brilato.Core.AveragingSettings;
            pdms.ErosionSize = (int) value;
            acceptedValue = pdms.ErosionSize;
        }

        private void nqNumericTextBox_AveragingDilation_ValueChanged(object sender, object value, out object acceptedValue)
        {
            Brilato.Core.AveragingSettings pdms = (JalbeNix.ServiceRegistry.ServiceExtensions.Services[JalbeNix.ServiceRegistry.ServiceType.STYPE_DataStoreService] as JalbeNix.ServiceRegistry.ServiceContracts.ISettingsService)[JalbeNix.ServiceRegistry.ServiceContracts.SettingsType.STYPE_AveragingSettings] as Brilato.Core.AveragingSettings;
            pdms.DilationSize = (int) value;
            acceptedValue = pdms.DilationSize;
        }

        private void nqCheckBox24V8_CheckedChanged(object sender, EventArgs e)
        {
            InspectionSettings.Use24V8Erosion = nqCheckBox24V8.Checked;
        }

        private void nqCheckBoxInspectionFeatureSaveDebugImages_CheckedChanged(object sender, EventArgs e)
        {
            InspectionSettings.GenerateDebugInspectionFeatureImages = nqCheckBoxInspectionFeatureSaveDebugImages.Checked;
            // Listeners are notified after the flag is stored, so they see the new value; the
            // null-conditional call does nothing when no one has subscribed.
            EventVDPDebugImageSaverStateChanged?.Invoke();
        }

        private void nqNumericTextBox_MediumSizeFactor_ValueChanged(object sender, object value, out object acceptedValue)
        {
            var enteredVal = (int)value;

            // Relative mode works with the factor pair and absolute mode with the mm² pair; only
            // the active pair is checked and written.
            if (RollMapSettings.UseRelativeDefectSizeClassification)
            {
                // Medium must stay below large. Example: with a large factor of 10, entering 12
                // stores 9.
                if (enteredVal >= RollMapSettings.LargeSizeFactor)
                    enteredVal = RollMapSettings.LargeSizeFactor-1;

                RollMapSettings.MediumSizeFactor = enteredVal;
                acceptedValue = RollMapSettings.MediumSizeFactor;
            }
            else
            {
                // The same rule applies in mm²: with a large size of 500, entering 500 stores 499.
                if (enteredVal >= RollMapSettings.LargeSizeAbsoluteMM2)
                    enteredVal = RollMapSettings.LargeSizeAbsoluteMM2 - 1;

                RollMapSettings.MediumSizeAbsoluteMM2 = enteredVal;
                acceptedValue = RollMapSettings.MediumSizeAbsoluteMM2;
            }
        }

        private void nqNumericTextBox_LargeSizeFactor_ValueChanged(object sender, object value, out object acceptedValue)
        {
            var enteredVal = (int)value;

            if (RollMapSettings.UseRelativeDefectSizeClassification)
            {
                // Large must stay above medium. Example: with a medium factor of 5, entering 3
                // stores 6.
                if (enteredVal <= RollMapSettings.MediumSizeFactor)
                    enteredVal = RollMapSettings.MediumSizeFactor + 1;

                RollMapSettings.LargeSizeFactor = enteredVal;
                acceptedValue = RollMapSettings.LargeSizeFactor;
            }
            else
            {
                if (enteredVal <= RollMapSettings.MediumSizeAbsoluteMM2)
                    enteredVal = RollMapSettings.MediumSizeAbsoluteMM2 + 1;

                RollMapSettings.LargeSizeAbsoluteMM2 = enteredVal;
                acceptedValue = RollMapSettings.LargeSizeAbsoluteMM2;
            }
        }

        private void cbxUseAbsoluteSize_CheckedChanged(object sender, EventArgs e)
        {
            // Checked means absolute sizes, so the relative flag is its negation.
            RollMapSettings.UseRelativeDefectSizeClassification = !cbxUseAbsoluteSize.Checked;

            // The same two boxes edit either pair, so their values and labels switch to the pair
            // of the new mode.
            if (RollMapSettings.UseRelativeDefectSizeClassification)
            {
                nqNumericTextBox_LargeSizeFactor.SetText(RollMapSettings.LargeSizeFactor);
                nqNumericTextBox_MediumSizeFactor.SetText(RollMapSettings.MediumSizeFactor);
                labelMediumSize.Text = "Medium Size (Factor):";
                labelLargeSize.Text = "Large Size (Factor):";
            }
            else
            {
                nqNumericTextBox_LargeSizeFactor.SetText(RollMapSettings.LargeSizeAbsoluteMM2);
                nqNumericTextBox_MediumSizeFactor.SetText(RollMapSettings.MediumSizeAbsoluteMM2);
                labelMediumSize.Text = "Medium Size (mm²):";
                labelLargeSize.Text = "Large Size (mm²):";
            }
        }

        private void nqCheckBox_mapAll_CheckedChanged(object sender, EventArgs e)
        {
            ((JalbeNix.ServiceRegistry.ServiceExtensions.Services[JalbeNix.ServiceRegistry.ServiceType.STYPE_DataStoreService] as JalbeNix.ServiceRegistry.ServiceContracts.ISettingsService)[JalbeNix.ServiceRegistry.ServiceContracts.SettingsType.STYPE_AveragingSettings] as Brilato.Core.AveragingSettings).AveragingMapAll = nqCheckBox_mapAll.Checked;
        }

        private void nqCheckBox_AveragingEnabled_CheckedChanged(object sender, EventArgs e)
        {
            ((JalbeNix.ServiceRegistry.ServiceExtensions.Services[JalbeNix.ServiceRegistry.ServiceType.STYPE_DataStoreService] as JalbeNix.ServiceRegistry.ServiceContracts.ISettingsService)[JalbeNix.ServiceRegistry.ServiceContracts.SettingsType.STYPE_AveragingSettings] as Brilato.Core.AveragingSettings).Enabled = nqCheckBox_AveragingEnabled.Checked;
        }

        private void nqNumericTextBox_PlacementOffset_ValueChanged(object sender, object value, out object acceptedValue)
        {
            // Both offset boxes edit the single PlacementOffset_mm value.
            m_ScanModeInspectionSettings.PlacementOffset_mm = (int) value;
            acceptedValue = m_ScanModeInspectionSettings.PlacementOffset_mm;
            int parsedValue;
            // The other box is rewritten only when its text is not a number or differs from the
            // stored value, so a box that already matches is left alone.
            if (int.TryParse(nqNumericTextBox_PlacementOffsetDefect.Text, out parsedValue) == false || (int) acceptedValue != parsedValue)
            {
                nqNumericTextBox_PlacementOffsetDefect.SetText((int) acceptedValue);
            }
        }

        private void nqNumericTextBox_PlacementOffsetDefect_ValueChanged(object sender, object value, out object acceptedValue)
        {
            m_ScanModeInspectionSettings.PlacementOffset_mm = (int) value;
            acceptedValue = m_ScanModeInspectionSettings.PlacementOffset_mm;
            int parsedValue;
            // This mirrors the handler above and updates the first offset box in the same way.
            if (int.TryParse(nqNumericTextBox_PlacementOffset.Text, out parsedValue) == false || (int) acceptedValue != parsedValue)
            {
                nqNumericTextBox_PlacementOffset.SetText((int) acceptedValue);
            }
        }

        private void nqNumericTextBoxWasteDetectionThreshold_ValueChanged(object sender, object value, out object acceptedValue)
        {
            FlashOffDetectionSettings.BlackThreshold = (int) value;
            acceptedValue = FlashOffDetectionSettings.BlackThreshold;
        }

        private void nqSettingsWindow_Activated(object sender, EventArgs e)
        {
            // Each activation restarts threshold measurement. int.MinValue lets any measured value
            // become the new maximum, and the label stays empty until a value arrives.
            FlashOffDetectionSettings.MeasureThreshold = true;
            this.maxWasteThreshold = int.MinValue;
            labelWasteDetectionThresholdMeasurementValue.Text = string.Empty;
        }

        private void nqCheckBox_ShowCameraTemperature_CheckedChanged(object sender, EventArgs e)
        {
            Brilato.Core.tsProductionData.Instance.ShowCameraTemperature = nqCheckBox_ShowCameraTemperature.Checked;
        }

        private void nqNumericTextBox_OverloadCheckRate_ValueChanged(object sender, object value, out object acceptedValue)
        {
            var oeHandlerSettings = JalbeNix.ServiceRegistry.ServiceExtensions.Settings[JalbeNix.ServiceRegistry.ServiceContracts.SettingsType.STYPE_OverloadHandlerSettings] as JalbeNix.Vision.Contracts.IOverloadHandlerSettings;
            oeHandlerSettings.CheckOverloadStatusEverySoManyStripes = (int) value;
            acceptedValue = oeHandlerSettings.CheckOverloadStatusEverySoManyStripes;
            // A rate of 0 or less turns overload checking off, so the buffer-limit panel is
            // disabled.
            panel_OverloadBufferLimit.Enabled = (oeHandlerSettings.CheckOverloadStatusEverySoManyStripes > 0);
            MyVision.RefreshOverloadHandler();
        }

        private void nqNumericTextBox_OverloadBufferLimit_ValueChanged(object sender, object value, out object acceptedValue)
        {
            var oeHandlerSettings = JalbeNix.ServiceRegistry.ServiceExtensions.Settings[JalbeNix.ServiceRegistry.ServiceContracts.SettingsType.STYPE_OverloadHandlerSettings] as JalbeNix.Vision.Contracts.IOverloadHandlerSettings;
            // The box holds a whole percent and the setting holds a fraction, so 85 becomes 0.85.
            oeHandlerSettings.MaximumCameraBufferFillStatusPercentageBeforeStopProcessingImages = ((int)value) / 100.0;
            // Rounding is needed because the product is not exact: 0.29 * 100 gives
            // 28.999999999999996, which a plain cast would turn into 28.
            acceptedValue = (int)Math.Round(oeHandlerSettings.MaximumCameraBufferFillStatusPercentageBeforeStopProcessingImages * 100);
            MyVision.RefreshOverloadHandler();
        }

        private void nqCheckBox_RecorderStartLiveRecording_CheckedChanged(object sender, EventArgs e)
        {
            Brilato.Core.tsProductionData.Instance.MakeFilm = nqCheckBox_RecorderStartLiveRecording.Checked;
            // HandleFilmSettings locks the mode and repeat controls while recording and keeps the
            // check box in step with MakeFilm.
            HandleFilmSettings();
        }

        private void nqComboBox_RecorderMode_SelectedIndexChanged(object sender, EventArgs e)
        {
            // The index is cast straight to RecordingMode, so the combo items must follow the
            // order of the enum's values.
            Brilato.Core.Film.FilmMaker.Instance.ChangeMode((Brilato.Core.Film.RecordingMode)nqComboBox_RecorderMode.SelectedIndex);
        }

        private void nqNumericTextBox_RecordNumRepeats_ValueChanged(object sender, object value, out object acceptedValue)
        {
            int val;

            // When the value's text is not an integer, acceptedValue is -1 and the repeat count
            // stays unchanged.
            if (int.TryParse(value.ToString(), out val))
            {
                acceptedValue = val;
                Brilato.Core.Film.FilmMaker.Instance.NumberOfRepeatsToRecord = val;
            }
            else
                acceptedValue = -1;
        }

        private void HandleFilmSettings()
        {
            var allowsModification = !Brilato.Core.tsProductionData.Instance.MakeFilm;
            nqComboBox_RecorderMode.Enabled = allowsModification;
            nqNumericTextBox_RecordNumRepeats.Enabled = allowsModification;
            // Setting Checked to the value it already has raises no CheckedChanged, so calling
            // this from the check box's own handler does not loop.
            nqCheckBox_RecorderStartLiveRecording.Checked = Brilato.Core.tsProductionData.Instance.MakeFilm;
        }

        private void nqNumericUpDown_NumberOfMissingTriggerAsEmergencyError_ValueChanged(object sender, object value, out object acceptedValue)
        {
            m_CameraSettings.NumberOfMissingTriggerAsEmergencyError = (int) value;
            // The stored count, not the raw entry, is passed to the event.
            Brilato.Core.tsProductionData.RaiseSetMissedTriggerAsEmergencyError(m_CameraSettings.NumberOfMissingTriggerAsEmergencyError);
            acceptedValue = m_CameraSettings.NumberOfMissingTriggerAsEmergencyError;
        }
    }
}
