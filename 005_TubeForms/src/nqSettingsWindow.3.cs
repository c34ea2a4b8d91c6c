/*
 * Copies the current values of many settings objects into the controls of the settings window:
 * hardware, placement, registration, web viewing, traversing camera, inspection profiles, distance
 * monitoring, auto matrix and others. When called off the UI thread, the method first re-enters
 * itself on the UI thread. aRefreshComboEntries decides whether most list combos are cleared and
 * refilled or only have their selection re-applied. Many controls are set through VisualHelper,
 * which receives the control's own change handler along with the value; others get Checked, Text
 * or SetText directly. Some values are set in two steps, so a later line can narrow what an
 * earlier one set, as with the backup/restore button and the curve panel.
 */
using AuxiliaryFunctions;
using AuxiliaryFunctions.CommandLineParser;
using AuxiliaryFunctions.IO;
using Brilato.Core;
using Brilato.Core.InspectionConfig;
using Brilato.Core.SystemSettings;
using Brilato.Licensing;
using JalbeNix;
using JalbeNix.CameraLogic.CameraControl;
using JalbeNix.ServiceRegistry;
using JalbeNix.Vision.Contracts;
using System;
using System.Collections.Generic;
using System.Diagnostics.CodeAnalysis;
using System.Drawing;
using System.Linq;
using System.Runtime.CompilerServices;
using System.Text;
using System.Windows.Automation.Peers;
using System.Windows.Forms;
using System.Windows.Forms.DataVisualization.Charting;
using static System.Windows.Forms.TextBox;
using System.Runtime.Remoting;
using Brilato.Core.Converter;
using TubeContracts.Configuration;
using TubeControls;
using JalbeNix.ServiceRegistry.ServiceContracts;
using TubeSystem;
using DefectViewEnhancementSettings = Brilato.Core.SystemSettings.nqSystemSettingsDefectViewEnhancement;
using CommandLineParser = AuxiliaryFunctions.CommandLineParser;

