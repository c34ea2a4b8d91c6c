/*
 * Loads camera, vision, placement, QLink and roll management settings into the settings form's
 * controls, and writes user edits back into the shared settings objects. The Fill and Setup
 * methods read from the settings holders and from MyVision, and the change handlers write single
 * values back. Most control updates go through VisualHelper's programmatic setters, which receive
 * the control's own change handler with the new value. This keeps a refresh from re-entering a
 * handler and writing partly updated data back. The placement controls depend on the license
 * service, the firmware revision and the lane pins configured in IOControlSettings.
 */
using AuxiliaryFunctions.CommandLineParser;
using CameraLogic;
using Brilato.Core;
using Brilato.Core.InspectionConfig;
using Brilato.Licensing;
using JalbeNix.CameraLogic.CameraControl;
using JalbeNix.QLink;
using JalbeNix.ServiceRegistry;
using JalbeNix.Vision.Contracts;
using System;
using System.Collections.Generic;
using System.Drawing;
using System.Linq;
using System.Windows.Controls;
using System.Windows.Forms;
using ToolTip = System.Windows.Controls.ToolTip;
using TubeContracts;
using TubeContracts.Configuration;
using TubeContracts.Configuration.Inspection;
using TubeContracts.Enums;
using TubeContracts.Hardware;
using TubeControls;
using TubeHardware;
using TubeUpdate;
using JalbeNix.ServiceRegistry.ServiceContracts;

namespace TubeForms
{
    public partial class nqSettingsWindow : System.Windows.Forms.Form, IDisposable
    {
        /// <summary>
        /// Stores the entered minutes as whole seconds in RollMapSettings.FlushIntervalSeconds,
        /// using the sign to record whether roll map auto save is ticked. For example, 2.5 minutes
        /// gives 150 when the box is checked and -150 when it is not. The int cast truncates, so
        /// 0.99 minutes becomes 59 seconds. The minutes value is handed back as the accepted value.
        /// </summary>
        private void txtAutoSaveIntervalMinutes_ValueChanged(object sender, object value, out object acceptedValue)
        {
            var minutes = (double)value;
            if (minutes < 0)
            {
                minutes--;
            }

            // A positive interval means auto save is on and a negative one means it is off, so a
            // zero interval looks the same either way.
            if (cbxAutoSaveRollmap.Checked)
            {
                var seconds = (int)(minutes * 60.0);
                RollMapSettings.FlushIntervalSeconds = seconds;
            }
            else
            {
                var seconds = (int)(minutes * 60.0);
                RollMapSettings.FlushIntervalSeconds = -seconds;
            }

            acceptedValue = minutes;
        }

        /// <summary>
        /// Copies the stripe camera's AOI start offset and expansion size into their text boxes,
        /// then rebuilds the AOI label from the current master AOI.
        /// </summary>
        private void HandleAoiSettings()
        {
            this.nqNumericTextBox_AoiStartOffset.Text = StripeCameraSettings.AoiStartOffset.ToString();

            this.nqNumericTextBox_AoiExpansion.Text = StripeCameraSettings.AoiExpansionSize.ToString();

            UpdateCameraAoiLabel();
        }

        private void UpdateCameraAoiLabel()
        {
            //if the command line parser is enabled, the image construction is shutdown and the theoretical fake-stripes might be inspected
            //they do not have a proper master aio set
            if (Arguments.Instance["usesim *(\\S+) *(\\d*) *(\\d*)"].IsSet)
            {
                this.label_Aoi.Text = "X:\nY:\nW:\nH:";
            }
            else
            {
                // Y is shown twice, raw and shifted by the AOI start offset: Y=100 with offset 20
                // reads "Y:100(120)". The height is paired with the stripe height in lines from
                // the current scan mode settings.
                var rectangle = new Rectangle();
                rectangle = MyVision.GetMasterAoi();
                this.label_Aoi.Text = string.Format("X:{0}\nY:{1}({2})\nW:{3}\nH:{4}({5})",
                    rectangle.X,
                    rectangle.Y,
                    rectangle.Y + StripeCameraSettings.AoiStartOffset,
                    rectangle.Width,
                    rectangle.Height,
                    this.m_ScanModeInspectionSettings.CameraStripeHeight_lines);
            }
        }

