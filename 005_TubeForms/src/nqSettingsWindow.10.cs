/*
 * Event handlers for a settings form. Each handler copies a control's new value into a shared
 * settings object, a camera object or the singleton camera stream writer. Handlers for numeric
 * boxes store the value and then return the stored value as acceptedValue, so the box shows what
 * the setting now holds. The recorder page works differently: its checkboxes toggle state on the
 * stream writer and then call ActualizeRecorderPageOptions, which rebuilds every recorder checkbox
 * from that state. A few handlers also refresh the reference image, notify the system provider or
 * push modes to the camera after the write.
 */
namespace TubeForms
{
    using AuxiliaryFunctions;
    using AuxiliaryFunctions.IO;
    using Brilato.Core;
    using Brilato.Core.Converter;
    using Brilato.Core.InspectionConfig;
    using System;
    using System.Diagnostics;
    using System.Drawing;
    using System.IO;
    using System.Windows.Forms;
    using TubeContracts;
    using TubeContracts.Configuration;
    using TubeContracts.Enums;
    using TubeContracts.Hardware;
    using TubeControls;
    using TubeForms.Properties;
    using TubeResources.Properties;
    using TubeUtilities;
    using JalbeNix.ServiceRegistry;
    using Debug = System.Diagnostics.Debug;
    using CommandLineParser = AuxiliaryFunctions.CommandLineParser;

    /// <summary>
    /// Contains all user accessible settings of the StripeCam application.
    /// </summary>
    public partial class nqSettingsWindow : Form
    {
        /// <summary>
        /// Handle the simulation live stream.
        /// </summary>
        /// <param name="sender">Is sender.</param>
        /// <param name="e">Is event arguments.</param>
        private void btnSaveSimStream_Click(object sender, EventArgs e)
        {
            // The button both starts and stops recording; which action runs depends only on the
            // writer's IsRecordingOn flag, not on the button text.
            if (!TubeSystem.CameraLiveStream.CameraStreamWriter.Instance.IsRecordingOn)
            {
                // Each recording gets its own subfolder under the simulation output path, named
                // from the current time down to milliseconds, so two quick recordings do not share
                // a folder.
                var fullDir = Directories.CreateDateTimeSubDir(Directories.PathSimulationOutput, null, "yyyy-MM-dd_HH-mm-ss-fff");
                // If the folder cannot be created, the click does nothing: the writer is not
                // started and the button keeps its text and colour.
                if (fullDir == null)
                {
                    return;
                }

                // The writer's current line-number and sync-LED drawing settings are read back and
                // passed to Start, so a recording uses whatever the recorder checkboxes last set.
                var lineNumberModifier = TubeSystem.CameraLiveStream.CameraStreamWriter.Instance.lineNumberDraw;
                var syncLedStateDraw = TubeSystem.CameraLiveStream.CameraStreamWriter.Instance.syncLedStateDraw;

                // The frame width is the stripe sensor width in pixels, and the camera count is
                // the number of stripe cameras expected. If Start returns false, the button stays
                // unchanged and no settings or images are copied, although the folder already
                // exists.
                if (TubeSystem.CameraLiveStream.CameraStreamWriter.Instance.Start(StripeCameraSettings.StripeCameraSensorWidthPX, HardwareSettings.NumberOfStripeCamerasExpected, fullDir, lineNumberModifier, syncLedStateDraw))
                {
                    // A red button with this text marks the recording state until a successful
                    // Stop resets it in the else branch.
                    btnSaveSimStream.Text = "Stop record simualtion stream";
                    btnSaveSimStream.BackColor = Color.Red;

                    // save settings and calibration files together with the simulation input files
                    StorageService.Backup(fullDir, "DEFAULT_JOB", null);

                    // save white balance images
                    string[] whiteBalanceFiles = Directory.GetFiles(Directories.PathConfig, Files.DefaultWhiteBalanceFilenamePrefix + "*.bmp");
                    // Every white-balance bitmap in the config folder whose name starts with the
                    // default prefix is copied beside the recording. The true argument overwrites
                    // a file of the same name in the target folder.
                    foreach (string file in whiteBalanceFiles)
                    {
                        string target = Path.Combine(fullDir, Path.GetFileName(file));
                        File.Copy(file, target, true);
                    }
                }
            }
            else
            {
                // The button changes back only when Stop reports success; otherwise it stays red
                // with the stop text.
                if (TubeSystem.CameraLiveStream.CameraStreamWriter.Instance.Stop())
                {
                    btnSaveSimStream.Text = "Record simulation stream";
                    btnSaveSimStream.BackColor = SystemColors.Control;
                }
            }
        }

