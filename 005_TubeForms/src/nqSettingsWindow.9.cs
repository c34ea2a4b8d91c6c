/*
 * Event handlers for the settings window's tabs (sync LEDs, roll map, auto-waste, snapshot
 * recording, placement, LR/HR inspection, debugging and messages), written as part of a partial
 * Form class. Most numeric handlers do the same thing: they unbox the control's value, write it
 * into a settings object, and read it back into acceptedValue, so the control shows what the
 * setting actually holds. The sync-LED calibration mode is a paired on/off sequence. Turning it on
 * saves the stripe padding into oldLeftPadding and oldStripeWidthNumberOfUsedPixels and subscribes
 * to new-stripe events. Turning it off undoes those steps and restores the saved padding, so the
 * on branch must have run first. The left/right LED buttons reset the LED search start, then
 * recompute the four LED X offsets and redraw.
 */
using System;
using System.Drawing;
using System.Management;
using System.Windows.Forms;

using AuxiliaryFunctions;
using AuxiliaryFunctions.Convert;

using Brilato.Core;
using Brilato.Core.InspectionConfig;



using TubeContracts;
using TubeContracts.Configuration;
using TubeContracts.Configuration.EagleView;

using TubeControls;


using TubeHardware;



using TubeResources;

using TubeUpdate;
using TubeSystem.Objects;
using TubeWpfControls.RollMap;


// ReSharper disable once CheckNamespace
namespace TubeForms
{
    public partial class nqSettingsWindow : Form
    {
        #region methods
        /// <summary>
        /// Copies the stored sync-LED brightness limits and the current detection thresholds into
        /// the setup tab's controls. It reads indices 0 to 3 of LedMaxOffBrightness,
        /// LedMinOnBrightness and BrightnessThreshold, so each array must hold at least four
        /// entries or an IndexOutOfRangeException is thrown.
        /// </summary>
        private void UpdateSyncLedsBrightnessThresholds()
        {
            // Calls from worker threads are marshalled to the UI thread, because the controls
            // below may only be touched from the thread that created them.
            if (InvokeRequired)
            {
                // Invoke blocks until the re-entered call finishes. On the UI thread
                // InvokeRequired is false, so that second call fills the controls and does not
                // loop.
                Invoke(new Action(() => UpdateSyncLedsBrightnessThresholds()));
                return;
            }

            // The property is read once, so all four LED rows come from the same settings object.
            ISyncLeds syncLedsSettings = EagleViewSyncLedsSettings;
            byte[] brightnessThreshold = syncLedsSettings.BrightnessThreshold;

            // The weight is stored as a fraction and shown as a whole percent, rounded. For
            // example, 0.29 becomes 29.
            nqNumericTextBox_TraversingCameraSyncLedsMaxOffVsMinOnBrightnessWeightPercent.SetText((int)Math.Round(100 * syncLedsSettings.MaxOffVsMinOnBrightnessWeight));

            // Rows are filled from LED 3 down to LED 0. Each row shows index n of the max-off
            // array, the min-on array and the threshold byte, which appears as a plain decimal
            // string such as "128".
            nqNumericTextBox_TraversingCameraSyncLed3MaxOffBrightness.SetText(syncLedsSettings.LedMaxOffBrightness[3]);
            nqNumericTextBox_TraversingCameraSyncLed3MinOnBrightness.SetText(syncLedsSettings.LedMinOnBrightness[3]);
            textBox_TraversingCameraSyncLed3CurrentStateDetectionBrightnessThreshold.Text = brightnessThreshold[3].ToString();

            nqNumericTextBox_TraversingCameraSyncLed2MaxOffBrightness.SetText(syncLedsSettings.LedMaxOffBrightness[2]);
            nqNumericTextBox_TraversingCameraSyncLed2MinOnBrightness.SetText(syncLedsSettings.LedMinOnBrightness[2]);
            textBox_TraversingCameraSyncLed2CurrentStateDetectionBrightnessThreshold.Text = brightnessThreshold[2].ToString();

            nqNumericTextBox_TraversingCameraSyncLed1MaxOffBrightness.SetText(syncLedsSettings.LedMaxOffBrightness[1]);
            nqNumericTextBox_TraversingCameraSyncLed1MinOnBrightness.SetText(syncLedsSettings.LedMinOnBrightness[1]);
            textBox_TraversingCameraSyncLed1CurrentStateDetectionBrightnessThreshold.Text = brightnessThreshold[1].ToString();

            nqNumericTextBox_TraversingCameraSyncLed0MaxOffBrightness.SetText(syncLedsSettings.LedMaxOffBrightness[0]);
            nqNumericTextBox_TraversingCameraSyncLed0MinOnBrightness.SetText(syncLedsSettings.LedMinOnBrightness[0]);
            textBox_TraversingCameraSyncLed0CurrentStateDetectionBrightnessThreshold.Text = brightnessThreshold[0].ToString();
        }