        /// <summary>
        /// The overload group box is shown only when the vision layer reports an overload handler,
        /// so its values are read only in that case.
        /// </summary>
        private void HandleCameraBufferOverloadControls()
        {
            if (MyVision.OverloadHandlerAvailable())
            {
                var overloadHandlerSettings = JalbeNix.ServiceRegistry.ServiceExtensions.Settings[SettingsType.Inspection] as IOverloadHandlerSettings;
                groupBox_OverloadHandler.Visible = true;

                // The buffer limit panel can be edited only when the check rate is positive, so a
                // rate of zero or less turns the limit off.
                panel_OverloadBufferLimit.Enabled = (overloadHandlerSettings.CheckOverloadStatusEverySoManyStripes > 0);
                
                nqNumericTextBox_OverloadCheckRate.SetText(overloadHandlerSettings.CheckOverloadStatusEverySoManyStripes);
                // The limit is stored as a fraction and shown as a rounded percentage, so 0.855 is
                // displayed as 86.
                nqNumericTextBox_OverloadBufferLimit.SetText((int)Math.Round(100 * overloadHandlerSettings.MaximumCameraBufferFillStatusPercentageBeforeStopProcessingImages));
            }
            else
            {
                groupBox_OverloadHandler.Visible = false;
            }
        }

        /// <summary>
        /// Fills the black level controls for the camera picked in the camera combo box. The Auto
        /// checkbox can be used only if that camera supports automatic black level.
        /// </summary>
        private void FillBlackLevelControls()
        {
            int cameraIndex = nqComboBox_CameraID.SelectedIndex;
            this.nqCheckBox_BlackLevelAuto.Enabled = MyVision.GetBlackLevelHasAutoCap(cameraIndex);
            label_BlackLevelDefaultOffset.Text = String.Format("default: {0}", MyVision.GetBlackLevelDefaultOffset());
            // With vision, the values come from the stripe camera's own black level settings. If
            // no camera exists at that index, the offset and Auto state keep their previous
            // values. Without vision, they come from m_CameraSettings.
            if (m_CameraSettings.UseVision)
            {
                var camera = MyVision.GetStripeCamera(cameraIndex);
                if (camera != null)
                {
                    var settings = camera.Settings.BlackLevelSettings;
                    nqNumericTextBox_BlackLevelOffset.SetText(settings.Offset);
                    // Auto stays unticked unless the camera has the capability and its settings
                    // also enable auto mode.
                    nqCheckBox_BlackLevelAuto.Checked = MyVision.GetBlackLevelHasAutoCap(cameraIndex) && settings.AutoModeEnabled;
                }
            }
            else
            {
                nqNumericTextBox_BlackLevelOffset.SetText(m_CameraSettings.BlackLevelOffset);
                nqCheckBox_BlackLevelAuto.Checked = m_CameraSettings.BlackLevelModeAuto;
            }
        }

        /// <summary>
        /// Rebuilds the zone type list. "Mask" is always offered, and "Matrix" and "Secondary" are
        /// offered only while clear label inspection is off.
        /// </summary>
        private void FillAutoMatrixZoneTypeComboBox()
        {
            this.nqComboBox_AutoMatrixDetectionZoneType.Items.Clear();
            this.nqComboBox_AutoMatrixDetectionZoneType.Items.Add("Mask");

            bool enabled = !this.m_ClearLabelInspectionSettings.IsEnabled;
            if (enabled)
            {
                this.nqComboBox_AutoMatrixDetectionZoneType.Items.Add("Matrix");
                this.nqComboBox_AutoMatrixDetectionZoneType.Items.Add("Secondary");
                // The ZoneType enum value is used directly as the item index, so its values have
                // to line up with the Mask, Matrix, Secondary order added above.
                VisualHelper.SetIndexProgrammatically(nqComboBox_AutoMatrixDetectionZoneType,
                    nqComboBox_AutoMatrixDetectionZoneType_SelectedIndexChanged,
                    (int)AutoMatrixDetectionSettings.ZoneType);
            }
            else
            {
                // With clear label inspection on, only "Mask" exists, so index 0 is shown.
                // AutoMatrixDetectionSettings.ZoneType is not changed here.
                VisualHelper.SetIndexProgrammatically(nqComboBox_AutoMatrixDetectionZoneType,
                    nqComboBox_AutoMatrixDetectionZoneType_SelectedIndexChanged,
                    0);
            }

            // The HR defect size groups for matrix and secondary zones can be edited only while
            // those zone types are offered.
            gbxHRDefectSizeMatrix.Enabled = enabled;
            gbxHRDefectSizeSecondary.Enabled = enabled;
        }