        /// <summary>
        /// Disables / Enables recorder options 
        /// </summary>
        private void ActualizeRecorderPageOptions()
        {
            // Each recorder checkbox is set from the writer's state rather than from user input.
            // Each call passes the checkbox together with its own change handler and the value to
            // show, so the boxes always mirror the writer.
            VisualHelper.SetCheckProgrammatically(nqCheckBox_RecordLineNumbers, nqCheckBox_RecordLineNumbers_CheckedChanged,
                TubeSystem.CameraLiveStream.CameraStreamWriter.Instance.lineNumberDraw.isEnabled);

            VisualHelper.SetCheckProgrammatically(nqCheckBox_RecordSimulationLedCode, nqCheckBox_RecordLedCode_CheckedChanged,
                TubeSystem.CameraLiveStream.CameraStreamWriter.Instance.syncLedStateDraw.isEnabled);

            // The three option checkboxes act like a radio group. Each one is checked only when
            // options equals its own enum value, so at most one is checked, and none is when
            // options is SaveAll or any other value.
            VisualHelper.SetCheckProgrammatically(nqCheckBox_RecordOptionGoodLedCode, nqCheckBox_RecordOptionGoodLedCode_CheckedChanged,
                TubeSystem.CameraLiveStream.CameraStreamWriter.Instance.options == TubeSystem.CameraLiveStream.nqCameraWriterEaVOptions.SaveOnlyIfGoodLedCode);

            VisualHelper.SetCheckProgrammatically(nqCheckBox_RecordOptionAnyLedCode, nqCheckBox_RecordOptionAnyLedCode_CheckedChanged,
                TubeSystem.CameraLiveStream.CameraStreamWriter.Instance.options == TubeSystem.CameraLiveStream.nqCameraWriterEaVOptions.SaveIfNoSyncLedPresent);

            VisualHelper.SetCheckProgrammatically(nqCheckBox_RecordOptionWrongLedCode, nqCheckBox_RecordOptionWrongLedCode_CheckedChanged,
                TubeSystem.CameraLiveStream.CameraStreamWriter.Instance.options == TubeSystem.CameraLiveStream.nqCameraWriterEaVOptions.SaveWhenLedCodeWrong);

            // The chained assignment enables or disables all three option checkboxes together,
            // depending only on whether a traversing camera is expected. The checked state is
            // still set above even when the boxes are disabled.
            nqCheckBox_RecordOptionGoodLedCode.Enabled = nqCheckBox_RecordOptionAnyLedCode.Enabled = nqCheckBox_RecordOptionWrongLedCode.Enabled = HardwareSettings.TraversingCameraExpected;
        }

        /// <summary>
        /// Record line numbers - changed event.
        /// Toggles recorder line number option.
        /// </summary>
        /// <param name="sender">Is sender.</param>
        /// <param name="e">Is event arguments.</param>
        private void nqCheckBox_RecordLineNumbers_CheckedChanged(object sender, EventArgs e)
        {
            // The handler flips the stored flag instead of reading the checkbox. The Actualize
            // call then realigns the checkbox with the writer, so the two cannot drift apart.
            TubeSystem.CameraLiveStream.nqLineNumberDraw config = TubeSystem.CameraLiveStream.CameraStreamWriter.Instance.lineNumberDraw;
            config.isEnabled = !config.isEnabled;
            // The modified value is written back through the property as a whole, not changed in
            // place on the writer.
            TubeSystem.CameraLiveStream.CameraStreamWriter.Instance.lineNumberDraw = config;
            ActualizeRecorderPageOptions();
        }

        /// <summary>
        /// Record simulation led code - changed event.
        /// Toggles recorder led code option.
        /// </summary>
        /// <param name="sender">Is sender.</param>
        /// <param name="e">Is event arguments.</param>
        private void nqCheckBox_RecordLedCode_CheckedChanged(object sender, EventArgs e)
        {
            // Works the same way as the line-number toggle: read the sync-LED drawing settings,
            // invert isEnabled, write them back, then resync the page.
            TubeSystem.CameraLiveStream.nqSyncLedStateDraw config = TubeSystem.CameraLiveStream.CameraStreamWriter.Instance.syncLedStateDraw;
            config.isEnabled = !config.isEnabled;
            TubeSystem.CameraLiveStream.CameraStreamWriter.Instance.syncLedStateDraw = config;
            ActualizeRecorderPageOptions();
        }