        /// <summary>
        /// Switches sync-LED calibration on or off. The on branch must run before the off branch,
        /// because the off branch restores the padding fields that the on branch saved. Either way,
        /// the tab's controls are then reconfigured from the resulting flag.
        /// </summary>
        private void SetTraversingCameraSyncLedsCalibrationMode(bool enableCalibrationMode)
        {
            if (enableCalibrationMode)
            {
                // start calibration mode
                TraversingCameraSyncLedsCalibrationMode = true;

                // Calibration runs on the software trigger with a fixed speed of 5.
                // SetSoftwareTrigger applies the new HardwareSettings values.
                HardwareSettings.SoftwareTrigger = true;
                HardwareSettings.SoftwareTriggerSpeed = 5;
                SetSoftwareTrigger();

                // The current padding for index 0 is kept so the off branch can put it back
                // exactly.
                oldLeftPadding = m_ScanModeInspectionSettings.LeftPaddings[0];
                oldStripeWidthNumberOfUsedPixels = m_ScanModeInspectionSettings.StripeWidthNumberOfUsedPixels[0];

                // Widens the stripe to a left padding of 0 and a used width of the sensor width
                // minus 3. For example, a 4096-pixel sensor gives 4093 used pixels.
                UpdatePaddingValues(0, 0, StripeCameraSettings.StripeCameraSensorWidthPX - 3);
                MyVision.SetLedsParams(false, true);

                // From here on, each new master-camera stripe reaches
                // Production_NewMasterCameraStripeEvent until the off branch unsubscribes it.
                Brilato.Core.tsProductionData.Instance.NewMasterCameraStripeOnEagleViewEvent += Production_NewMasterCameraStripeEvent;
            }
            else
            {
                // stop calibration mode
                Brilato.Core.tsProductionData.Instance.NewMasterCameraStripeOnEagleViewEvent -= Production_NewMasterCameraStripeEvent;

                // Clears the preview image that was shown while calibrating.
                pictureBox_TraversingCameraSearchSyncLeds.Image = null;

                MyVision.SetLedsParams(true, false);
                // Restores the left padding and used width saved by the on branch.
                UpdatePaddingValues(0, oldLeftPadding, oldStripeWidthNumberOfUsedPixels);

                HardwareSettings.SoftwareTrigger = false;
                SetSoftwareTrigger();

                TraversingCameraSyncLedsCalibrationMode = false;
            }

            // Runs after both branches, using the flag as it stands after the switch.
            TraversingCameraSyncLedsConfigureComponents(TraversingCameraSyncLedsCalibrationMode);
        }

        /// <summary>
        /// Places the four sync LEDs at 1/5, 2/5, 3/5 and 4/5 of the search width, measured from
        /// SearchStart_mm. The positions are converted from mm to pixels by dividing by the
        /// stripe-camera resolution, and the int cast drops any fraction. Example: start 100 mm,
        /// width 50 mm gives a spacing of 10 mm, so the LEDs sit at 110, 120, 130 and 140 mm; at
        /// 0.1 mm per pixel that is 1100, 1200, 1300 and 1400 px.
        /// </summary>
        private void SetTraversingCameraSyncLedsXPositionsManually(bool aIsLeftSide)
        {
            double ledSpacingOnMiddleOfEagleViewDM_mm = EagleViewSyncLedsSettings.SearchWidth_mm / 5; // [mm]

            // On the left side LED 0 is nearest the search start. The else branch reverses the
            // order, so LED 0 takes the farthest slot.
            if (aIsLeftSide)
            {
                m_ScanModeInspectionSettings.TraversingCameraSyncLedOffsetX[0] = (int)((EagleViewSyncLedsSettings.SearchStart_mm + 1 * ledSpacingOnMiddleOfEagleViewDM_mm) / HardwareSettings.StripeCameraResolutionMM);
                m_ScanModeInspectionSettings.TraversingCameraSyncLedOffsetX[1] = (int)((EagleViewSyncLedsSettings.SearchStart_mm + 2 * ledSpacingOnMiddleOfEagleViewDM_mm) / HardwareSettings.StripeCameraResolutionMM);
                m_ScanModeInspectionSettings.TraversingCameraSyncLedOffsetX[2] = (int)((EagleViewSyncLedsSettings.SearchStart_mm + 3 * ledSpacingOnMiddleOfEagleViewDM_mm) / HardwareSettings.StripeCameraResolutionMM);
                m_ScanModeInspectionSettings.TraversingCameraSyncLedOffsetX[3] = (int)((EagleViewSyncLedsSettings.SearchStart_mm + 4 * ledSpacingOnMiddleOfEagleViewDM_mm) / HardwareSettings.StripeCameraResolutionMM);
            }
            else
            {
                // right side (default setup)
                m_ScanModeInspectionSettings.TraversingCameraSyncLedOffsetX[0] = (int)((EagleViewSyncLedsSettings.SearchStart_mm + 4 * ledSpacingOnMiddleOfEagleViewDM_mm) / HardwareSettings.StripeCameraResolutionMM);
                m_ScanModeInspectionSettings.TraversingCameraSyncLedOffsetX[1] = (int)((EagleViewSyncLedsSettings.SearchStart_mm + 3 * ledSpacingOnMiddleOfEagleViewDM_mm) / HardwareSettings.StripeCameraResolutionMM);
                m_ScanModeInspectionSettings.TraversingCameraSyncLedOffsetX[2] = (int)((EagleViewSyncLedsSettings.SearchStart_mm + 2 * ledSpacingOnMiddleOfEagleViewDM_mm) / HardwareSettings.StripeCameraResolutionMM);
                m_ScanModeInspectionSettings.TraversingCameraSyncLedOffsetX[3] = (int)((EagleViewSyncLedsSettings.SearchStart_mm + 1 * ledSpacingOnMiddleOfEagleViewDM_mm) / HardwareSettings.StripeCameraResolutionMM);
            }
        }