        /// <summary>
        /// Shutter entries and the current mode come from the vision master when vision is used,
        /// and otherwise from the nqStrobeMode names and the strobe setting. A blank strobe setting
        /// falls back to nqStrobeMode.Default. If no entries come back, the combo box is left as it
        /// is.
        /// </summary>
        private void FillShutterModeComboBox(bool doRefresh)
        {
            string[] entries = m_CameraSettings.UseVision
                                   ? MyVision.GetShutterModeDefinitionsFromVisionMaster()
                                   : nqStrobeMode.GUINames();
            if (entries != null)
            {
                var selected = m_CameraSettings.UseVision
                                   ? MyVision.GetCurrentShutterModeFromVisionMaster()
                                   : (string.IsNullOrWhiteSpace(StrobeIlluminationSettings.StrobeMode)
                                          ? nqStrobeMode.Default
                                          : (nqStrobeMode)StrobeIlluminationSettings.StrobeMode).ToGuiString();

                FillComboBox(nqComboBox_StrobeMode, selected, entries, nqComboBox_StrobeMode_SelectedIndexChanged, doRefresh);
            }
        }

        /// <summary>
        /// Builds the Bayer filter list and picks its selection. With vision, colour processing
        /// modes are listed first, and only when white balance files are present. Bayer definitions
        /// follow. The current colour processing mode also decides
        /// StripeCameraSettings.UseDirectDebayering.
        /// </summary>
        private void FillBayerComboBox(bool doRefresh)
        {
            string[] entries;
            string selected;
            bool customAppended = false;
            if (m_CameraSettings.UseVision)
            {
                var newList = new List<String>();
                if (StripeCameraControl.Instance.WhiteBalanceFilesAvailable)
                {
                    newList.AddRange(MyVision.GetColorProcessingModeFromVisionMaster().Where(cp => !string.IsNullOrEmpty(cp)).ToList());
                }
                newList.AddRange(MyVision.GetBayerDefinitionsFromVisionMaster().ToList());
                entries = newList.ToArray();

                selected = MyVision.GetCurrentColorProcessingModeFromVisionMaster();
                // An empty colour processing mode means plain Bayer. A non-empty mode with white
                // balance files means direct debayering. A non-empty mode without those files
                // falls back to Bayer and is marked so the chosen Bayer definition is pushed to
                // vision after the combo box is filled.
                if (string.IsNullOrEmpty(selected))
                {
                    StripeCameraSettings.UseDirectDebayering = false;
                }
                else if (StripeCameraControl.Instance.WhiteBalanceFilesAvailable)
                {
                    StripeCameraSettings.UseDirectDebayering = true;
                }
                else
                {
                    StripeCameraSettings.UseDirectDebayering = false;
                    customAppended = true;
                }
                // When direct debayering is off, the selection switches to the current Bayer
                // definition, because only Bayer entries apply then.
                if (!StripeCameraSettings.UseDirectDebayering)
                {
                    selected = MyVision.GetCurrentBayerDefinitionFromVisionMaster();
                }
            }
            else
            {
                entries = nqBayerFilter.GUINames();
                selected = (string.IsNullOrWhiteSpace(m_CameraSettings.BayerFilter)
                                ? nqBayerFilter.Default
                                : (nqBayerFilter)m_CameraSettings.BayerFilter).ToGuiString();
            }
            FillComboBox(nqComboBox_BayerFilter, selected, entries, nqComboBox_BayerFilter_SelectedIndexChanged, doRefresh);
            // Pushes the Bayer definition back to vision only in the fallback case, after the
            // combo box has been filled.
            if (customAppended)
            {
                MyVision.SetCurrentBayerDefinition(selected);
            }
        }