        /// <summary>
        /// Record option any existing led code - changed event.
        /// Toggles recorder led code option to any existing code.
        /// </summary>
        /// <param name="sender">Is sender.</param>
        /// <param name="e">Is event arguments.</param>
        private void nqCheckBox_RecordOptionAnyLedCode_CheckedChanged(object sender, EventArgs e)
        {
            // Clicking the box that is already active turns filtering off (SaveAll); clicking it
            // while another option is active switches to SaveIfNoSyncLedPresent. Example: options
            // is SaveOnlyIfGoodLedCode, this box is clicked, options becomes
            // SaveIfNoSyncLedPresent, and Actualize unchecks the good-code box.
            TubeSystem.CameraLiveStream.nqCameraWriterEaVOptions config = TubeSystem.CameraLiveStream.CameraStreamWriter.Instance.options;

            if (config == TubeSystem.CameraLiveStream.nqCameraWriterEaVOptions.SaveIfNoSyncLedPresent)
            {
                config = TubeSystem.CameraLiveStream.nqCameraWriterEaVOptions.SaveAll;
            }
            else
            {
                config = TubeSystem.CameraLiveStream.nqCameraWriterEaVOptions.SaveIfNoSyncLedPresent;
            }

            TubeSystem.CameraLiveStream.CameraStreamWriter.Instance.options = config;
            ActualizeRecorderPageOptions();
        }

        /// <summary>
        /// Record option only good led code changed event.
        /// Toggles recorder led code option to only good code.
        /// </summary>
        /// <param name="sender">Is sender.</param>
        /// <param name="e">Is event arguments.</param>
        private void nqCheckBox_RecordOptionGoodLedCode_CheckedChanged(object sender, EventArgs e)
        {
            // Same toggle rule as the other option handlers, with SaveOnlyIfGoodLedCode as this
            // box's value.
            TubeSystem.CameraLiveStream.nqCameraWriterEaVOptions config = TubeSystem.CameraLiveStream.CameraStreamWriter.Instance.options;

            if (config == TubeSystem.CameraLiveStream.nqCameraWriterEaVOptions.SaveOnlyIfGoodLedCode)
            {
                config = TubeSystem.CameraLiveStream.nqCameraWriterEaVOptions.SaveAll;
            }
            else
            {
                config = TubeSystem.CameraLiveStream.nqCameraWriterEaVOptions.SaveOnlyIfGoodLedCode;
            }

            TubeSystem.CameraLiveStream.CameraStreamWriter.Instance.options = config;
            ActualizeRecorderPageOptions();
        }

        /// <summary>
        /// Record option only wrong led code changed event.
        /// Toggles recorder led code option to only wrong code.
        /// </summary>
        /// <param name="sender">Is sender.</param>
        /// <param name="e">Is event arguments.</param>
        private void nqCheckBox_RecordOptionWrongLedCode_CheckedChanged(object sender, EventArgs e)
        {
            // Same toggle rule again, with SaveWhenLedCodeWrong as this box's value; a second
            // click on an active box always falls back to SaveAll.
            TubeSystem.CameraLiveStream.nqCameraWriterEaVOptions config = TubeSystem.CameraLiveStream.CameraStreamWriter.Instance.options;

            if (config == TubeSystem.CameraLiveStream.nqCameraWriterEaVOptions.SaveWhenLedCodeWrong)
            {
                config = TubeSystem.CameraLiveStream.nqCameraWriterEaVOptions.SaveAll;
            }
            else
            {
                config = TubeSystem.CameraLiveStream.nqCameraWriterEaVOptions.SaveWhenLedCodeWrong;
            }

            TubeSystem.CameraLiveStream.CameraStreamWriter.Instance.options = config;
            ActualizeRecorderPageOptions();
        }

        /// <summary>
        /// Start the ETV calibration for the traversing camera.
        /// </summary>
        /// <param name="sender">The sender.</param>
        /// <param name="e">The arguments.</param>
        private void nqTextButton_TraversingCameraStartPositionCalibration_Click(object sender, EventArgs e)
        {
            // Calibration is raised only when a traversing camera is expected or the
            // TcGuiSimulation command-line argument is set; otherwise the click is ignored.
            if ((!HardwareSettings.TraversingCameraExpected) && (!CommandLineParser.Arguments.Instance["TcGuiSimulation"].IsSet))
            {
                return;
            }

            Brilato.Core.SystemProvider.Instance.TraversingCamera.RaiseCameraPositionCalibrationActivatedEvent();
        }