        /// <summary>
        /// Clicking the box resets its shown value to "n. a."; no settings are changed.
        /// </summary>
        private void textbox_LastTraversingCameraSyncLedsStateNot0_Click(object sender, EventArgs e)
        {
            textbox_LastTraversingCameraSyncLedsStateNot0.Text = "n. a.";
        }
        #endregion methods

        #region Tab Rollmap
        /// <summary>
        /// Stores the roll-map direction chosen in the combo box.
        /// </summary>
        private void nqComboBox_RollMapDirection_SelectedIndexChanged(object sender, EventArgs e)
        {
            // The as cast yields null when the sender is not an nqComboBox, and the handler then
            // does nothing.
            var combobox = sender as nqComboBox;
            if (combobox == null)
            {
                return;
            }

            // Unboxing assumes SelectedKey holds a RollDirection value; any other boxed type
            // throws InvalidCastException.
            RollDirection currentKey = (RollDirection)combobox.SelectedKey;
            RollMapSettings.RollmapDirection = currentKey;
        }

        private void nqComboBox_RollMapLaneArrangement_SelectedIndexChanged(object sender, EventArgs e)
        {
            var combobox = sender as nqComboBox;
            if (combobox == null)
            {
                return;
            }

            // As with the direction, SelectedKey must hold a LaneArrangement value for this
            // unboxing to succeed.
            LaneArrangement currentKey = (LaneArrangement)combobox.SelectedKey;
            RollMapSettings.LaneArrangement = currentKey;
        }

        private void nqCheckBox_HideWebDisplacement_CheckedChanged(object sender, EventArgs e)
        {
            var checkbox = sender as nqCheckBox;
            if (checkbox == null)
            {
                return;
            }

            // The setting takes the checkbox state directly: checked means the indicator is
            // hidden.
            RollMapSettings.HideWebDisplacementIndicator = checkbox.Checked;
        }

        /// <summary>
        /// Numeric-box callback pattern used throughout this file: value arrives boxed, and
        /// acceptedValue hands back whatever the property getter returns after the write, not the
        /// raw input.
        /// </summary>
        private void nqNumericTextBox_RollMap_MinimumVisualDefectSize_ValueChanged(object sender, object value, out object acceptedValue)
        {
            // The unboxing needs value to be a boxed int; a boxed double or long would throw
            // InvalidCastException.
            RollMapSettings.MinimumVisualDefectSize = (int)value;
            acceptedValue = RollMapSettings.MinimumVisualDefectSize;
        }

        #endregion Tab Rollmap

        #region Tab Autowaste
        private void nqNumericTextBox_Waste_ActivationCount_ValueChanged(object sender, object value, out object acceptedValue)
        {
            AutoWasteSettings.ActivationCount = (int)value;
            acceptedValue = AutoWasteSettings.ActivationCount;
        }

        /// <summary>
        /// Stores how many inspections auto-waste skips. The box for it is only enabled for the two
        /// modes checked in cbAutoWaste_SelectedIndexChanged.
        /// </summary>
        private void txtAutowasteSkipCount_ValueChanged(object sender, object value, out object acceptedValue)
        {
            AutoWasteSettings.SkipInspectionCount = (int)value;
            acceptedValue = AutoWasteSettings.SkipInspectionCount;
        }

        private void nqNumericTextBox_Waste_SampleDistance_ValueChanged(object sender, object value, out object acceptedValue)
        {
            AutoWasteSettings.SampleDistance = (int)value;
            acceptedValue = AutoWasteSettings.SampleDistance;
        }