        /// <summary>
        /// Shared combo box filler, bracketed by BeginSetup and EndSetup. The items are replaced
        /// only on a refresh request or when the list is empty; otherwise the existing items stay
        /// and only the selection is updated.
        /// </summary>
        private void FillComboBox(nqComboBox comboBox, string selectedKey, string[] entries, EventHandler eventHandler, bool doRefresh)
        {
            comboBox.BeginSetup();
            if (doRefresh || comboBox.Items.Count == 0)
            {
                comboBox.Items.Clear();
                comboBox.Items.AddRange(entries);
            }
            
            // A null or empty key disables the combo box and leaves its current selection alone.
            if (string.IsNullOrEmpty(selectedKey))
            {
                comboBox.Enabled = false;
            }
            else
            {
                comboBox.Enabled = true;
                VisualHelper.SetSelectedKeyProgrammatically(comboBox, eventHandler, selectedKey);
            }
            comboBox.EndSetup();
        }

        /// <summary>
        /// Fills the scan mode combo box from m_ScanModeInspectionSettings. Entries with an angled
        /// backing bar are listed only when a Vision instance exists and has a reflective bright
        /// configuration.
        /// </summary>
        private void FillScanModeComboBox(nqComboBox comboBox, bool refreshEntries, EventHandler selectedIndexChangedHandler)
        {
            comboBox.BeginSetup();
            if (refreshEntries || comboBox.Items.Count == 0)
            {
                comboBox.Items.Clear();
                var showReflectiveBright = (Brilato.Core.Vision.Instance != null) && MyVision.HasReflectiveBrightConfiguration;
                comboBox.Items_AddLocalizedRange(
                    ScanModeInspectionSettings.GetLocalizedKeyNamesRange(
                        m_ScanModeInspectionSettings.Where(p => !p.Value.BackingBarIsAngled || showReflectiveBright)));
            }
            // Keys are matched in upper case.
            VisualHelper.SetSelectedKeyProgrammatically(comboBox, selectedIndexChangedHandler, m_ScanModeInspectionSettings.SelectedSettingsKey.ToUpper());

            // If the saved key matched no item, for example because its entry was filtered out,
            // the first item becomes the selected key and is written back into the settings. This
            // relies on the list holding at least one entry.
            if (comboBox.SelectedItem == null)
            {
                m_ScanModeInspectionSettings.SelectedSettingsKey = comboBox.Items[0].ToString();
                VisualHelper.SetSelectedKeyProgrammatically(comboBox, selectedIndexChangedHandler, m_ScanModeInspectionSettings.SelectedSettingsKey.ToUpper());
            }
            comboBox.EndSetup();
        }