namespace TubeForms
{
    public partial class nqSettingsWindow : Form
    {
        /// <summary>
        /// Brings every control on the form in line with the stored settings. aRefreshComboEntries
        /// controls whether list-style combo boxes are cleared and refilled from their settings
        /// objects; when false, most of them keep their items and only their selection is
        /// re-applied. aUpdateTabPages decides whether ShowTabPages runs. The camera ID combo is
        /// rebuilt on every call either way.
        /// </summary>
        public void ReloadData(bool aRefreshComboEntries, bool aUpdateTabPages)
        {
            // When called from a non-UI thread, the method re-enters itself through Invoke with
            // the same two flags, so all control access below happens on the thread that owns the
            // form. Invoke waits until that nested run has finished.
            if (InvokeRequired)
            {
                Invoke(new Action(() =>
                {
                    ReloadData(aRefreshComboEntries, aUpdateTabPages);
                }));
            }
            else
            {
                // If a job named Roll A is loaded, the suffix is " and job 'Roll A'" and the title
                // reads Settings (loaded from '<config path>' and job 'Roll A'). Without a loaded
                // job, the suffix is empty.
                string jobName = StorageService.JobIsLoaded ? $" and job '{StorageService.CurrentDisplayJobName}'" : string.Empty;
                Text = $"Settings (loaded from '{Directories.PathConfig}'{jobName})";
                // Backup/restore is offered only when the display job name is null, empty or
                // whitespace. This is the first of two steps: near the end of the method the value
                // is ANDed with the production state, which can only turn it off.
                buttonSettingBackupRestore.Enabled = string.IsNullOrWhiteSpace(StorageService.CurrentDisplayJobName);

                // Moves the placement picture box to the back of the z-order, so sibling controls
                // at the same place are drawn over it.
                pbxPlacementSettings.SendToBack();

                if (aUpdateTabPages)
                {
                    ShowTabPages();
                }

                // The camera ID list is rebuilt on every reload, independent of
                // aRefreshComboEntries. Items are the one-based IDs as strings: with three stripe
                // cameras expected they are "1", "2" and "3". A count of zero gives an empty list,
                // and Enumerable.Range throws for a negative count.
                nqComboBox_CameraID.BeginSetup();
                nqComboBox_CameraID.Items.Clear();
                nqComboBox_CameraID.Items.AddRange(Enumerable.Range(1, HardwareSettings.NumberOfStripeCamerasExpected).Select(i => i.ToString()).ToArray());
                nqComboBox_CameraID.EndSetup();

                // selectedCameraIDMinus1 is the zero-based index of the chosen camera, so camera
                // ID "1" reads CameraSerialNumbers[0].
                labelCameraSerialNo.Text = HardwareSettings.CameraSerialNumbers[selectedCameraIDMinus1];
                // When no traversing camera is expected, its serial label is left as it was, not
                // cleared.
                if (HardwareSettings.TraversingCameraExpected == true)
                {
                    labelTraversingCameraSerialNo.Text = HardwareSettings.CameraSerialNumberOfTraversingCamera;
                }

                // The stored selection is re-applied only while the index still fits the rebuilt
                // list. For example, index 3 with three items (0 to 2) is not selected by this
                // step.
                if (selectedCameraIDMinus1 < nqComboBox_CameraID.Items.Count)
                {
                    nqComboBox_CameraID.SelectedIndex = selectedCameraIDMinus1;
                }

                // white balance
                if (m_CameraSettings.UseVision)
                {
                    // get color saturation from vision
                    var camera = StripeCameraControl.Instance.GetCamera(selectedCameraIDMinus1);
                    // In vision mode, saturation is read from the camera object for the selected
                    // index. If no camera is returned, the saturation controls keep whatever they
                    // showed before.
                    if (camera != null)
                    {
                        SetColorSaturation(camera);
                    }
                }
                else
                {
                    // Without vision, the stored U and V saturation values of the stripe camera
                    // settings are shown instead.
                    SetSaturationUVChannelBased(StripeCameraSettings.ColorSaturationU, StripeCameraSettings.ColorSaturationV);
                }

                // These boxes show the values of whichever profile is currently selected in each
                // LR settings object. The combos that choose those profiles are re-selected
                // further down, after all boxes are filled.
                nqNumericTextBox_ColorTolRed.SetText(m_LRColorSettings.ColorToleranceRed);
                nqNumericTextBox_ColorTolGreen.SetText(m_LRColorSettings.ColorToleranceGreen);
                nqNumericTextBox_ColorTolBlue.SetText(m_LRColorSettings.ColorToleranceBlue);

                nqNumericTextBox_LightTolRed.SetText(m_LRLightSettings.LightToleranceRed);
                nqNumericTextBox_LightTolGreen.SetText(m_LRLightSettings.LightToleranceGreen);
                nqNumericTextBox_LightTolBlue.SetText(m_LRLightSettings.LightToleranceBlue);

                nqNumericTextBox_SearchRadius.SetText(m_LRDefectSettings.SearchRadius);
                nqNumericTextBox_DefectsInRadius.SetText(m_LRDefectSettings.DefectsInRadius);
                nqNumericTextBox_GridX.SetText(m_LRDefectSettings.GridX);
                nqNumericTextBox_GridY.SetText(m_LRDefectSettings.GridY);

                // Runs only after the color, light and defect boxes above have their values.
                HandleInspectionTolerances();

                // Placement values go into the boxes as stored; the units are the ones carried in
                // the property names, such as seconds and metres per minute.
                nqNumericTextBox_AlarmSignalDuration.SetText(PlacementSettings.AlarmSignalDuration_s);
                nqNumericTextBox_MaxSpeed.SetText(PlacementSettings.MaxSpeed_mpmin);
                nqNumericTextBox_DecelTime.SetText(PlacementSettings.DecelTime_s);
                nqNumericTextBox_CameraToTarget.SetText(PlacementSettings.CameraToTarget);
                nqNumericTextBox_DefectAccumulation.SetText(PlacementSettings.DefectRepeatAccumulation);

                // SlowDownDistance_mm fills the overshoot box, while StartSlowDownDistance_mm
                // fills the minimum slow-down distance box. The braking chart is filled only after
                // every placement box has been set.
                nqNumericTextBox_slowDownOvershoot.SetText(PlacementSettings.SlowDownDistance_mm);
                nqNumericTextBox_slowDownSpeed.SetText(PlacementSettings.SlowDownSpeed_mpmin);
                txtMinSlowDownDistance.SetText(PlacementSettings.StartSlowDownDistance_mm);
                FillBrakingChart();

                // checkbox for white balance
                VisualHelper.SetCheckProgrammatically(
                    nqCheckBox_EnableWhiteBalance,
                    nqCheckBox_EnableWhiteBalance_CheckedChanged,
                    StripeCameraSettings.UseWhiteBalance);

                // The Alt1 flag is applied twice: as this checkbox state here, and through
                // SetEnabledAlt1 with the same value once the NORMAL mirror, encoder and rotate
                // boxes are set.
                VisualHelper.SetCheckProgrammatically(
                    nqCheckBox_HasAlt1WebViewing,
                    nqCheckBox_HasAlt1WebViewing_CheckedChanged,
                    WebViewingSettings.AllowAlt1WebViewing);

                // checkboxes for mirroring left/right and U/D
                VisualHelper.SetCheckProgrammatically(
                    nqCheckBox_EnableLeftRightMirror_norm,
                    nqCheckBox_EnableLeftRightMirror_CheckedChanged_norm,
                    WebViewingSettings.GetSettings("NORMAL").MirrorLeftRight);

                // Every checkbox whose name ends in _norm reads the profile returned by
                // GetSettings("NORMAL"), which is looked up again for each value.
                VisualHelper.SetCheckProgrammatically(
                    nqCheckBox_EnableUpDownMirror_norm,
                    nqCheckBox_EnableUpDownMirror_CheckedChanged_norm,
                    WebViewingSettings.GetSettings("NORMAL").MirrorUpDown);

                // checkboxes for inverted encoder direction
                VisualHelper.SetCheckProgrammatically(
                    nqCheckBox_InvertEncoderDirection_norm,
                    nqCheckBox_InvertEncoderDirection_CheckedChanged_norm,
                    WebViewingSettings.GetSettings("NORMAL").InvertEncoderDirection);

                VisualHelper.SetCheckProgrammatically(
                    nqCheckBox_RotateLiveImage_norm,
                    nqCheckBox_RotateLiveImage_CheckedChanged_norm,
                    WebViewingSettings.GetSettings("NORMAL").RotateLiveImage);

                // Uses the same AllowAlt1WebViewing value as the checkbox above, so the
                // Alt1-dependent controls match the checkbox shown.
                SetEnabledAlt1(WebViewingSettings.AllowAlt1WebViewing);
                
                // checkboxes for enabling software tigger
                VisualHelper.SetCheckProgrammatically(
                    nqCheckBox_SoftwareTriggerForStripeCamerasEnabled,
                    nqCheckBox_SoftwareTriggerForStripeCamerasEnabled_CheckedChanged,
                    HardwareSettings.SoftwareTrigger);


                // The histogram Y limits are written before the coarse-registration boxes and come
                // from the same RegistrationSettings object.
                nqNumericTextBoxHistoYLimitTop.SetText(RegistrationSettings.HistoYLimitTop_px);
                nqNumericTextBoxHistoYLimitBottom.SetText(RegistrationSettings.HistoYLimitBottom_px);

                // 'disable' settings in other version are inverte here to keep consistent on GUI -> so user always see same state
                nqCheckBoxCoarseRegEnableX.Checked = !RegistrationSettings.DisableXCoarseRegistration;
                // Unlike most checkboxes here, both coarse-registration boxes are set through
                // Checked directly, without handing a handler to VisualHelper.
                // UpdateCoarseRegistrationControls then runs once both states are final.
                nqCheckBoxCoarseRegEnableY.Checked = !RegistrationSettings.DisableYCoarseRegistration;
                UpdateCoarseRegistrationControls();

                // The resolution is shown with a plain ToString, so its decimal separator follows
                // the current culture.
                lblCameraResolution_Value.Text = HardwareSettings.StripeCameraResolutionMM.ToString();
                UpdateGlobalStripeOffsetControls();

                // The encoder offset in pulses, the physical stripe height and the compensation
                // factor all come from the scan-mode inspection settings. The physical-height
                // label is refreshed only after all three boxes are set.
                nqNumericTextBox_EncoderOffset.SetText(m_ScanModeInspectionSettings.StripeCamera_EncoderStripeOffset_pulses);
                nqNumericTextBox_PhysicalStripeHeight.SetText(m_ScanModeInspectionSettings.PhysicalStripeHeight_mm);
                nqNumericTextBox_HeightCompensationFactor.SetText(m_ScanModeInspectionSettings.HeightCompensationFactor);
                UpdateLabelCameraPhysicalStripeHeight();

                // The stripe height in camera lines goes into a plain text box via ToString
                // instead of SetText.
                tbxStripeHeight.Text = m_ScanModeInspectionSettings.CameraStripeHeight_lines.ToString();

                // The traversing camera's software-trigger state comes from the tsTCProductionData
                // instance, while the stripe cameras' state above comes from HardwareSettings.
                VisualHelper.SetCheckProgrammatically(nqCheckBox_TraversingCameraSoftwareTriggerEnabled, nqCheckBox_TraversingCameraSoftwareTriggerEnabled_CheckedChanged, tsTCProductionData.Instance.SoftwareTriggerEnabled);

                VisualHelper.SetCheckProgrammatically(
                    nqCheckBox_TraversingCameraLeftRightMirror_norm,
                    nqCheckBox_TraversingCameraLeftRightMirror_CheckedChanged_norm,
                    WebViewingSettings.GetSettings("NORMAL").TraversingCameraMirrorLeftRight);

                VisualHelper.SetCheckProgrammatically(
                    nqCheckBox_TraversingCameraUpDownMirror_norm,
                    nqCheckBox_TraversingCameraUpDownMirror_CheckedChanged_norm,
                    WebViewingSettings.GetSettings("NORMAL").TraversingCameraMirrorUpDown);

                // The opposite-orientation boxes for X and Y read the same NORMAL profile as the
                // traversing camera mirror boxes above.
                VisualHelper.SetCheckProgrammatically(
                    nqCheckBox_TraversingCameraAndStripeCamerasHaveOppositeMechanicalXOrientations_norm,
                    nqCheckBox_TraversingCameraAndStripeCamerasHaveOppositeMechanicalXOrientations_CheckedChanged_norm,
                    WebViewingSettings.GetSettings("NORMAL").TraversingCameraOppositeXOrientations);

                VisualHelper.SetCheckProgrammatically(
                    nqCheckBox_TraversingCameraAndStripeCamerasHaveOppositeMechanicalYOrientations_norm,
                    nqCheckBox_TraversingCameraAndStripeCamerasHaveOppositeMechanicalYOrientations_CheckedChanged_norm,
                    WebViewingSettings.GetSettings("NORMAL").TraversingCameraOppositeYOrientations);

                // The traversing camera has its own U and V saturation in
                // EagleViewCameraImageSettings, separate from the stripe camera saturation handled
                // earlier.
                nqNumericTextBox_TraversingCameraColorSaturationU.SetText(EagleViewCameraImageSettings.ColorSaturationU);
                nqNumericTextBox_TraversingCameraColorSaturationV.SetText(EagleViewCameraImageSettings.ColorSaturationV);

                // Resolution and field of view are updated before the maximum frame rate box,
                // which receives the value already converted to a string.
                UpdateTraversingCameraCameraResolutionAndFieldOfView();
                nqNumericTextBox_TraversingCameraWindowWPFMaxFps.SetText(EagleViewViewWindowSettings.MaxFps.ToString());

                nqNumericTextBox_TraversingCameraReferenceImageUpdateInterval.SetText(EagleViewUserInterfaceSettings.ReferenceSequenceUpdateTimerIntervalInSeconds);

                // UpdateTraversingCameraLengthOfTraverse_mm runs only after both the traverse
                // resolution and the maximum X position have been written.
                nqNumericTextBox_TraversingCameraTraverseResolution_mm.SetText(EagleViewStepperMotorSettings.TraverseResolution_mm);
                textBox_TraversingCameraMaxPositionX.Text = EagleViewStepperMotorSettings.MaxPositionX.ToString();
                UpdateTraversingCameraLengthOfTraverse_mm();

                nqNumericTextBox_TraversingCameraSyncLedsSearchBrightnessThreshold.SetText(EagleViewSyncLedsSettings.LedsSearchBrightnessThreshold);
                // The sync-LED components are configured for the current calibration mode first.
                // After that come the mode display, the search start and width in millimetres, the
                // LED locations and the brightness thresholds, in that order.
                TraversingCameraSyncLedsConfigureComponents(TraversingCameraSyncLedsCalibrationMode);
                UpdateTraversingCameraSyncLedsCalibrationMode();

                UpdateTraversingCameraSyncLedsSearchStart_mm();
                UpdateTraversingCameraSyncLedsSearchWidth_mm();
                UpdateTraversingCameraSyncLedsLocations();

                UpdateSyncLedsBrightnessThresholds();

                // Left is a pixel position within the parent control, and StripeShowLeftPosition
                // is used as stored.
                pictureBox_TraversingCameraSearchSyncLeds.Left = EagleViewSyncLedsSettings.StripeShowLeftPosition;

                // This box gets its Text straight from ToString of the proportional part, so it is
                // formatted by the current culture and not through SetText.
                nqNumericTextBox_EVRegistrationProportional.Text = EagleViewCameraImageSettings.Stabilization.VerticalRegistrationOffsetProportionalPart.ToString();

                // Color correction boxes are handled by their own helper after the traversing
                // camera values are set.
                HandleColorCorrectionTextBoxes();

                // The editable maximum web movement and the fixed limit label both come from
                // RegistrationSettings.
                nqNumericTextBox_WebMovement.SetText(RegistrationSettings.WebMovementXMax_mm);
                // The custom format ".0" keeps one decimal and no leading zero: 12.34 becomes
                // "12.3" and 0.5 becomes ".5".
                label_WebMovementMax.Text = RegistrationSettings.WebMovementLimit_mm.ToString(".0");   // Unit of "RegistrationSettings.WebMovementLimit_mm" is 'mm'

                // checkboxes for coarse and fine group edge tolerant mode
                VisualHelper.SetCheckProgrammatically(
                    nqCheckBox_CoarseInspectionEdgeTolerantMode,
                    nqCheckBox_CoarseInspectionEdgeTolerantMode_CheckedChanged,
                    InspectionSettings.EdgeTolerantMode);
                // The coarse and fine edge-tolerant boxes both read
                // InspectionSettings.EdgeTolerantMode, so after a reload they always show the same
                // state.
                VisualHelper.SetCheckProgrammatically(
                    nqCheckBox_FineInspectionEdgeTolerantMode,
                    nqCheckBox_FineInspectionEdgeTolerantMode_CheckedChanged,
                    InspectionSettings.EdgeTolerantMode);

                // PDF comparison settings are reloaded by their own method at this point in the
                // sequence.
                ReloadPDFComparisonSettings();

                // show camera temperature
                nqCheckBox_ShowCameraTemperature.Enabled = MyVision.CameraTemperaturesAvailable();
                
                // black level
                FillBlackLevelControls();

                // Buffer overload controls are handled next. After this, the white-balance panel
                // is made visible according to HasWhiteBalanceConfiguration with vision, and is
                // always visible without vision.
                HandleCameraBufferOverloadControls();

                //whiteBalance
                panelWhiteBalance.Visible = m_CameraSettings.UseVision ? MyVision.HasWhiteBalanceConfiguration : true;

                // Runs after the camera ID combo has its selection, so the per-camera values
                // follow selectedCameraIDMinus1.
                UpdateCameraIDDependedValues();

                // SoftwareTriggerSpeed is rounded with Math.Round's default round-half-to-even
                // rule before the int cast: 29.5 gives 30, and 30.5 also gives 30.
                nqNumericTextBox_SoftwareTriggerMaxFPS.SetText((int)Math.Round(HardwareSettings.SoftwareTriggerSpeed));
                FillLicenses();

                UpdatePlacementControls();

                Setup_PlacementSettings();

                // The numeric value of the language enum is used as the item index when it is
                // below the item count; otherwise index 1 is chosen. With three items, value 2
                // selects item 2 and value 5 falls back to item 1.
                int languageItemIndex = (int)UserIOSettings.CurrentLanguage < nqComboBox_Language.Items.Count ? (int)UserIOSettings.CurrentLanguage : 1;
                VisualHelper.SetIndexProgrammatically(nqComboBox_Language, nqComboBox_Language_SelectedIndexChanged, languageItemIndex);

                // BeginSetup and EndSetup bracket each combo refresh. Items are cleared and
                // refilled from the localized key names only when aRefreshComboEntries is set,
                // while the selection is re-applied by key every time.
                nqComboBox_LRInspectionLight.BeginSetup();

                if (aRefreshComboEntries)
                {
                    nqComboBox_LRInspectionLight.Items.Clear();
                    nqComboBox_LRInspectionLight.Items_AddLocalizedRange(m_LRLightSettings.GetLocalizedKeyNamesRange());
                }

                // The selected key is upper-cased with ToUpper, which follows the current culture,
                // before it is matched against the combo.
                VisualHelper.SetSelectedKeyProgrammatically(nqComboBox_LRInspectionLight, nqComboBox_LRInspectionLight_SelectedIndexChanged, m_LRLightSettings.SelectedSettingsKey.ToUpper());

                nqComboBox_LRInspectionLight.EndSetup();

                nqComboBox_LRInspectionColor.BeginSetup();

                if (aRefreshComboEntries)
                {
                    nqComboBox_LRInspectionColor.Items.Clear();
                    nqComboBox_LRInspectionColor.Items_AddLocalizedRange(m_LRColorSettings.GetLocalizedKeyNamesRange());
                }

                // Same clear-and-refill rule and upper-cased key selection as the light combo
                // above, here for the LR color profiles.
                VisualHelper.SetSelectedKeyProgrammatically(nqComboBox_LRInspectionColor, nqComboBox_LRInspectionColor_SelectedIndexChanged, m_LRColorSettings.SelectedSettingsKey.ToUpper());

                nqComboBox_LRInspectionColor.EndSetup();

                nqComboBox_LRInspectionDefect.BeginSetup();

                if (aRefreshComboEntries)
                {
                    nqComboBox_LRInspectionDefect.Items.Clear();
                    nqComboBox_LRInspectionDefect.Items_AddLocalizedRange(m_LRDefectSettings.GetLocalizedKeyNamesRange());
                }

                // Same scheme again for the LR defect profiles; these selections match the
                // profiles whose values filled the boxes at the top.
                VisualHelper.SetSelectedKeyProgrammatically(nqComboBox_LRInspectionDefect, nqComboBox_LRInspectionDefect_SelectedIndexChanged, m_LRDefectSettings.SelectedSettingsKey.ToUpper());

                nqComboBox_LRInspectionDefect.EndSetup();

                // Defect High Res
                var enhancedDefectTypesLocalized = m_HRDefectSettings.GetLocalizedKeyNamesRange();
                // All three high-res defect combos share one localized key list and the
                // DefectSizeProfileChanged handler. The main combo shows the clear-label profile
                // key when clear-label inspection is enabled, and the regular high-res key
                // otherwise. SetDefectSizeSettings runs once all three selections are set.
                FillComboBox(
                    nqComboBox_HRInspectionDefect, aRefreshComboEntries, enhancedDefectTypesLocalized,
                    DefectSizeProfileChanged, (m_ClearLabelInspectionSettings.IsEnabled
                        ? m_HRDefectClearLabelSettings.SelectedSettingsKey
                        : m_HRDefectSettings.SelectedSettingsKey).ToUpper());
                FillComboBox(
                    nqComboBox_HRSecondaryInspectionDefect, aRefreshComboEntries, enhancedDefectTypesLocalized,
                    DefectSizeProfileChanged, m_HRDefectSecondarySettings.SelectedSettingsKey.ToUpper());
                FillComboBox(
                    nqComboBox_HRMatrixInspectionDefect, aRefreshComboEntries, enhancedDefectTypesLocalized,
                    DefectSizeProfileChanged, m_HRDefectMatrixSettings.SelectedSettingsKey.ToUpper());
                SetDefectSizeSettings();

                nqComboBox_HRInspectionLight.BeginSetup();

                if (aRefreshComboEntries)
                {
                    nqComboBox_HRInspectionLight.Items.Clear();
                    nqComboBox_HRInspectionLight.Items_AddLocalizedRange(m_HRLightSettings.GetLocalizedKeyNamesRange());
                }

                // High-res light and color combos follow the same clear-and-refill rule and
                // upper-cased key selection as the LR combos.
                VisualHelper.SetSelectedKeyProgrammatically(nqComboBox_HRInspectionLight, nqComboBox_HRInspectionLight_SelectedIndexChanged, m_HRLightSettings.SelectedSettingsKey.ToUpper());

                nqComboBox_HRInspectionLight.EndSetup();

                nqComboBox_HRInspectionColor.BeginSetup();

                if (aRefreshComboEntries)
                {
                    nqComboBox_HRInspectionColor.Items.Clear();
                    nqComboBox_HRInspectionColor.Items_AddLocalizedRange(m_HRColorSettings.GetLocalizedKeyNamesRange());
                }

                VisualHelper.SetSelectedKeyProgrammatically(nqComboBox_HRInspectionColor, nqComboBox_HRInspectionColor_SelectedIndexChanged, m_HRColorSettings.SelectedSettingsKey.ToUpper());

                nqComboBox_HRInspectionColor.EndSetup();

                // The two scan-mode combos are filled only when a Vision instance exists;
                // otherwise they are left as they are. Near the end of the method, their Enabled
                // state is still set from the production state either way.
                if (Brilato.Core.Vision.Instance != null)
                {
                    FillScanModeComboBox(nqComboBox_ScanModeInspection, aRefreshComboEntries, nqComboBox_ScanModeInspection_SelectedIndexChanged);
                    FillScanModeComboBox(nqComboBox_ScanModeInspectionTC2, aRefreshComboEntries, nqComboBox_ScanModeInspectionTC2_SelectedIndexChanged);
                }

                // The edge-enhancement choices and the selected key come from the sharpen visual
                // settings.
                cmbxEdgeEnhancement.BeginSetup();

                if (aRefreshComboEntries)
                {
                    cmbxEdgeEnhancement.Items.Clear();
                    cmbxEdgeEnhancement.Items_AddLocalizedRange(m_SharpenVisualSettings.GetLocalizedKeyNamesRange());
                }

                VisualHelper.SetSelectedKeyProgrammatically(cmbxEdgeEnhancement, cmbxEdgeEnhancement_SelectedIndexChanged, m_SharpenVisualSettings.SelectedSettingsKey.ToUpper());

                cmbxEdgeEnhancement.EndSetup();

                // PDF report settings are set up after all inspection profile combos.
                SetupPdfReportSettings();

                // The customer, system serial number and project labels are copied from the static
                // license service on every reload.
                label_Customer2.Text = s_licenseService.LicenseCustomer;
                label_SystemSN2.Text = s_licenseService.LicenseSystemSN;
                label_Project2.Text = s_licenseService.LicenseProject;

                // The Hardware entry of the settings registry is read through an as cast to
                // HardwareSettings to get the controller version text.
                txtController.Text = (ServiceExtensions.Settings[SettingsType.Hardware] as HardwareSettings).ControllerVersion;

                VisualHelper.SetCheckProgrammatically(nqCheckBox_RegistrationFineTuning, nqCheckBox_RegistrationFineTuning_CheckedChanged, RegistrationSettings.EnableRegistrationFineTuning);
                VisualHelper.SetCheckProgrammatically(nqCheckBoxUseSSDX, nqCheckBoxUseSSDX_CheckedChanged, RegistrationSettings.HistogramUseSquaresForX);
                VisualHelper.SetCheckProgrammatically(nqCheckBoxUseSSDY, nqCheckBoxUseSSDY_CheckedChanged, RegistrationSettings.HistogramUseSquaresForY);

                // Missing-trigger detection can only be shown as on when the stripe camera has a
                // hardware trigger timer or simulation is active.
                bool stripeCameraHasTriggerTimer = nqTubeScanVersion.HasHardwareCameraTimer;

                // Worked through: if the setting is true but there is no timer and no simulation,
                // the box is shown unchecked and disabled. With a timer, it shows the stored
                // setting and stays editable.
                VisualHelper.SetCheckProgrammatically(nqCheckBox_MissingTriggerDetection, nqCheckBox_MissingTriggerDetection_CheckedChanged, m_CameraSettings.EnableStripeCamerasMissingTriggerDetection && (stripeCameraHasTriggerTimer || CommandLineParser.UseSimArg.UseSimulation));
                nqCheckBox_MissingTriggerDetection.Enabled = (stripeCameraHasTriggerTimer || CommandLineParser.UseSimArg.UseSimulation);

                // The roll map tab, the recording page and the shutter-mode combo get the same
                // refresh flag, so they follow the same clear-and-refill rule as the combos above.
                FillRollMapTab(aRefreshComboEntries);

                // The GeneralUi entry is read through the DefectViewEnhancementSettings alias to
                // get the StoreDefectAreas flag.
                var settings = ServiceExtensions.Settings[SettingsType.GeneralUi] as DefectViewEnhancementSettings;
                cbxDefectAreas.Checked = settings.StoreDefectAreas;

                ReloadRecording(aRefreshComboEntries);

                FillShutterModeComboBox(aRefreshComboEntries);
                
                // Maps the parallel feed count to a combo index: 1 selects index 0, 2 selects
                // index 1, and any other value such as 0 or 4 also selects index 1.
                switch(InspectionSettings.NumberOfParallelFeedsInAlgorithms)
                {
                    case 1:
                        VisualHelper.SetIndexProgrammatically(nqComboBox_NumberOfFeeds, nqComboBox_NumberOfFeeds_SelectedIndexChanged, 0);
                        break;
                    case 2:
                        VisualHelper.SetIndexProgrammatically(nqComboBox_NumberOfFeeds, nqComboBox_NumberOfFeeds_SelectedIndexChanged, 1);
                        break;
                    default:
                        VisualHelper.SetIndexProgrammatically(nqComboBox_NumberOfFeeds, nqComboBox_NumberOfFeeds_SelectedIndexChanged, 1);
                        break;
                }

                // With AVX2 support, the checkbox shows the processor's current useAVX2 value and
                // stays usable.
                if (Brilato.Core.tsProcessor.Instance.hasAVX2)
                {
                    VisualHelper.SetCheckProgrammatically(nqCheckBox_UseAvx2, nqCheckBox_UseAvx2_CheckedChanged, Brilato.Core.tsProcessor.Instance.useAVX2);
                    nqCheckBox_UseAvx2.Visible = true;
                    nqCheckBox_UseAvx2.Enabled = true;
                }
                else
                {
                    // Without AVX2 support, the box is forced to unchecked and both hidden and
                    // disabled.
                    VisualHelper.SetCheckProgrammatically(nqCheckBox_UseAvx2, nqCheckBox_UseAvx2_CheckedChanged, false);
                    nqCheckBox_UseAvx2.Visible = false;
                    nqCheckBox_UseAvx2.Enabled = false;
                }

                // Bayer settings receive the refresh flag like the other combo-based sections.
                HandleBayerSettings(aRefreshComboEntries);

                nqComboBox_TraversingCameraEdgeEnhancement.BeginSetup();

                // This combo is also refilled when it has no items, so the first reload fills it
                // even with aRefreshComboEntries false. Its items are the GUI names from
                // nqEdgeEnhancement.
                if (aRefreshComboEntries || nqComboBox_TraversingCameraEdgeEnhancement.Items.Count == 0)
                {
                    nqComboBox_TraversingCameraEdgeEnhancement.Items.Clear();
                    nqComboBox_TraversingCameraEdgeEnhancement.Items.AddRange(nqEdgeEnhancement.GUINames());
                }

                // A blank stored string selects the GUI text of the default value. Any other
                // string goes through the explicit conversion to nqEdgeEnhancement before
                // ToGuiString. Unlike the combos above, the key is matched as produced, without
                // ToUpper.
                string deserializedValue = String.IsNullOrWhiteSpace(EagleViewCameraImageSettings.EdgeEnhancement) ?
                    nqEdgeEnhancement.Default.ToGuiString() : ((nqEdgeEnhancement)EagleViewCameraImageSettings.EdgeEnhancement).ToGuiString();
                VisualHelper.SetSelectedKeyProgrammatically(nqComboBox_TraversingCameraEdgeEnhancement, nqComboBox_TraversingCameraEdgeEnhancement_SelectedIndexChanged, deserializedValue);

                nqComboBox_TraversingCameraEdgeEnhancement.EndSetup();

                // Distance monitoring values are loaded only when that license feature is enabled;
                // otherwise these controls keep their previous contents.
                if (s_licenseService.IsDistanceMonitoringEnabled())
                {
                    nqNumericTextBoxDistanceMonitoringMaxNumberOfZones.Text = DistanceMonitoringConfiguration.MaximumNumberOfZonesAllowed.ToString();
                    nqNumericTextBoxDistanceMonitoringInitialNumberOfPixelsPerProcessingLine.Text = DistanceMonitoringConfiguration.InitialProcessingAreaWidth.ToString();
                    nqNumericTextBoxDistanceMonitoringInitialNumberOfProcessingLinesPerMeasurement.Text = DistanceMonitoringConfiguration.InitialProcessingAreaHeight.ToString();

                    nqNumericTextBoxDistanceMonitoringMinimumGradientPerEdgePixel.Text = DistanceMonitoringConfiguration.MinimumGradientPerEdgePixel.ToString();
                    nqNumericTextBoxDistanceMonitoringMaximumNumberOfPixelsPerProcessingLine.Text = DistanceMonitoringConfiguration.MaximumNumberOfPixelsPerProcessingLine.ToString();
                    nqNumericTextBoxDistanceMonitoringMaximumNumberOfLines.Text = DistanceMonitoringConfiguration.MaximumNumberOfProcessingLinesPerMeasurement.ToString();
                    nqNumericTextBoxDistanceMonitoringProcessingAreaTransparency.Text = DistanceMonitoringConfiguration.ProcessingAreaTransparency.ToString();

                    // The filter and protocol combos use the enum's numeric value as index. The
                    // color combo uses IndexOf on the stored color name, which gives -1 if the
                    // name is not among the items.
                    VisualHelper.SetIndexProgrammatically(nqComboBoxDistanceMonitoringFilter, nqComboBoxDistanceMonitoringFilter_SelectedIndexChanged, (int)DistanceMonitoringConfiguration.FilterType);
                    VisualHelper.SetIndexProgrammatically(nqComboBoxDistanceMonitoringProcessingAreaColor, nqComboBoxDistanceMonitoringProcessingAreaColor_SelectedIndexChanged, nqComboBoxDistanceMonitoringProcessingAreaColor.Items.IndexOf(DistanceMonitoringConfiguration.ProcessingAreaColorName));
                    VisualHelper.SetIndexProgrammatically(nqComboBoxDistanceMonitoringProtocolEntryFrequency, nqComboBoxDistanceMonitoringProtocolEntryFrequency_SelectedIndexChanged, (int)DistanceMonitoringConfiguration.ProtocolEntryFrequency);
                    VisualHelper.SetIndexProgrammatically(nqComboBoxDistanceMonitoringSkipMeasurements, nqComboBoxDistanceMonitoringSkipMeasurements_SelectedIndexChanged, GetSkipMeasurmentIndexFromCurrentSetting());

                    // The index is the base-2 logarithm of the horizontal upsampling scale,
                    // truncated by the int cast. For example, a scale of 3 gives about 1.58 and
                    // therefore index 1.
                    VisualHelper.SetIndexProgrammatically(nqComboBoxDistanceMonitoringIconBasedUpsampleRate, nqComboBoxDistanceMonitoringIconBasedUpsampleRate_SelectedIndexChanged, (int)Math.Log(DistanceMonitoringConfiguration.IconBasedUpSamplingScaleX, 2));
                }

                // The debug user control reloads its own data after the distance monitoring
                // section.
                UCDebug.ReloadData();

                // The simulation-stream button reflects the live recording state of the stream
                // writer singleton: red with a stop caption while recording, system control color
                // otherwise.
                if (TubeSystem.CameraLiveStream.CameraStreamWriter.Instance.IsRecordingOn)
                {
                    btnSaveSimStream.Text = "Stop record simualtion stream";
                    btnSaveSimStream.BackColor = Color.Red;
                }
                else
                {
                    btnSaveSimStream.Text = "Record simulation stream";
                    btnSaveSimStream.BackColor = SystemColors.Control;
                }
                // Recorder page options are updated after the button state is set.
                ActualizeRecorderPageOptions();

                //defect zone settings
                cbxTeaching.Checked = ZoneProcessingSettings.TeachingEnabled;
                // Teaching state and teach dilation both come from ZoneProcessingSettings.
                txtTeachDilation.SetText(ZoneProcessingSettings.TeachDilation);

                // The auto matrix feature boxes are set through Checked directly, without
                // VisualHelper.
                nqCheckBox_AutoMatrixEnabled.Checked = AutoMatrixDetectionSettings.Enabled;
                nqCheckBox_AutoMatrixLabelTopCorrection.Checked = AutoMatrixDetectionSettings.LabelTopCorrectionEnabled;
                nqCheckBox_AutoMatrixLaneDetection.Checked = AutoMatrixDetectionSettings.LaneDetectionEnabled;
                cbxAutoMatrixBoundaryDetection.Checked = AutoMatrixDetectionSettings.BoundaryDetectionEnabled;
                nqNumericTextBox_AutoMatrixThreshold.SetText(AutoMatrixDetectionSettings.ThresholdAsGrayValue);
                nqNumericTextBox_MagicWandThreshold.SetText(AutoMatrixMagicWandToolSettings.ThresholdAsGrayValue);
                // ContourProcessing true selects method index 1; false selects index 0.
                VisualHelper.SetIndexProgrammatically(
                    nqComboBox_AutoMatrixDetectionMethod,
                    nqComboBox_AutoMatrixDetectionMethod_SelectedIndexChanged,
                    AutoMatrixDetectionSettings.ContourProcessing ? 1 : 0);

                // One list of morph size strings, built with the format "0.00", feeds all four
                // expansion and hole-size combos for auto matrix and magic wand.
                List<string> possibleMorphValues = ZoneProcessingSettings.GetPossibleMorphValues("0.00");

                // The combo holds only magnitudes: the selection comes from the absolute pixel
                // value, and the sign is shown separately. For -3 px, the index for 3 is selected,
                // the shrink box is checked, and the label comes from GetExpansionLabelText(true).
                // For +3 px, the same index is selected with the box unchecked.
                FillComboBox(nqComboBox_AutoMatrixExpansionSize, aRefreshComboEntries, possibleMorphValues,
                             nqComboBox_AutoMatrixDilationSize_SelectedIndexChanged, PixelToSelectedIndexConverter.Instance.Convert(Math.Abs(AutoMatrixDetectionSettings.ExpansionSizeInPixel))
                );

                bool shrinkValue = AutoMatrixDetectionSettings.ExpansionSizeInPixel < 0;
                label_AutoMatrixExpansionSize.Text = GetExpansionLabelText(shrinkValue);
                nqCheckBox_AutoMatrixShrink.Checked = shrinkValue;

                // Hole size is passed to the converter without Math.Abs, so the stored pixel value
                // is used as is.
                FillComboBox(nqComboBox_AutoMatrixFillingHoleSize, aRefreshComboEntries, possibleMorphValues,
                             nqComboBox_AutoMatrixFillingHoleSize_SelectedIndexChanged,
                             PixelToSelectedIndexConverter.Instance.Convert(AutoMatrixDetectionSettings.FillingHoleSizeInPixel));

                // Zone types and clear-label settings are filled between the auto matrix and magic
                // wand combos.
                FillAutoMatrixZoneTypeComboBox();
                HandleClearLabelSettings();

                // The magic wand uses the same scheme as auto matrix: magnitude in the combo, a
                // negative value shown as shrink.
                FillComboBox(nqComboBox_MagicWandExpansionSize, aRefreshComboEntries, possibleMorphValues,
                             nqComboBox_MagicWandDilationSize_SelectedIndexChanged, PixelToSelectedIndexConverter.Instance.Convert(Math.Abs(AutoMatrixMagicWandToolSettings.ExpansionSizeInPixel)));

                shrinkValue = AutoMatrixMagicWandToolSettings.ExpansionSizeInPixel < 0;
                label_MagicWandExpansionSize.Text = GetExpansionLabelText(shrinkValue);
                nqCheckBox_MagicWandShrink.Checked = shrinkValue;

                FillComboBox(nqComboBox_MagicWandFillingHoleSize, aRefreshComboEntries, possibleMorphValues,
                             nqComboBox_MagicWandFillingHoleSize_SelectedIndexChanged, PixelToSelectedIndexConverter.Instance.Convert(AutoMatrixMagicWandToolSettings.FillingHoleSizeInPixel));

                // Without a Vision instance, the emergency missing-trigger count comes from the
                // camera settings; with one, it comes from MyVision.
                if (Brilato.Core.Vision.Instance == null)
                {
                    nqNumericUpDown_NumberOfMissingTriggerAsEmergencyError.SetValue(m_CameraSettings.NumberOfMissingTriggerAsEmergencyError);
                }
                else
                {
                    nqNumericUpDown_NumberOfMissingTriggerAsEmergencyError.SetValue(MyVision.NumberOfMissingTriggerAsEmergencyError);
                }

                // Thread priority controls are initialised before the remaining checkboxes.
                InitThreadPriority();

                // Combine-stripes, 24V8 erosion, debug feature images and the traversing camera
                // sensor use the VisualHelper path with their own handlers.
                VisualHelper.SetCheckProgrammatically(
                    cbxCombineStripes,
                    cbxCombineStripes_CheckedChanged,
                    m_CameraSettings.CombineStripes);

                VisualHelper.SetCheckProgrammatically(
                    nqCheckBox24V8,
                    nqCheckBox24V8_CheckedChanged,
                    InspectionSettings.Use24V8Erosion);

                VisualHelper.SetCheckProgrammatically(
                    nqCheckBoxInspectionFeatureSaveDebugImages,
                    nqCheckBoxInspectionFeatureSaveDebugImages_CheckedChanged,
                    InspectionSettings.GenerateDebugInspectionFeatureImages);

                VisualHelper.SetCheckProgrammatically(
                    nqCheckBox_TraversingCameraUseSensor,
                    nqCheckBox_TraversingCameraUseSensor_CheckedChanged,
                    EagleViewCameraImageSettings.Stabilization.UseSensor);

                // These distance monitoring debug boxes are set outside the license check above,
                // so they are filled whether or not distance monitoring is licensed.
                nqCheckBoxDMDebugHideResults.Checked = DistanceMonitoringConfiguration.DebugHideResults;
                nqCheckBoxDMDebugDisableInspection.Checked = DistanceMonitoringConfiguration.DebugDisableInspection;
                nqCheckBoxDMDebugDisableMeasurement.Checked = DistanceMonitoringConfiguration.DebugDisableMeasurement;
                nqCheckBoxShowGrayValueProfileInEditor.Checked = DistanceMonitoringConfiguration.DebugShowGrayValueProfileInEditor;

                // Reads the CSV storage flag for the default job from the static global settings.
                nqCheckBox_StoreCsvResultsForDefaultJob.Checked = s_globalSettings.StoreCsvResultsForDefaultJob;

                // The QLink and net counter setups receive the refresh flag; the rewinder setup
                // does not.
                SetupQLinkSettings(aRefreshComboEntries);

                NetCounterSetup(aRefreshComboEntries);

                SetupQLinkRewinderSettings();

                HandleAoiSettings();   // Area of interest settings tab

                // Film settings are handled after the area-of-interest tab.
                HandleFilmSettings();

                // Roll map auto-save controls are initialised here, after the roll map tab was
                // filled earlier in the method.
                InitRollMapAutoSaveControls();

                // Enhanced inspection settings are handled last among the tab helpers.
                HandleEnhancedInspectionSettings();

                // Brings the physical stripe height label in front of overlapping siblings.
                label_CameraPhysicalStripeHeight_mm.BringToFront();
                // The calibration button is shown exactly when the braking curve is used.
                butShowCalibration.Visible = PlacementSettings.UseBrakingCurve;
                // The &= can only hide the curve panel: with the braking curve off it is hidden,
                // and with it on it keeps its current visibility.
                panelCurve.Visible &= PlacementSettings.UseBrakingCurve;

                // The save-camera-configuration button is shown only in vision mode.
                this.buttonSaveCameraConfig.Visible = m_CameraSettings.UseVision;

                // The production lock is applied last, so it can only clear the earlier Enabled
                // value of the backup button. While production runs, scan-mode selection and
                // backup/restore stay disabled regardless of job state.
                bool inProduction = (ServiceExtensions.Services[ServiceType.QLinkProduction] as JalbeNix.ServiceRegistry.IQLinkProductionService).IsInProduction;
                // Only Enabled changes here; the scan-mode items and selection set earlier stay as
                // they are.
                nqComboBox_ScanModeInspectionTC2.Enabled = !inProduction;
                nqComboBox_ScanModeInspection.Enabled = !inProduction;
                // Worked through: no job and not in production leaves the button enabled. A loaded
                // job already gave false, which stays false, and production turns a true into
                // false.
                buttonSettingBackupRestore.Enabled &= !inProduction;

                // The digital I/O button appears only when the extension settings contain a
                // "DigitalIO" entry.
                btnDigitalIOSettings.Visible = m_ExtensionSettings.Contains("DigitalIO");

            }
        }

}
}