        /// <summary>
        /// The setting is written only when it differs from the checkbox, so setting the same state
        /// again leaves it untouched.
        /// </summary>
        private void cbStoreSamples_CheckedChanged(object sender, EventArgs e)
        {
            if (AutoWasteSettings.StoreSamples != cbStoreSamples.Checked)
            {
                AutoWasteSettings.StoreSamples = cbStoreSamples.Checked;
            }

            // The sample-distance box is usable only when samples are stored and auto-waste is
            // enabled.
            nqNumericTextBox_Waste_SampleDistance.Enabled = (cbStoreSamples.Checked && AutoWasteSettings.AutoWasteEnabled);
        }

        /// <summary>
        /// Applies the chosen auto-waste mode and enables or disables the dependent controls.
        /// </summary>
        private void cbAutoWaste_SelectedIndexChanged(object sender, EventArgs e)
        {
            // The mode is taken from SelectedIndex, so the combo box items must be in the same
            // order as the AutoWasteMode values.
            AutoWasteSettings.AutoWasteMode = (AutoWasteMode)cbAutoWaste.SelectedIndex;
            nqNumericTextBox_Waste_SampleDistance.Enabled = (cbStoreSamples.Checked && AutoWasteSettings.AutoWasteEnabled);
            nqNumericTextBox_Waste_ActivationCount.Enabled = AutoWasteSettings.AutoWasteEnabled;

            // The chained assignment sets the activation-count box and the store-samples checkbox
            // to AutoWasteEnabled. The next statement gives the sample-distance box the same
            // state, replacing the combined condition set a few statements above.
            var enabled = nqNumericTextBox_Waste_ActivationCount.Enabled = cbStoreSamples.Enabled = AutoWasteSettings.AutoWasteEnabled;
            nqNumericTextBox_Waste_SampleDistance.Enabled = enabled;

            // The skip count applies only to EnabledOnStopFalseDefect and
            // EnabledAfterLastCleanStop; for every other mode the box is disabled.
            txtAutowasteSkipCount.Enabled = AutoWasteSettings.AutoWasteMode == AutoWasteMode.EnabledOnStopFalseDefect ||
                AutoWasteSettings.AutoWasteMode == AutoWasteMode.EnabledAfterLastCleanStop;
        }
        #endregion Tab Autowaste

        #region Tab SnapshotRecording
        /// <summary>
        /// Clicking the destination box opens a folder browser that starts at the path currently
        /// shown.
        /// </summary>
        private void textBox_SnapshotRecording_Destination_MouseClick(object sender, MouseEventArgs e)
        {
            folderBrowserDialog_RecordingDestination.SelectedPath = textBox_SnapshotRecording_Destination.Text;
            DialogResult result = WindowHelper.ShowModal(folderBrowserDialog_RecordingDestination);

            // Both Yes and OK count as acceptance. Any other result leaves the text box and the
            // setting unchanged.
            if (result == DialogResult.Yes || result == DialogResult.OK)
            {
                textBox_SnapshotRecording_Destination.Text = folderBrowserDialog_RecordingDestination.SelectedPath;
                SnapshotRecordingSettings.SnapshotDestination = folderBrowserDialog_RecordingDestination.SelectedPath;
            }
        }

        /// <summary>
        /// The box shows metres or feet depending on UserIOSettings.Metric, while the setting is
        /// kept in millimetres. value must be a boxed double.
        /// </summary>
        private void nqNumericTextBox_SnapshotRecording_Distance_ValueChanged(object sender, object value, out object acceptedValue)
        {
            var inputValueInM = (double)value;

            if (UserIOSettings.Metric)
            {
                // Example: an input of 2.5 is stored as 2500 and shown back as 2.5.
                SnapshotRecordingSettings.SnapshotMinimumDistance = inputValueInM * 1000; //since input is in [m] and setting is in [mm]
                acceptedValue = SnapshotRecordingSettings.SnapshotMinimumDistance / 1000; // in [m]
            }
            else
            {
                // Imperial input goes feet to metres with From_ft_To_m, then metres to millimetres
                // with the factor 1000.
                var valueInMM = inputValueInM.From_ft_To_m() * 1000; //since input is in [ft], convert to [m] and then=> [mm]
                SnapshotRecordingSettings.SnapshotMinimumDistance = valueInMM;
                // The stored millimetres go back the same way (divide by 1000, then From_m_To_ft),
                // so the box keeps showing feet.
                acceptedValue = (SnapshotRecordingSettings.SnapshotMinimumDistance / 1000).From_m_To_ft(); //convert [mm, m] => [ft]
            }
        }

        /// <summary>
        /// Stores the snapshot image file format picked in the combo box; a sender of another type
        /// is ignored.
        /// </summary>
        private void nqComboBox_SnapshotRecording_ImageFileFormat_SelectedIndexChanged(object sender, EventArgs e)
        {
            var combobox = sender as nqComboBox;
            if (combobox == null)
            {
                return;
            }

            // SelectedKey must be an Brilato.Core.ImageFileFormat, otherwise the cast throws
            // InvalidCastException.
            Brilato.Core.ImageFileFormat currentKey = (Brilato.Core.ImageFileFormat)combobox.SelectedKey;
            SnapshotRecordingSettings.SnapshotImageFileFormat = currentKey;
        }