        /// <summary>
        /// Enables or hides the placement controls according to the placement reel license, then
        /// rebuilds the defect mode list for the firmware and the lane pins.
        /// </summary>
        private void UpdatePlacementControls()
        {
            nqComboBox_PlacementDefectMode.ExpandWidthOnDropDown = true;
            var enabled = s_licenseService.IsLicenseFeatureEnabled(Licenses.PlacementReelLicense);
            pbxPlacementSettings.Visible = enabled;
            pictureBox_PlacementControlGray.Visible = !enabled;
            panel_PlacementDefectMode.Visible = enabled;
            label_PlacementQueueFeatureIsNotLicensed.Visible = !enabled;
            butShowCalibration.Enabled = enabled;
            chartBrakingCurve.Enabled = enabled;
            panelCurve.Enabled = enabled;
            lblPlacementOffsetDefect.Enabled = enabled;
            nqNumericTextBox_PlacementOffsetDefect.Enabled = enabled;
            lblPlacementOffset.Enabled = enabled;
            nqNumericTextBox_PlacementOffset.Enabled = enabled;
            gbxPlacementControl.Enabled = enabled;
            lblCameraToTarget.Enabled = enabled;
            // The camera-to-defect field and its label also stay usable without the license when
            // alarm control is on.
            nqNumericTextBox_CameraToDefect.Enabled = (enabled || IOControlSettings.AlarmControlEnabled);
            lblDecelTime.Enabled = enabled;
            nqNumericTextBox_MaxSpeed.Enabled = enabled;
            lblMaxSpeed.Enabled = enabled;
            nqNumericTextBox_DecelTime.Enabled = enabled;
            lblCameraToDefect.Enabled = (enabled || IOControlSettings.AlarmControlEnabled);
            nqNumericTextBox_CameraToTarget.Enabled = enabled;

            pbxPlacementSettings.Enabled = enabled;
            pictureBox_PlacementControlGray.Enabled = enabled;

            nqCheckBox_RewinderControl.Enabled = enabled;
            nqCheckBox_DefectSignalControl.Enabled = enabled;


            // Without the license, both control checkboxes are cleared and the method returns
            // before the defect mode list is touched.
            if (!enabled)
            {
                SetDenunciator();
                nqCheckBox_RewinderControl.Checked = false;
                nqCheckBox_DefectSignalControl.Checked = false;
                return;
            }
            else
            {
                // Kept in a local variable so the later checks use any value rewritten below.
                var defectControlMethod = IOControlSettings.DefectControlMethod;

                //if i have firmware reply number 3, my available I/O Pins to use are more diversed
                if(HardwareSettings.FirmwareRevision <3 && nqComboBox_PlacementDefectMode.Items.Count >3)
                {
                    nqComboBox_PlacementDefectMode.Items.RemoveAt(3);
                }
                else if(HardwareSettings.FirmwareRevision >=3)
                {

                    // Maps each lane output pin to its output number, 1 to 10, for the lane entry
                    // text.
                    var ioPinDictionary = new Dictionary<IOPins, int>();
                    ioPinDictionary[IOPins.LaneOut1] = 1;
                    ioPinDictionary[IOPins.LaneOut2] = 2;
                    ioPinDictionary[IOPins.LaneOut3] = 3;
                    ioPinDictionary[IOPins.LaneOut4] = 4;
                    ioPinDictionary[IOPins.LaneOut5] = 5;
                    ioPinDictionary[IOPins.LaneOut6] = 6;
                    ioPinDictionary[IOPins.LaneOut7] = 7;
                    ioPinDictionary[IOPins.LaneOut8] = 8;
                    ioPinDictionary[IOPins.LaneOut9] = 9;
                    ioPinDictionary[IOPins.LaneOut10] = 10;

                    var usedPinsAsIntegers =  new List<int>();
                    foreach(IOPins pin in IOControlSettings.AvailableLaneIOPins)
                    {
                        usedPinsAsIntegers.Add(ioPinDictionary[pin]);
                    }

                    // With one lane pin or none, the fourth entry (the lane mode) is removed. If
                    // it is selected, Disabled is selected and stored first.
                    if(usedPinsAsIntegers.Count() <=1)
                    {
                        //only switch index back when the combobox is going to be modified...to prevent an onindexchanged event that writes back false data to the settings
                        if(nqComboBox_PlacementDefectMode.Items.Count >3)
                        {
                            if(nqComboBox_PlacementDefectMode.SelectedIndex == 3)
                            {
                                VisualHelper.SetIndexProgrammatically(nqComboBox_PlacementDefectMode, nqComboBox_PlacementDefectMode_SelectedIndexChanged, (int)DefectSignalOutputMethod.Disabled);
                                defectControlMethod = IOControlSettings.DefectControlMethod = DefectSignalOutputMethod.Disabled;
                            }
                            try
                            {
                                nqComboBox_PlacementDefectMode.Items.RemoveAt(3);
                            }
                            catch
                            {}
                        }

                    }
                    else
                    {

                        // For example, pins LaneOut1, LaneOut3 and LaneOut4 give "3 Lanes (Out
                        // 1,3,4)". The entry always sits at index 3, and its text is replaced only
                        // when it differs.
                        var lanedSettingString = String.Format("{0} Lanes (Out {1})",usedPinsAsIntegers.Count(),String.Join(",",usedPinsAsIntegers));
                        if(nqComboBox_PlacementDefectMode.Items.Count > 3)
                        {
                            if((string)nqComboBox_PlacementDefectMode.Items[3] != lanedSettingString)
                            {
                                nqComboBox_PlacementDefectMode.Items[3] = lanedSettingString;
                            }
                        }
                        else
                        {
                            nqComboBox_PlacementDefectMode.Items.Insert(3,lanedSettingString);
                        }

                    }
                }

                // The stored method is used as an item index when it is in range. Otherwise the
                // current selection is written back as the method, for example a stored lane mode
                // (3) after that entry was removed.
                if ((int)defectControlMethod < nqComboBox_PlacementDefectMode.Items.Count)
                {
                    VisualHelper.SetIndexProgrammatically(nqComboBox_PlacementDefectMode, nqComboBox_PlacementDefectMode_SelectedIndexChanged, (int)defectControlMethod);
                }
                else
                {
                    defectControlMethod = IOControlSettings.DefectControlMethod = (DefectSignalOutputMethod)nqComboBox_PlacementDefectMode.SelectedIndex;
                }

                // The alarm checkbox is locked while defect control is active for the current
                // mode, unless the method is EverySecondRollPerAlarm.
                nqCheckBox_UseDefectSignalForAlarm.Enabled = !(IOControlSettings.DefectControlForCurrentModeEnabled && IOControlSettings.DefectControlMethod != DefectSignalOutputMethod.EverySecondRollPerAlarm);

                // Rewinder control and every-second-roll-on-stripe drive an output pin. While
                // defect control is active with one of them, the inspection-active and rewinder
                // checkboxes are cleared and disabled.
                bool usesPin = IOControlSettings.DefectControlForCurrentModeEnabled && (defectControlMethod == DefectSignalOutputMethod.RewinderControl || defectControlMethod == DefectSignalOutputMethod.EverySecondRollOnStripe);

                cbxUseInspectionActive.Enabled = !usesPin;
                nqCheckBox_RewinderControl.Enabled = !usesPin;
                if(usesPin)
                {
                    nqCheckBox_RewinderControl.Checked = false;
                    cbxUseInspectionActive.Checked = false;
                }

                // The defect signal cannot also serve the alarm once the defect output is occupied
                // or the inspection ready output is LaneOut1. The same holds for inspection active
                // with LaneOut2 below.
                if (IOControlSettings.DefectFoundOccupied || IOControlSettings.InspectionReadyOutput == IOPins.LaneOut1)
                {
                    nqCheckBox_UseDefectSignalForAlarm.Checked = false;
                }

                if (IOControlSettings.InspectionActiveOccupied || IOControlSettings.InspectionReadyOutput == IOPins.LaneOut2)
                {
                    cbxUseInspectionActive.Checked = false;
                }

                SetDenunciator();
            }
        }