        private void nqNumericTextBox_TraversingCameraReferenceImageUpdateInterval_ValueChanged(object sender, object value, out object acceptedValue)
        {
            // The interval is stored in seconds. acceptedValue is read back from the setting
            // instead of echoing the input, so the box shows what the property holds.
            EagleViewUserInterfaceSettings.ReferenceSequenceUpdateTimerIntervalInSeconds = (int)value;
            acceptedValue = EagleViewUserInterfaceSettings.ReferenceSequenceUpdateTimerIntervalInSeconds;
        }

        private void button_Save1error_Click(object sender, EventArgs e)
        {
            // The argument is the image count: this button passes 1, and the one below passes 10.
            debugOutput.SaveDebugImages(1);
        }

        private void button_Save10error_Click(object sender, EventArgs e)
        {
            debugOutput.SaveDebugImages(10);
        }

        private void button_Generate1error_Click(object sender, EventArgs e)
        {
            // Asks debugOutput to generate one debug defect.
            debugOutput.GenerateDebugDefects(1);
        }

        private void nqNumericTextBoxDistanceMonitoringMaxNumberOfZones_ValueChanged(object sender, object value, out object acceptedValue)
        {
            // All distance-monitoring numeric handlers follow the store-then-read-back pattern.
            // Only this one, the maximum zone count, also raises the configuration-changed event.
            DistanceMonitoringConfiguration.MaximumNumberOfZonesAllowed = (int)value;
            acceptedValue = DistanceMonitoringConfiguration.MaximumNumberOfZonesAllowed;
            Brilato.Core.SystemProvider.Instance.RaiseDistanceMonitoringConfigurationChangedEvent();
        }

        private void nqNumericTextBoxDistanceMonitoringInitialNumberOfPixelsPerProcessingLine_ValueChanged(object sender, object value, out object acceptedValue)
        {
            DistanceMonitoringConfiguration.InitialProcessingAreaWidth = (int)value;
            acceptedValue = DistanceMonitoringConfiguration.InitialProcessingAreaWidth;
        }

        private void nqNumericTextBoxDistanceMonitoringInitialNumberOfProcessingLinesPerMeasurement_ValueChanged(object sender, object value, out object acceptedValue)
        {
            DistanceMonitoringConfiguration.InitialProcessingAreaHeight = (int)value;
            acceptedValue = DistanceMonitoringConfiguration.InitialProcessingAreaHeight;
        }

        private void nqNumericTextBoxDistanceMonitoringMinimumGradientPerEdgePixel_ValueChanged(object sender, object value, out object acceptedValue)
        {
            DistanceMonitoringConfiguration.MinimumGradientPerEdgePixel = (int)value;
            acceptedValue = DistanceMonitoringConfiguration.MinimumGradientPerEdgePixel;
        }

        private void nqNumericTextBoxDistanceMonitoringMaximumNumberOfPixelsPerProcessingLine_ValueChanged(object sender, object value, out object acceptedValue)
        {
            DistanceMonitoringConfiguration.MaximumNumberOfPixelsPerProcessingLine = (int)value;
            acceptedValue = DistanceMonitoringConfiguration.MaximumNumberOfPixelsPerProcessingLine;
        }

        private void nqNumericTextBoxDistanceMonitoringMaximumNumberOfLines_ValueChanged(object sender, object value, out object acceptedValue)
        {
            DistanceMonitoringConfiguration.MaximumNumberOfProcessingLinesPerMeasurement = (int)value;
            acceptedValue = DistanceMonitoringConfiguration.MaximumNumberOfProcessingLinesPerMeasurement;
        }

        private void nqComboBoxDistanceMonitoringFilter_SelectedIndexChanged(object sender, EventArgs e)
        {
            // The selected index is cast straight to the filter enum, so the combo box items must
            // be in the same order as the enum values.
            DistanceMonitoringConfiguration.FilterType = (GrayValueProfileFilterType)nqComboBoxDistanceMonitoringFilter.SelectedIndex;
        }

        private void nqComboBoxDistanceMonitoringProcessingAreaColor_SelectedIndexChanged(object sender, EventArgs e)
        {
            // The colour is stored by its display text, not by its index.
            DistanceMonitoringConfiguration.ProcessingAreaColorName = nqComboBoxDistanceMonitoringProcessingAreaColor.Text;
        }

        private void nqNumericTextBoxDistanceMonitoringProcessingAreaTransparency_ValueChanged(object sender, object value, out object acceptedValue)
        {
            DistanceMonitoringConfiguration.ProcessingAreaTransparency = (int)value;
            acceptedValue = DistanceMonitoringConfiguration.ProcessingAreaTransparency;
        }