        #endregion Tab SnapshotRecording

        #region Tab PRC

        /// <summary>
        /// Each placement handler below writes one integer PlacementSettings property and reports
        /// the stored value back.
        /// </summary>
        private void nqNumericTextBox_CameraToDefect_ValueChanged(object sender, object value, out object acceptedValue)
        {
            PlacementSettings.CameraToDefect = (int)value;
            acceptedValue = PlacementSettings.CameraToDefect;
        }

        private void nqNumericTextBox_SignalLength_ValueChanged(object sender, object value, out object acceptedValue)
        {
            PlacementSettings.DefectSignalDuration_stripes = (int)value;
            acceptedValue = PlacementSettings.DefectSignalDuration_stripes;
        }

        private void nqNumericTextBox_ResumeAfterStart_ValueChanged(object sender, object value, out object acceptedValue)
        {
            PlacementSettings.ResumeAfterStart_mm = (int)value;
            acceptedValue = PlacementSettings.ResumeAfterStart_mm;
        }

        private void nqNumericTextBox_HoldBeforeStop_ValueChanged(object sender, object value, out object acceptedValue)
        {
            PlacementSettings.HoldBeforeStop_mm = (int)value;
            acceptedValue = PlacementSettings.HoldBeforeStop_mm;
        }
        #endregion Tab PRC

        #region Tab LR

        /// <summary>
        /// The LR tolerance handlers take a boxed double; passing a boxed int would fail the
        /// unboxing.
        /// </summary>
        private void nqNumericTextBox_ColorTolRed_ValueChanged(object sender, object value, out object acceptedValue)
        {
            m_LRColorSettings.ColorToleranceRed = (double)value;
            acceptedValue = m_LRColorSettings.ColorToleranceRed;
        }

        private void nqNumericTextBox_ColorTolGreen_ValueChanged(object sender, object value, out object acceptedValue)
        {
            m_LRColorSettings.ColorToleranceGreen = (double)value;
            acceptedValue = m_LRColorSettings.ColorToleranceGreen;
        }

        private void nqNumericTextBox_ColorTolBlue_ValueChanged(object sender, object value, out object acceptedValue)
        {
            m_LRColorSettings.ColorToleranceBlue = (double)value;
            acceptedValue = m_LRColorSettings.ColorToleranceBlue;
        }

        private void nqNumericTextBox_LightTolRed_ValueChanged(object sender, object value, out object acceptedValue)
        {
            m_LRLightSettings.LightToleranceRed = (double)value;
            acceptedValue = m_LRLightSettings.LightToleranceRed;
        }

        private void nqNumericTextBox_LightTolGreen_ValueChanged(object sender, object value, out object acceptedValue)
        {
            m_LRLightSettings.LightToleranceGreen = (double)value;
            acceptedValue = m_LRLightSettings.LightToleranceGreen;
        }

        private void nqNumericTextBox_LightTolBlue_ValueChanged(object sender, object value, out object acceptedValue)
        {
            m_LRLightSettings.LightToleranceBlue = (double)value;
            acceptedValue = m_LRLightSettings.LightToleranceBlue;
        }

        /// <summary>
        /// The LR defect-grid handlers below use int values and write to m_LRDefectSettings.
        /// </summary>
        private void nqNumericTextBox_SearchRadius_ValueChanged(object sender, object value, out object acceptedValue)
        {
            m_LRDefectSettings.SearchRadius = (int)value;
            acceptedValue = m_LRDefectSettings.SearchRadius;
        }

        private void nqNumericTextBox_DefectsInRadius_ValueChanged(object sender, object value, out object acceptedValue)
        {
            m_LRDefectSettings.DefectsInRadius = (int)value;
            acceptedValue = m_LRDefectSettings.DefectsInRadius;
        }

        private void nqNumericTextBox_GridX_ValueChanged(object sender, object value, out object acceptedValue)
        {
            m_LRDefectSettings.GridX = (int)value;
            acceptedValue = m_LRDefectSettings.GridX;
        }

        private void nqNumericTextBox_GridY_ValueChanged(object sender, object value, out object acceptedValue)
        {
            m_LRDefectSettings.GridY = (int)value;
            acceptedValue = m_LRDefectSettings.GridY;
        }
        #endregion Tab LR

        #region Tab HR

        /// <summary>
        /// The HR handlers mirror the LR ones but write to the m_HR* settings objects.
        /// </summary>
        private void nqNumericTextBox_HRColorTolRed_ValueChanged(object sender, object value, out object acceptedValue)
        {
            m_HRColorSettings.ColorToleranceRed = (double)value;
            acceptedValue = m_HRColorSettings.ColorToleranceRed;
        }