        /// <summary>
        /// Applies digital gains only when vision is used, setting the gain values before asking
        /// vision to apply them.
        /// </summary>
        private void ApplyDigitalGains()
        {
            if (this.m_CameraSettings.UseVision)
            {
                SetDigitalGain();
                MyVision.ApplyDigitalGains();
            }
        }

        /// <summary>
        /// Writes the placement offset into its text box and runs the change handler directly with
        /// a null sender, so the same logic runs as for a user edit. The accepted value it returns
        /// is discarded.
        /// </summary>
        private void ApplyPlacementOffsetOnControls()
        {
            this.nqNumericTextBox_PlacementOffset.Text = this.m_ScanModeInspectionSettings.PlacementOffset_mm.ToString();
            object obj;
            nqNumericTextBox_PlacementOffset_ValueChanged(null, this.m_ScanModeInspectionSettings.PlacementOffset_mm, out obj);
        }
        
        /// <summary>
        /// Keeps the barcode and text checkboxes mutually exclusive: each one sets the other to the
        /// opposite state through the programmatic setter and stores the matching input mode.
        /// </summary>
        private void nqCheckRollInfoInputModeBarcode_CheckedChanged(object sender, EventArgs e)
        {
            var check = nqCheckBoxRollInfoInputModeBarcode.Checked;
            VisualHelper.SetCheckProgrammatically(nqCheckBoxRollInfoInputModeText, nqCheckBoxRollInfoInputModeText_CheckedChanged, !check);
            QLinkConfig.RollInfoInputMode = check ? QLinkExpressionInputMode.Barcode : QLinkExpressionInputMode.Text;
        }