        private void nqCheckBoxDMDebugHideResults_CheckedChanged(object sender, EventArgs e)
        {
            DistanceMonitoringConfiguration.DebugHideResults = nqCheckBoxDMDebugHideResults.Checked;
        }

        private void nqCheckBoxDMDebugDisableMeasurement_CheckedChanged(object sender, EventArgs e)
        {
            DistanceMonitoringConfiguration.DebugDisableMeasurement = nqCheckBoxDMDebugDisableMeasurement.Checked;
        }

        private void nqCheckBoxDMDebugDisableInspection_CheckedChanged(object sender, EventArgs e)
        {
            DistanceMonitoringConfiguration.DebugDisableInspection = nqCheckBoxDMDebugDisableInspection.Checked;
        }

        private void nqCheckBoxShowGrayValueProfileInEditor_CheckedChanged(object sender, EventArgs e)
        {
            DistanceMonitoringConfiguration.DebugShowGrayValueProfileInEditor = nqCheckBoxShowGrayValueProfileInEditor.Checked;
        }

        private void nqCheckBoxUseGraphicalQueue_CheckedChanged(object sender, EventArgs e)
        {
            // The checkbox picks between the two queue kinds. The pharma settings button is shown
            // only while the graphical queue is selected.
            DefectQueueSettings.UsedQueue = nqCheckBoxUseGraphicalQueue.Checked ? UsedDefectQueue.Graphical : UsedDefectQueue.Standard;
            btnPharmaSettings.Visible = DefectQueueSettings.UsedQueue == UsedDefectQueue.Graphical;
        }

        private void nqComboBoxDistanceMonitoringSkipMeasurements_SelectedIndexChanged(object sender, EventArgs e)
        {
            // The entry text is parsed as an integer, so every item in this combo box must be a
            // plain number; int.Parse throws a FormatException for any other text.
            DistanceMonitoringConfiguration.SkipMeasurements = int.Parse(nqComboBoxDistanceMonitoringSkipMeasurements.Text);
        }

        private void nqComboBoxDistanceMonitoringProtocolEntryFrequency_SelectedIndexChanged(object sender, EventArgs e)
        {
            // Like the filter combo box, this depends on the item order matching the frequency
            // enum values.
            DistanceMonitoringConfiguration.ProtocolEntryFrequency = (DistanceMonitoringProtocolEntryFrequency)nqComboBoxDistanceMonitoringProtocolEntryFrequency.SelectedIndex;
        }

        private void labelEvaluationMode_Click(object sender, EventArgs e)
        {
        }

        /// <summary>
        /// The secondary and matrix handlers write the same four fields (minimum width, minimum
        /// height, minimum density in percent, splash length) into two separate settings objects,
        /// m_HRDefectSecondarySettings and m_HRDefectMatrixSettings.
        /// </summary>
        private void nqNumericTextBox_HRDefectMinWidthSecondary_ValueChanged(object sender, object value, out object acceptedValue)
        {
            m_HRDefectSecondarySettings.MinWidth = (int)value;
            acceptedValue = m_HRDefectSecondarySettings.MinWidth;
        }

        private void nqNumericTextBox_HRDefectMinHeightSecondary_ValueChanged(object sender, object value, out object acceptedValue)
        {
            m_HRDefectSecondarySettings.MinHeight = (int)value;
            acceptedValue = m_HRDefectSecondarySettings.MinHeight;
        }

        private void nqNumericTextBox_MinimumDensityInPercentSecondary_ValueChanged(object sender, object value, out object acceptedValue)
        {
            m_HRDefectSecondarySettings.MinDensityInPercent = (int)value;
            acceptedValue = m_HRDefectSecondarySettings.MinDensityInPercent;
        }

        private void nqNumericTextBox_HRDefectSplashLengthSecondary_ValueChanged(object sender, object value, out object acceptedValue)
        {
            m_HRDefectSecondarySettings.SplashLength = (int)value;
            acceptedValue = m_HRDefectSecondarySettings.SplashLength;
        }

        /// <summary>
        /// The matrix group mirrors the secondary group above, field for field.
        /// </summary>
        private void nqNumericTextBox_HRDefectMinWidthMatrix_ValueChanged(object sender, object value, out object acceptedValue)
        {
            m_HRDefectMatrixSettings.MinWidth = (int)value;
            acceptedValue = m_HRDefectMatrixSettings.MinWidth;
        }

        private void nqNumericTextBox_HRDefectMinHeightMatrix_ValueChanged(object sender, object value, out object acceptedValue)
        {
            m_HRDefectMatrixSettings.MinHeight = (int)value;
            acceptedValue = m_HRDefectMatrixSettings.MinHeight;
        }