        private void nqNumericTextBox_HRColorTolGreen_ValueChanged(object sender, object value, out object acceptedValue)
        {
            m_HRColorSettings.ColorToleranceGreen = (double)value;
            acceptedValue = m_HRColorSettings.ColorToleranceGreen;
        }

        private void nqNumericTextBox_HRColorTolBlue_ValueChanged(object sender, object value, out object acceptedValue)
        {
            m_HRColorSettings.ColorToleranceBlue = (double)value;
            acceptedValue = m_HRColorSettings.ColorToleranceBlue;
        }

        private void nqNumericTextBox_HRLightTolRed_ValueChanged(object sender, object value, out object acceptedValue)
        {
            m_HRLightSettings.LightToleranceRed = (double)value;
            acceptedValue = m_HRLightSettings.LightToleranceRed;
        }

        private void nqNumericTextBox_HRLightTolGreen_ValueChanged(object sender, object value, out object acceptedValue)
        {
            m_HRLightSettings.LightToleranceGreen = (double)value;
            acceptedValue = m_HRLightSettings.LightToleranceGreen;
        }

        private void nqNumericTextBox_HRLightTolBlue_ValueChanged(object sender, object value, out object acceptedValue)
        {
            m_HRLightSettings.LightToleranceBlue = (double)value;
            acceptedValue = m_HRLightSettings.LightToleranceBlue;
        }

        private void nqNumericTextBox_HROpenLoops_ValueChanged(object sender, object value, out object acceptedValue)
        {
            m_HRDefectSettings.OpenLoops = (int)value;
            acceptedValue = m_HRDefectSettings.OpenLoops;
        }

        private void nqNumericTextBox_HROpenNeighbourhood_ValueChanged(object sender, object value, out object acceptedValue)
        {
            m_HRDefectSettings.OpenNeighbourhood = (int)value;
            acceptedValue = m_HRDefectSettings.OpenNeighbourhood;
        }

        private void nqNumericTextBox_HRSnowLoops_ValueChanged(object sender, object value, out object acceptedValue)
        {
            m_HRDefectSettings.SnowLoops = (int)value;
            acceptedValue = m_HRDefectSettings.SnowLoops;
        }

        private void nqNumericTextBox_HRSnowNeighbourhood_ValueChanged(object sender, object value, out object acceptedValue)
        {
            m_HRDefectSettings.SnowNeighbourhood = (int)value;
            acceptedValue = m_HRDefectSettings.SnowNeighbourhood;
        }

        /// <summary>
        /// The density, splash-length and minimum-size handlers write to PrimarySet rather than to
        /// m_HRDefectSettings.
        /// </summary>
        private void nqNumericTextBox_MinimumDensityInPercent_ValueChanged(object sender, object value, out object acceptedValue)
        {
            PrimarySet.MinDensityInPercent = (int)value;
            acceptedValue = PrimarySet.MinDensityInPercent;
        }

        private void nqNumericTextBox_HRDefectSplashLength_ValueChanged(object sender, object value, out object acceptedValue)
        {
            PrimarySet.SplashLength = (int)value;
            acceptedValue = PrimarySet.SplashLength;
        }

        /// <summary>
        /// The thread count is written to InspectionSettings, not to the HR defect settings.
        /// </summary>
        private void txtBlobFilterThreads_ValueChanged(object sender, object value, out object acceptedValue)
        {
            InspectionSettings.NumberOfBlobFilterThreads = (int)value;
            acceptedValue = InspectionSettings.NumberOfBlobFilterThreads;
        }

        private void nqNumericTextBox_HRDefectMinWidth_ValueChanged(object sender, object value, out object acceptedValue)
        {
            PrimarySet.MinWidth = (int)value;
            acceptedValue = PrimarySet.MinWidth;
        }

        private void nqNumericTextBox_HRDefectMinHeight_ValueChanged(object sender, object value, out object acceptedValue)
        {
            PrimarySet.MinHeight = (int)value;
            acceptedValue = PrimarySet.MinHeight;
        }
        #endregion Tab HR

        #region Tab Prod. Parameter (OPC)
        #region Placement
        /// <summary>
        /// The three Placement handlers take a boxed int and echo the stored PlacementSettings
        /// value.
        /// </summary>
        private void nqNumericTextBox_AlarmSignalDuration_ValueChanged(object sender, object value, out object acceptedValue)
        {
            PlacementSettings.AlarmSignalDuration_s = (int)value;
            acceptedValue = PlacementSettings.AlarmSignalDuration_s;
        }