        private void nqCheckBoxRollInfoInputModeText_CheckedChanged(object sender, EventArgs e)
        {
            var check = nqCheckBoxRollInfoInputModeText.Checked;
            VisualHelper.SetCheckProgrammatically(nqCheckBoxRollInfoInputModeBarcode, nqCheckRollInfoInputModeBarcode_CheckedChanged, !check);
            QLinkConfig.RollInfoInputMode = check ? QLinkExpressionInputMode.Text : QLinkExpressionInputMode.Barcode;
        }

        private void nqCheckBoxUseJobsManagement_CheckedChanged(object sender, EventArgs e)
        {
            var jobManagementActive = nqCheckBoxUseJobsManagement.Checked;
            QLinkConfig.UseJobManagement = jobManagementActive;
        }

        private void nqCheckBoxFilterEnabled_CheckedChanged(object sender, EventArgs e)
        {
            var enabled = nqCheckBoxFilterEnabled.Checked;
            RollManagementSettings.FilterEnabled = enabled;
        }

        private void nqCheckBoxGroupingEnabled_CheckedChanged(object sender, EventArgs e)
        {
            var enabled = nqCheckBoxGroupingEnabled.Checked;
            RollManagementSettings.GroupingEnabled = enabled;
        }

        private void cbxRollNumber_CheckedChanged(object sender, EventArgs e)
        {
            var check = cbxRollNumber.Checked;
            RollManagementSettings.ShowRollNumber = check;
        }

        /// <summary>
        /// The NAS group box can be edited only while NAS use is ticked.
        /// </summary>
        private void nqCheckBoxNasInUse_CheckedChanged(object sender, EventArgs e)
        {
            var isInUse = nqCheckBoxNasInUse.Checked;
            QLinkConfig.NasInUse = isInUse;
            groupBoxQLinkNAS.Enabled = isInUse;
        }

        /// <summary>
        /// True for a press: either QLink license is enabled and the installation is not a QLink
        /// rewinder.
        /// </summary>
        private bool IsQLinkPress
        {
            get { return (s_licenseService.IsLicenseFeatureEnabled(Licenses.QLinkLicense) || s_licenseService.IsLicenseFeatureEnabled(Licenses.QLinkMasterLicense)) && !s_licenseService.IsQLinkRewinder(); }
        }