        private void nqNumericTextBox_MinimumDensityInPercentMatrix_ValueChanged(object sender, object value, out object acceptedValue)
        {
            m_HRDefectMatrixSettings.MinDensityInPercent = (int)value;
            acceptedValue = m_HRDefectMatrixSettings.MinDensityInPercent;
        }

        private void nqNumericTextBox_HRDefectSplashLengthMatrix_ValueChanged(object sender, object value, out object acceptedValue)
        {
            m_HRDefectMatrixSettings.SplashLength = (int)value;
            acceptedValue = m_HRDefectMatrixSettings.SplashLength;
        }

        private void nqCheckBox_AutoMatrixEnabled_CheckedChanged(object sender, EventArgs e)
        {
            // Enabling or disabling detection refreshes the reference image right away. The
            // label-top, lane and boundary flags below only store their value and do not trigger a
            // refresh.
            bool isEnabled = nqCheckBox_AutoMatrixEnabled.Checked;
            AutoMatrixDetectionSettings.Enabled = isEnabled;
            ReferenceImageService.RefreshReferenceImage();
        }

        private void nqCheckBox_AutoMatrixLabelTopCorrection_CheckedChanged(object sender, EventArgs e)
        {
            AutoMatrixDetectionSettings.LabelTopCorrectionEnabled = nqCheckBox_AutoMatrixLabelTopCorrection.Checked;
        }

        private void nqCheckBox_AutoMatrixLaneDetection_CheckedChanged(object sender, EventArgs e)
        {
            AutoMatrixDetectionSettings.LaneDetectionEnabled = nqCheckBox_AutoMatrixLaneDetection.Checked;
        }

        private void cbxAutoMatrixBoundaryDetection_CheckedChanged(object sender, EventArgs e)
        {
            AutoMatrixDetectionSettings.BoundaryDetectionEnabled = cbxAutoMatrixBoundaryDetection.Checked;
        }

        private void nqNumericTextBox_AutoMatrixThreshold_ValueChanged(object sender, object value, out object acceptedValue)
        {
            // The boxed int is unboxed, then narrowed to byte. In an unchecked context, values
            // outside 0 to 255 wrap, so 300 would be stored as 44.
            AutoMatrixDetectionSettings.ThresholdAsGrayValue = (byte)(int)value;
            acceptedValue = AutoMatrixDetectionSettings.ThresholdAsGrayValue;
        }

        private void nqNumeric_MagicWandThreshold_ValueChanged(object sender, object value, out object acceptedValue)
        {
            // Uses the same int-to-byte narrowing as the auto matrix threshold, applied to the
            // magic wand settings.
            AutoMatrixMagicWandToolSettings.ThresholdAsGrayValue = (byte)(int)value;
            acceptedValue = AutoMatrixMagicWandToolSettings.ThresholdAsGrayValue;
        }

        private void nqComboBox_MagicWandDilationSize_SelectedIndexChanged(object sender, EventArgs e)
        {
            // The size combo box and the shrink checkbox both go through one method, so the sign
            // and the magnitude are always recomputed together.
            ChangeMagicWandExpansionSize();
        }

        private void nqCheckBox_MagicWandShrink_CheckedChanged(object sender, EventArgs e)
        {
            ChangeMagicWandExpansionSize();
        }

        private void nqComboBox_MagicWandFillingHoleSize_SelectedIndexChanged(object sender, EventArgs e)
        {
            // The converter maps the selected index back to a pixel count, so the combo box items
            // must follow the converter's index order.
            AutoMatrixMagicWandToolSettings.FillingHoleSizeInPixel = PixelToSelectedIndexConverter.Instance.ConvertBack(nqComboBox_MagicWandFillingHoleSize.SelectedIndex);
        }

        private void ChangeMagicWandExpansionSize()
        {
            AutoMatrixMagicWandToolSettings.ExpansionSizeInPixel = ChangeDilationSize(nqComboBox_MagicWandExpansionSize, nqCheckBox_MagicWandShrink, label_MagicWandExpansionSize);
        }

        private void nqComboBox_AutoMatrixDilationSize_SelectedIndexChanged(object sender, EventArgs e)
        {
            ChangeAutoMatrixExpansionSize();
        }

        private void nqCheckBox_AutoMatrixShrink_CheckedChanged(object sender, EventArgs e)
        {
            ChangeAutoMatrixExpansionSize();
        }