        private void nqNumericTextBox_MaxSpeed_ValueChanged(object sender, object value, out object acceptedValue)
        {
            PlacementSettings.MaxSpeed_mpmin = (int)value;
            acceptedValue = PlacementSettings.MaxSpeed_mpmin;
        }
        private void nqNumericTextBox_DecelTime_ValueChanged(object sender, object value, out object acceptedValue)
        {
            PlacementSettings.DecelTime_s = (int)value;
            acceptedValue = PlacementSettings.DecelTime_s;
        }
        #endregion

        #region Triangulation

        /// <summary>
        /// Triangulation handlers; like the others, they echo the stored value through
        /// acceptedValue.
        /// </summary>
        private void nqNumericTextBox_CameraToTarget_ValueChanged(object sender, object value, out object acceptedValue)
        {
            PlacementSettings.CameraToTarget = (int)value;
            acceptedValue = PlacementSettings.CameraToTarget;
        }

        private void nqNumericTextBox_DefectAccumulation_ValueChanged(object sender, object value, out object acceptedValue)
        {
            PlacementSettings.DefectRepeatAccumulation = (int)value;
            acceptedValue = PlacementSettings.DefectRepeatAccumulation;
        }
        #endregion Triangulation

        #region Setup Trav Cam Tab
        /// <summary>
        /// Moves the LED search to the left side of the stripe and rebuilds everything that depends
        /// on it.
        /// </summary>
        private void button_LedLeft_Click(object sender, EventArgs e)
        {
            tsTCProductionData.Instance.IsLedCodeOnLeftSide = true;
            EagleViewSyncLedsSettings.SearchStart_mm = 0;
            EagleViewSyncLedsSettings.StripeShowLeftPosition = 0;

            // This must run before the X positions are recomputed, because
            // SetTraversingCameraSyncLedsXPositionsManually reads SearchStart_mm.
            UpdateTraversingCameraSyncLedsSearchStart_mm();
            pictureBox_TraversingCameraSearchSyncLeds.Left = EagleViewSyncLedsSettings.StripeShowLeftPosition;

            SetTraversingCameraSyncLedsXPositionsManually(tsTCProductionData.Instance.IsLedCodeOnLeftSide);
            UpdateLedsDrawingsAndThresholds();
            Layout_button_TraversingCameraSyncLedsSearchStart();
        }

        /// <summary>
        /// Moves the LED search to the right side. The preview is shifted so that the right edge of
        /// the picture lines up with the right edge of the panel.
        /// </summary>
        private void button_LedRight_Click(object sender, EventArgs e)
        {
            tsTCProductionData.Instance.IsLedCodeOnLeftSide = false;

            // When no image is loaded, the summed sensor width stands in for the picture width.
            // With an image, the picture box's own width is used.
            int pictureWidthPX = StripeCameraSettings.StripeCameraSensorWidthSumPX - 1;
            if (pictureBox_TraversingCameraSearchSyncLeds.Image != null)
            {
                pictureWidthPX = pictureBox_TraversingCameraSearchSyncLeds.Width - 1;
            }

            EagleViewSyncLedsSettings.SearchStart_mm = double.MaxValue; // reading out left bytes of stripe
            // Example: a 4096-pixel picture gives pictureWidthPX 4095; with an 800-pixel panel,
            // the picture's left edge is -3295.
            EagleViewSyncLedsSettings.StripeShowLeftPosition = -pictureWidthPX + panel_TraversingCameraSearchSyncLeds.Width; // fit picture into panel

            UpdateTraversingCameraSyncLedsSearchStart_mm();
            pictureBox_TraversingCameraSearchSyncLeds.Left = EagleViewSyncLedsSettings.StripeShowLeftPosition;
            // The X positions are computed after the search start has been updated, for the same
            // reason as in the left-side handler.
            SetTraversingCameraSyncLedsXPositionsManually(tsTCProductionData.Instance.IsLedCodeOnLeftSide);
            UpdateLedsDrawingsAndThresholds();

            Layout_button_TraversingCameraSyncLedsSearchStart();
        }

        /// <summary>
        /// Converts the cylinder length from mm to encoder pixels and sends it to the traversing
        /// camera without resetting the trigger offset.
        /// </summary>
        private void btnSendCylinderLength_Click(object sender, EventArgs e)
        {
            // double.Parse uses the current culture and throws FormatException on text it cannot
            // read. Example: 500 mm at 0.1 mm per pixel rounds to 5000.
            int distanceBetweenImages = (int)Math.Round(double.Parse(nqNumericTextBox_CylinderLength_mm.Text) / HardwareSettings.TraversingCamera_EncoderResolution_mm); // convert [mm] to [px]
            SystemProvider.Instance.TraversingCamera.RaiseDebugSendDistanceBetweenImagesEvent(distanceBetweenImages, ResetTriggerOffsetControl.NoReset);
        }