        /// <summary>
        /// Press-only QLink panels and values are shown only for a press. The input mode, job,
        /// filter, grouping and roll renaming checkboxes below are set in every case.
        /// </summary>
        private void SetupQLinkSettings(bool initialRun)
        {
            if (IsQLinkPress)
            {
                panelQLink.Visible = true;
                panelQLinkArchiving.Visible = true;
                cbxRollRenaming.Visible = true;
                cbxSpliceOnRenameRoll.Visible = true;
                textBoxPressName.Text = QLinkConfig.PressName;
                var isInUse = QLinkConfig.NasInUse;
                VisualHelper.SetCheckProgrammatically(nqCheckBoxNasInUse, nqCheckBoxNasInUse_CheckedChanged, isInUse);
                groupBoxQLinkNAS.Enabled = isInUse;

                // On the first run, the NAS checkbox moves out of its group box to the group's
                // parent. Its location is shifted by the group's offset so it stays in the same
                // place on screen. In WinForms, a disabled group box disables its children, and
                // this checkbox is what re-enables the group. The parent check stops it from being
                // moved twice.
                if (initialRun)
                {
                    if (nqCheckBoxNasInUse.Parent == groupBoxQLinkNAS)
                    {
                        groupBoxQLinkNAS.Parent.Controls.Add(nqCheckBoxNasInUse);
                        nqCheckBoxNasInUse.Location = new System.Drawing.Point(nqCheckBoxNasInUse.Left + groupBoxQLinkNAS.Left,
                            nqCheckBoxNasInUse.Top + groupBoxQLinkNAS.Top);
                        nqCheckBoxNasInUse.BringToFront();
                    }
                }
                labelQLinkIP.Text = "Address: " + QLinkConfig.PublicQLinkIPAddress;
                labelQLinkName.Text = "Name:     " + QLinkConfig.PublicQLinkHostName;
                labelQLinkMAC.Text = "MAC:       " + QLinkConfig.PublicQLinkMacAddress;
                VisualHelper.SetCheckProgrammatically(nqCheckBoxShutdownNAS, nqCheckBoxShutdownNAS_CheckedChanged, QLinkConfig.ShutdownNas);
            }

            VisualHelper.SetCheckProgrammatically(nqCheckBoxRollInfoInputModeBarcode, nqCheckRollInfoInputModeBarcode_CheckedChanged, QLinkConfig.RollInfoInputMode == QLinkExpressionInputMode.Barcode);
            VisualHelper.SetCheckProgrammatically(nqCheckBoxRollInfoInputModeText, nqCheckBoxRollInfoInputModeText_CheckedChanged, QLinkConfig.RollInfoInputMode == QLinkExpressionInputMode.Text);
            // The parser control starts from an empty roll info input, and its configuration can
            // be edited only when the input mode is not Text.
            qLinkInputParserControl1.SetRollInputInfo(TubeSystem.Workflow.Settings.RollInfoInput.CreateEmpty());
            qLinkInputParserControl1.ConfigurationEnabled = QLinkConfig.RollInfoInputMode != QLinkExpressionInputMode.Text;
            VisualHelper.SetCheckProgrammatically(nqCheckBoxUseJobsManagement, nqCheckBoxUseJobsManagement_CheckedChanged, QLinkConfig.UseJobManagement);

            VisualHelper.SetCheckProgrammatically(nqCheckBoxFilterEnabled, nqCheckBoxFilterEnabled_CheckedChanged, RollManagementSettings.FilterEnabled);
            VisualHelper.SetCheckProgrammatically(nqCheckBoxGroupingEnabled, nqCheckBoxGroupingEnabled_CheckedChanged, RollManagementSettings.GroupingEnabled);

            VisualHelper.SetCheckProgrammatically(cbxRollRenaming, cbxRollRenaming_CheckedChanged, QLinkConfig.AllowOrderSwitchOnRollRenaming);
            VisualHelper.SetCheckProgrammatically(cbxSpliceOnRenameRoll, cbxSpliceOnRenameRoll_CheckedChanged, QLinkConfig.AllowRollSpliceOnRollRenaming);
            VisualHelper.SetCheckProgrammatically(cbxRollNumber, cbxRollNumber_CheckedChanged, RollManagementSettings.ShowRollNumber);
        }

        private void cbxRollRenaming_CheckedChanged(object sender, EventArgs e)
        {
            QLinkConfig.AllowOrderSwitchOnRollRenaming = cbxRollRenaming.Checked;
        }

        /// <summary>
        /// Runs the slitter net counter setup and then the press setup, passing the same first-run
        /// flag to both.
        /// </summary>
        private void NetCounterSetup(bool firstRun)
        {
            NetCounterSlitterSetup(firstRun);

            NetCounterPressSetup(firstRun);
        }
    }
}