        private void ChangeAutoMatrixExpansionSize()
        {
            AutoMatrixDetectionSettings.ExpansionSizeInPixel = ChangeDilationSize(nqComboBox_AutoMatrixExpansionSize, nqCheckBox_AutoMatrixShrink, label_AutoMatrixExpansionSize);
        }

        private string GetExpansionLabelText(bool doShrinkMatrixZone)
        {
            if (!doShrinkMatrixZone)
            {
                return "Expansion Size [mm]";
            }

            return "Shrinking Size [mm]";
        }

        private int ChangeDilationSize(nqComboBox comboBoxExpansionSize, nqCheckBox checkBoxShrink, Label labelExpansionSize)
        {
            // The expansion magnitude comes from the combo box index through the converter; the
            // shrink checkbox only decides the sign. Example: if ConvertBack returns 5 and shrink
            // is checked, the method returns -5 and the label reads "Shrinking Size [mm]".
            int sizeInPixel = PixelToSelectedIndexConverter.Instance.ConvertBack(comboBoxExpansionSize.SelectedIndex);
            int expansionSize = checkBoxShrink.Checked ? -sizeInPixel : sizeInPixel;
            // The label is rewritten on every call, so it follows the shrink checkbox even when
            // only the size changed.
            labelExpansionSize.Text = GetExpansionLabelText(checkBoxShrink.Checked);
            return expansionSize;
        }

        private void nqComboBox_AutoMatrixFillingHoleSize_SelectedIndexChanged(object sender, EventArgs e)
        {
            AutoMatrixDetectionSettings.FillingHoleSizeInPixel = PixelToSelectedIndexConverter.Instance.ConvertBack(nqComboBox_AutoMatrixFillingHoleSize.SelectedIndex);
        }

        private void nqComboBox_AutoMatrixDetectionMethod_SelectedIndexChanged(object sender, EventArgs e)
        {
            // Contour processing is on only when the second item (index 1) is selected; any other
            // index, including -1, turns it off.
            AutoMatrixDetectionSettings.ContourProcessing = nqComboBox_AutoMatrixDetectionMethod.SelectedIndex == 1;
        }

        private void nqNumericTextBox_RollMap_MinimumUpdateInterval_ValueChanged(object sender, object value, out object acceptedValue)
        {
            RollMapSettings.MinimumUpdateIntervalInMilliseconds = (int)value;
            acceptedValue = RollMapSettings.MinimumUpdateIntervalInMilliseconds;
        }

        private void nqCheckBoxShutdownNAS_CheckedChanged(object sender, EventArgs e)
        {
            bool shutdownNas = nqCheckBoxShutdownNAS.Checked;
            QLinkConfig.ShutdownNas = shutdownNas;
        }

        private void textBoxMacAddress_Click(object sender, EventArgs e)
        {
        }

        private void nqComboBox_PlacementDefectMode_SelectedIndexChanged(object sender, EventArgs e)
        {
            IOControlSettings.DefectControlMethod = (DefectSignalOutputMethod)nqComboBox_PlacementDefectMode.SelectedIndex;
            // Stores the output method as the enum value at the selected index, then calls
            // UpdatePlacementControls so the dependent placement controls follow the new mode.
            UpdatePlacementControls();
        }

        private void nqNumericTextBox_BlackLevelOffset_ValueChanged(object sender, object value, out object acceptedValue)
        {
            // In Vision mode the double value goes to MyVision unchanged, acceptedValue is read
            // back from MyVision, and m_CameraSettings.BlackLevelOffset is not updated.
            if (m_CameraSettings.UseVision)
            {
                MyVision.SetBlackLevelOffset((double)value);
                acceptedValue = MyVision.GetBlackLevelOffset(0);
                return;
            }

            // Otherwise the value is truncated to an integer before being stored, shown and sent.
            // Example: 12.7 is stored as 12, displayed as 12.0 and passed to MyVision as 12.
            m_CameraSettings.BlackLevelOffset = (int)(double)value;
            acceptedValue = (double)m_CameraSettings.BlackLevelOffset;
            MyVision.SetBlackLevelOffset((int)(double)acceptedValue);
        }

        private void nqCheckBox_BlackLevelAuto_CheckedChanged(object sender, EventArgs e)
        {
            bool isAuto = nqCheckBox_BlackLevelAuto.Checked;
            // The auto flag is written to the camera settings and sent to MyVision in the same
            // step, so the two stay the same.
            m_CameraSettings.BlackLevelModeAuto = isAuto;
            MyVision.SetBlackLevelModeAuto(isAuto);
        }