        private void btnSendTriggerOffset_Click(object sender, EventArgs e)
        {
            // Same parsing rules as above; the raw mm value is passed on together with the image
            // spacing, encoder resolution and stripe correction factor.
            double userInput = double.Parse(nqNumericTextBox_TriggerOffset_mm.Text); // trigger offset [mm]
            SystemProvider.Instance.TraversingCamera.RaiseSetTriggerOffsetInMmEvent(userInput, ImageAcquisitionSettings.TraversingCamera_DistanceBetweenImages_mm, HardwareSettings.TraversingCamera_EncoderResolution_mm, m_ScanModeInspectionSettings.StripeCamera_StaticStripeCorrectionFactor);
        }
        #region Trav and Master (Stripe) Debugging
        /// <summary>
        /// The four I2C checkboxes work alike: checked allows the traffic, so the Suppress flag
        /// receives the negated state.
        /// </summary>
        private void nqCheckBox_MasterI2C_Read_CheckedChanged(object sender, EventArgs e)
        {
            // Nothing happens unless both the Vision instance and the matching camera exist.
            // Without them, the checkbox changes only on screen.
            if (Brilato.Core.Vision.Instance != null && MyVision.MasterCamera != null)
            {
                var checkbox = sender as nqCheckBox;
                if (checkbox != null)
                {
                    bool isChecked = checkbox.Checked;
                    MyVision.MasterCamera.SuppressI2CReadCommunication = !isChecked;
                }
            }
        }

        private void nqCheckBox_MasterI2C_Write_CheckedChanged(object sender, EventArgs e)
        {
            if (Brilato.Core.Vision.Instance != null && MyVision.MasterCamera != null)
            {
                var checkbox = sender as nqCheckBox;
                if (checkbox != null)
                {
                    bool isChecked = checkbox.Checked;
                    MyVision.MasterCamera.SuppressI2CWriteCommunication = !isChecked;
                }
            }
        }

        /// <summary>
        /// Same handling as for the master camera, applied to the traversing camera's read traffic.
        /// </summary>
        private void nqCheckBox_TraverseI2C_Read_CheckedChanged(object sender, EventArgs e)
        {
            if (Brilato.Core.Vision.Instance != null && MyVision.TraversingCamera != null)
            {
                var checkbox = sender as nqCheckBox;
                if (checkbox != null)
                {
                    bool isChecked = checkbox.Checked;
                    MyVision.TraversingCamera.SuppressI2CReadCommunication = !isChecked;
                }
            }
        }

        /// <summary>
        /// Same handling, applied to the traversing camera's write traffic.
        /// </summary>
        private void nqCheckBox_TraverseI2C_Write_CheckedChanged(object sender, EventArgs e)
        {
            if (Brilato.Core.Vision.Instance != null && MyVision.TraversingCamera != null)
            {
                var checkbox = sender as nqCheckBox;
                if (checkbox != null)
                {
                    bool isChecked = checkbox.Checked;
                    MyVision.TraversingCamera.SuppressI2CWriteCommunication = !isChecked;
                }
            }
        }
        #endregion Trav and Master (Stripe) Debugging
        #endregion Setup Trav Cam Tab
        #region Tab Prod. Debug
        #region Subseq. ColorCheck on TravCam
        /// <summary>
        /// Reloads the traversing-camera debug tab on request.
        /// </summary>
        private void btnTCDebugRefresh_Click(object sender, EventArgs e)
        {
            ActualizeTabTCDebug();
        }
        #endregion Subseq. ColorCheck on TravCam
        #region Workflow Mode
        private void btnWorkflowDebugRefresh_Click(object sender, EventArgs e)
        {
        }
        #endregion Workflow Mode
        #endregion Tab Prod. Debug
        #region Tab Prod. Settings
        /// <summary>
        /// The "don't show again" toggle receives the inverse of the checkbox, so checked means the
        /// LED-code warning stays visible.
        /// </summary>
        private void nqCheckBox_LEDWarn_CheckedChanged(object sender, EventArgs e)
        {
            // Without a production-data instance, the change is ignored.
            if (tsProductionData.Instance != null)
            {
                var checkbox = sender as nqCheckBox;
                if (checkbox != null)
                {
                    bool isChecked = checkbox.Checked;
                    tsProductionData.Instance.StripeLEDCodeDontShowMessageAgainToggle(!isChecked);
                }
            }
        }
        #endregion Tab Prod. Settings
        #endregion Tab Prod. Parameter (OPC)
        #region Tab Settings Messages
        /// <summary>
        /// Sets the sound-mode flag straight from the checkbox; nothing happens if no
        /// tsTCProductionData instance exists.
        /// </summary>
        private void nqCheckBox_SoundModeOn_CheckedChanged(object sender, EventArgs e)
        {
            if (tsTCProductionData.Instance != null)
            {
                var checkbox = sender as nqCheckBox;
                if (checkbox != null)
                {
                    tsTCProductionData.Instance.SoundJokeModeOn = checkbox.Checked;
                }
            }
        }
        #endregion Settings Messages
    }
}