        private void nqComboBox_AutoMatrixDetectionZoneType_SelectedIndexChanged(object sender, EventArgs e)
        {
            // The zone type is taken from the selected index, and the reference image is refreshed
            // just as when detection is switched on or off.
            AutoMatrixDetectionSettings.ZoneType = (ZoneType)nqComboBox_AutoMatrixDetectionZoneType.SelectedIndex;
            ReferenceImageService.RefreshReferenceImage();
        }

        private void nqCheckBox_IconizeOnInspectionOff_CheckedChanged(object sender, EventArgs e)
        {
            // Only an nqCheckBox sender is handled; any other sender leaves the setting unchanged.
            var checkBox = sender as nqCheckBox;
            if (checkBox == null)
            {
                return;
            }

            RollMapSettings.IconizeOnInspectionOff = checkBox.Checked;
        }

        private void textBoxPressName_Click(object sender, EventArgs e)
        {
            string pressName = nqTextKeyboard.GetStringFromTextKeyboard(QLinkConfig.PressName, null, null, AdditionalKeys.None);
            // Only a non-null result from the keyboard is stored. On null, both the setting and
            // the text box keep their old value.
            if (pressName != null)
            {
                QLinkConfig.PressName = pressName;
                textBoxPressName.Text = pressName;
            }
        }

        private void nqNumericTextBox_EVRegistrationProportional_ValueChanged(object sender, object value, out object acceptedValue)
        {
            EagleViewCameraImageSettings.Stabilization.VerticalRegistrationOffsetProportionalPart = Convert.ToDouble(value);
            acceptedValue = EagleViewCameraImageSettings.Stabilization.VerticalRegistrationOffsetProportionalPart;
        }

        private void nqComboBox2_SelectedIndexChanged(object sender, EventArgs e)
        {
            // The selected item text is parsed back into ThreadPriority. This works because
            // InitThreadPriority fills the list with the enum names; a null SelectedItem would
            // throw here.
            m_CameraSettings.CameraThreadPriority = (System.Threading.ThreadPriority)Enum.Parse(typeof(System.Threading.ThreadPriority), nqComboBox2.SelectedItem.ToString());
            Brilato.Core.Vision.Instance.SetThreadPriority(m_CameraSettings.CameraThreadPriority);
        }

        private void InitThreadPriority()
        {
            // The handler is detached while the list is cleared and refilled, so that Clear and
            // the SelectedItem assignment do not push a priority to Vision during setup. It is
            // attached again on the last line.
            nqComboBox2.SelectedIndexChanged -= nqComboBox2_SelectedIndexChanged;
            nqComboBox2.Items.Clear();
            foreach (var priority in Enum.GetValues(typeof(System.Threading.ThreadPriority)))
            {
                nqComboBox2.Items.Add(priority.ToString());
            }

            // The stored priority is selected by matching its name against the items just added.
            nqComboBox2.SelectedItem = m_CameraSettings.CameraThreadPriority.ToString();
            nqComboBox2.SelectedIndexChanged += nqComboBox2_SelectedIndexChanged;
        }

        private void cbxCombineStripes_CheckedChanged(object sender, EventArgs e)
        {
            m_CameraSettings.CombineStripes = cbxCombineStripes.Checked;
        }

        private void nqCheckBox_TraversingCameraUseSensor_CheckedChanged(object sender, EventArgs e)
        {
            // Turning the sensor off also forces UseHardwareSignal off; turning it on leaves that
            // flag as it was. The special modes are sent to the controller in both cases.
            EagleViewCameraImageSettings.Stabilization.UseSensor = nqCheckBox_TraversingCameraUseSensor.Checked;
            if (!EagleViewCameraImageSettings.Stabilization.UseSensor)
            {
                EagleViewCameraImageSettings.Stabilization.UseHardwareSignal = false;
            }

            MyVision.Controller.SendSpecialModes();
        }

        private void nqNumericTextBox_slowDownOvershoot_ValueChanged(object sender, object value, out object acceptedValue)
        {
            // This box writes the slow-down distance in millimetres, and the handler below writes
            // the start slow-down distance; both use the store-then-read-back pattern.
            PlacementSettings.SlowDownDistance_mm = (int)value;
            acceptedValue = PlacementSettings.SlowDownDistance_mm;
        }

        private void txtMinSlowDownDistance_ValueChanged(object sender, object value, out object acceptedValue)
        {
            PlacementSettings.StartSlowDownDistance_mm = (int)value;
            acceptedValue = PlacementSettings.StartSlowDownDistance_mm;
        }
    }
}
