using System.ComponentModel;
using System.Drawing;
using System.Windows.Forms;
using TubeControls;

namespace TubeForms
{
    partial class nqSettingsWindow
    {
        #region Windows Form Designer generated code

        /// <summary>
        /// Required method for Designer support - do not modify
        /// the contents of this method with the code editor.
        /// </summary>
        private void InitializeComponent()
        {
            this.components = new Container();
            this.tabSettings = new TabControl();
            this.tabConfiguration1 = new TabPage();
            this.tabDiagnosis = new TabPage();
            this.butRetMain = new Button();
            this.nqNumericTextBox_StripeOffset = new nqNumericTextBox();
            this.nqNumericTextBox_LeftPadding = new nqNumericTextBox();
            this.buttonSettingBackupRestore = new nqTextButton();
            this.labelSettingBackupRestore = new Label();
            this.lbxCameraInfo = new ListBox();
            this.lblCameraInfo = new Label();
            this.tabConfiguration2 = new TabPage();
            this.tabLog = new TabPage();
            this.butStopLog = new Button();
            this.butStartLog = new Button();
            this.butEmpty = new Button();
            this.lstDebug = new ListBox();
            this.butWriteFile = new Button();
            this.nqCheckBox_EnableUpDownMirror_norm = new nqCheckBox();
            this.nqCheckBox_EnableLeftRightMirror_norm = new nqCheckBox();
            this.nqNumericTextBox_PhysicalStripeHeight = new nqNumericTextBox();
            this.label_StripeParameters = new Label();
            this.nqNumericTextBox_BlueCorr = new nqNumericTextBox();
            this.nqNumericTextBox_GreenCorr = new nqNumericTextBox();
            this.nqNumericTextBox_RedCorr = new nqNumericTextBox();
            this.nqCheckBox_EnableWhiteBalance = new nqCheckBox();
            this.butCatchLiveAverageImage = new Button();
            this.lblRegistration = new Label();
            this.tbxRegistrationY = new TextBox();
            this.tbxRegistrationX = new TextBox();
            this.butLiveAverageImage = new Button();
            this.tabLRInspection = new TabPage();
            this.nqNumericTextBox_GridY = new nqNumericTextBox();
            this.lblGridY = new Label();
            this.nqNumericTextBox_LightTolRed = new nqNumericTextBox();
            this.nqNumericTextBox_GridX = new nqNumericTextBox();
            this.lblRedTol = new Label();
            this.lblGridX = new Label();
            this.nqNumericTextBox_LightTolGreen = new nqNumericTextBox();
            this.lblGreenTol = new Label();
            this.nqNumericTextBox_LightTolBlue = new nqNumericTextBox();
            this.lblBlueTol = new Label();
            this.nqNumericTextBox_ColorTolBlue = new nqNumericTextBox();
            this.nqNumericTextBox_ColorTolGreen = new nqNumericTextBox();
            this.nqNumericTextBox_ColorTolRed = new nqNumericTextBox();
            this.nqNumericTextBox_RightPadding = new nqNumericTextBox();
            this.tbxWidth = new TextBox();
            this.lblSearchRadius = new Label();
            this.nqNumericTextBox_DefectsInRadius = new nqNumericTextBox();
            this.nqNumericTextBox_SearchRadius = new nqNumericTextBox();
            this.lblDefectsInRadius = new Label();
            this.tabPlacement = new TabPage();
            this.tabQLinkRewinder = new TabPage();
            this.lblPlacementSettings = new Label();
            this.nqNumericTextBox_CameraToDefect = new nqNumericTextBox();
            this.lblCameraToDefect = new Label();
            this.nqNumericTextBox_SignalLength = new nqNumericTextBox();
            this.lblSignalLength = new Label();
            this.nqNumericTextBox_ResumeAfterStart = new nqNumericTextBox();
            this.lblNoInspectionAfterStart = new Label();
            this.butSetDefectOutput = new Button();
            this.lblBinarySignals = new Label();
            this.butSetSlowDownOutput = new Button();
            this.butSetFinalStopOutput = new Button();
            this.lblStripeHeight = new Label();
            this.tbxStripeHeight = new TextBox();
            this.nqCheckBox_SoftwareTriggerForStripeCamerasEnabled = new nqCheckBox();
            this.tabLicense = new TabPage();
            this.cmbxEdgeEnhancement = new nqComboBox();
            this.nqNumericTextBox_WebMovement = new nqNumericTextBox();
            this.lblWebMovement = new Label();
            this.lblRegistrationControl = new Label();
            this.lblEdgeEnhancement = new Label();
            this.label5 = new Label();
            this.nqNumericTextBox_ColorSaturationV = new nqNumericTextBox();
            this.nqNumericTextBox_ColorSaturationU = new nqNumericTextBox();
            this.label4 = new Label();
            this.label6 = new Label();
            this.lblCameraToTarget = new Label();
            this.lblDecelTime = new Label();
            this.lblMaxSpeed = new Label();
            this.pbxPlacementSettings = new PictureBox();
            this.nqNumericTextBox_MaxSpeed = new nqNumericTextBox();
            this.nqNumericTextBox_DecelTime = new nqNumericTextBox();
            this.nqNumericTextBox_CameraToTarget = new nqNumericTextBox();
            this.nqCheckBox_RewinderControl = new nqCheckBox();
            this.nqCheckBox_DefectSignalControl = new nqCheckBox();
            this.gbxPlacementControl = new GroupBox();
            this.nqComboBox_Language = new nqComboBox();
            this.lblLanguage = new Label();
            this.lblEncodderOffset = new Label();
            this.lblStripeOffset = new Label();
            this.lblCameraResolution = new Label();
            this.lblPhysicalStripeHeight = new Label();
            this.nqNumericTextBox_EncoderOffset = new nqNumericTextBox();
            this.lblHoldBeforeStop = new Label();
            this.nqNumericTextBox_HoldBeforeStop = new nqNumericTextBox();
            this.nqCheckBox_InvertEncoderDirection_norm = new nqCheckBox();
            this.nqCheckBox_RotateLiveImage_norm = new nqCheckBox();
            this.gbxLRDefectSize = new GroupBox();
            this.nqComboBox_LRInspectionLight = new nqComboBox();
            this.nqComboBox_LRInspectionColor = new nqComboBox();
            this.nqComboBox_LRInspectionDefect = new nqComboBox();
            this.nqComboBox_HRInspectionDefect = new nqComboBox();
            this.nqComboBox_ScanModeInspection = new nqComboBox();
            this.lblBlueCol = new Label();
            this.lblGreenCol = new Label();
            this.lblRedCol = new Label();
            this.gbxLRColorTolerance = new GroupBox();
            this.gbxLRLightTolerance = new GroupBox();
            this.lblScanMode = new Label();
            this.tabDebug = new TabPage();
            this.UCDebug = new nqUCDebug();
            this.tabHRInspection = new TabPage();
            this.gbxHRDefectSize = new GroupBox();
            this.gbxHRColorTolerance = new GroupBox();
            this.gbxHRLightTolerance = new GroupBox();
            this.nqNumericTextBox_HRLightTolRed = new nqNumericTextBox();
            this.nqNumericTextBox_HRLightTolGreen = new nqNumericTextBox();
            this.nqNumericTextBox_HRLightTolBlue = new nqNumericTextBox();
            this.lblHRRedTol = new Label();
            this.lblHRGreenTol = new Label();
            this.lblHRBlueTol = new Label();
            this.nqNumericTextBox_HRColorTolRed = new nqNumericTextBox();
            this.nqNumericTextBox_HRColorTolGreen = new nqNumericTextBox();
            this.nqNumericTextBox_HRColorTolBlue = new nqNumericTextBox();
            this.lblHRRedCol = new Label();
            this.lblHRGreenCol = new Label();
            this.lblHRBlueCol = new Label();
            this.nqComboBox_HRInspectionLight = new nqComboBox();
            this.nqComboBox_HRInspectionColor = new nqComboBox();
            this.nqNumericTextBox_HRDefectSplashLength = new nqNumericTextBox();
            this.label_HRDefectSplashLength = new Label();
            this.nqNumericTextBox_HRDefectMinWidth = new nqNumericTextBox();
            this.nqNumericTextBox_HRDefectMinHeight = new nqNumericTextBox();
            this.lblHRDefectMinHeight = new Label();
            this.lblHRDefectMinWidth = new Label();
            this.gbxHRDefectProcessing = new GroupBox();
            this.nqNumericTextBox_HROpenLoops = new nqNumericTextBox();
            this.lblHROpenLoops = new Label();
            this.nqNumericTextBox_HROpenNeighbourhood = new nqNumericTextBox();
            this.lblHROpenNeighborhood = new Label();
            this.nqNumericTextBox_HRSnowLoops = new nqNumericTextBox();
            this.lblHRSnowLoops = new Label();
            this.nqNumericTextBox_HRSnowNeighbourhood = new nqNumericTextBox();
            this.lblHRSnowNeighborhood = new Label();
            this.label_CameraSerialNo = new Label();
            this.label_CameraID = new Label();
            this.label_CameraSelection = new Label();
            this.nqComboBox_CameraID = new nqComboBox();
            this.textBox_RegistrationFineTuningY = new TextBox();
            this.textBox_RegistrationFineTuningX = new TextBox();
            this.nqCheckBox_RegistrationFineTuning = new nqCheckBox();
            this.panel_DefectSignalAndRewinderControl = new Panel();
            this.pictureBox_PlacementControlGray = new PictureBox();
            this.label_PlacementQueueFeatureIsNotLicensed = new Label();
            this.nqNumericTextBox_MinimumDensityInPercent = new nqNumericTextBox();
            this.label_MinimumDensityInPercent = new Label();
            this.nqCheckBox_CoarseInspectionEdgeTolerantMode = new nqCheckBox();
            this.nqCheckBox_FineInspectionEdgeTolerantMode = new nqCheckBox();
            this.tabReport = new TabPage();
            this.label_CompanyName = new Label();
            this.nqTextButton_CompanyLogoFilePathBrowse = new nqTextButton();
            this.label_CompanyLogo = new Label();
            this.textBox_AddressLine3 = new TextBox();
            this.label_AddressLine3 = new Label();
            this.textBox_AddressLine2 = new TextBox();
            this.label_AddressLine2 = new Label();
            this.textBox_AddressLine1 = new TextBox();
            this.label_AddressLine1 = new Label();
            this.textBox_CompanyName = new TextBox();
            this.label_LastOperator = new Label();
            this.textBox_MachineNumber = new TextBox();
            this.label_MachineNumber = new Label();
            this.openFileDialog_ReportCompanyLogo = new OpenFileDialog();
            this.label_Customer1 = new Label();
            this.label_Project2 = new Label();
            this.label_Project1 = new Label();
            this.label_SystemSN2 = new Label();
            this.label_SystemSN1 = new Label();
            this.label_Customer2 = new Label();
            this.pictureBox_CompanyLogo = new PictureBox();
            this.label_AlarmSignalDuration_s = new Label();
            this.nqNumericTextBox_AlarmSignalDuration = new nqNumericTextBox();
            this.nqCheckBox_UseDefectSignalForAlarm = new nqCheckBox();
            this.panel_UseDefectSignalForAlarm = new Panel();
            this.pictureBox__UseDefectSignalForAlarm = new PictureBox();
            this.nqComboBox_NumberOfFeeds = new nqComboBox();
            this.lblNumberOfFeeds = new Label();
            this.label_CameraPhysicalStripeHeight_mm = new Label();
            this.textBox_FineRegistrationPrecision = new TextBox();
            this.tabTraversingCamera1 = new TabPage();
            this.label_TraversingCameraCameraSerialNo = new Label();
            this.label_TraversingCameraCameraResolution_mm = new Label();
            this.label_TraversingCameraLengthOfTraverse_mm = new Label();
            this.label_TraversingCameraMaxPositionX = new Label();
            this.nqTextButton_TraversingCameraCalibrate = new nqTextButton();
            this.textBox_TraversingCameraMaxPositionX = new TextBox();
            this.textBox_TraversingCameraLengthOfTraverse_mm = new TextBox();
            this.nqNumericTextBox_TraversingCameraCameraResolution_mm = new nqNumericTextBox();
            this.label_GlobalStripeOffset = new Label();
            this.nqNumericTextBox_GlobalStripeOffset = new nqNumericTextBox();
            this.nqCheckBox_GainBoost = new nqCheckBox();
            this.nqNumericTextBox_MasterGain = new nqNumericTextBox();
            this.label_MasterGain = new Label();
            this.label_CameraGain = new Label();
            this.label_TraversingCameraCameraSelection = new Label();
            this.label_TraversingCameraCalibration = new Label();
            this.nqNumericTextBox_TraversingCameraFieldOfViewWidth_mm = new nqNumericTextBox();
            this.label_TraversingCameraFieldOfViewWidth_mm = new Label();
            this.nqNumericTextBox_TraversingCameraFieldOfViewHeight_mm = new nqNumericTextBox();
            this.label_TraversingCameraFieldOfViewHeight_mm = new Label();
            this.nqNumericTextBox_TraversingCameraWindowWPFMaxFps = new nqNumericTextBox();
            this.label_TraversingCameraWindowWPFMaxFps = new Label();
            this.tabRollMapConfiguration = new TabPage();
            this.label_RollMapConfiguration = new Label();
            this.label_RollMap_Direction = new Label();
            this.label_RollMap_LaneArrangement = new Label();
            this.nqComboBox_RollMapLaneArrangement = new nqComboBox();
            this.nqComboBox_RollMapDirection = new nqComboBox();
            this.nqCheckBox_RollMap_HideWebDisplacement = new nqCheckBox();
            this.nqNumericTextBox_RollMap_MinimumVisualDefectSize = new nqNumericTextBox();
            this.label_RollMap_MinimumVisualDefectSize = new Label();
            this.tabSnapshotRecording = new TabPage();
            this.label_SnapshotRecordingConfiguration = new Label();
            this.nqNumericTextBox_SnapshotRecording_Distance = new nqNumericTextBox();
            this.textBox_SnapshotRecording_Destination = new TextBox();
            this.label_SnapshotRecording_Distance = new Label();
            this.label_SnapshotRecording_Destination = new Label();
            this.folderBrowserDialog_RecordingDestination = new FolderBrowserDialog();
            this.label_SnapshotRecording_Unit = new Label();
            this.nqComboBox_SnapshotRecording_ImageFileFormat = new nqComboBox();
            this.label_SnapshotRecording_ImageFileFormat = new Label();
            this.tabTraversingCamera2 = new TabPage();
            this.label1_TraversingCameraColorSaturationV = new Label();
            this.label1_TraversingCameraColorSaturationU = new Label();
            this.nqNumericTextBox_TraversingCameraSyncLedsSearchBrightnessThreshold = new nqNumericTextBox();
            this.label_TraversingCameraSyncLedsSearchBrightnessThreshold = new Label();
            this.label_TraversingCameraSyncLedsCurrentStateDetectionBrightnessThreshold = new Label();
            this.label_TraversingCameraSyncLed0 = new Label();
            this.nqNumericTextBox_TraversingCameraSyncLed0Y = new nqNumericUpDown();
            this.nqNumericTextBox_TraversingCameraSyncLed0X = new nqNumericUpDown();
            this.label_TraversingCameraSyncLed1 = new Label();
            this.nqNumericTextBox_TraversingCameraSyncLed1Y = new nqNumericUpDown();
            this.nqNumericTextBox_TraversingCameraSyncLed1X = new nqNumericUpDown();
            this.label_TraversingCameraSyncLed2 = new Label();
            this.nqNumericTextBox_TraversingCameraSyncLed2Y = new nqNumericUpDown();
            this.nqNumericTextBox_TraversingCameraSyncLed2X = new nqNumericUpDown();
            this.label_TraversingCameraSyncLed3 = new Label();
            this.label_TraversingCameraSyncLedY = new Label();
            this.label_TraversingCameraSyncLedX = new Label();
            this.nqNumericTextBox_TraversingCameraSyncLed3Y = new nqNumericUpDown();
            this.nqNumericTextBox_TraversingCameraSyncLed3X = new nqNumericUpDown();
            this.label_TraversingCameraSyncLed = new Label();
            this.nqNumericTextBox_TraversingCameraSyncLedsSearchWidth_mm = new nqNumericTextBox();
            this.label_TraversingCameraSyncLedsSearchWidth_mm = new Label();
            this.nqNumericTextBox_TraversingCameraColorSaturationV = new nqNumericTextBox();
            this.nqNumericTextBox_TraversingCameraColorSaturationU = new nqNumericTextBox();
            this.nqNumericTextBox_TraversingCameraSyncLedsMaxOffVsMinOnBrightnessWeightPercent = new nqNumericTextBox();
            this.label_TraversingCameraSyncLedsMaxOffVsMinOnBrightnessWeight = new Label();
            this.label_TraversingCameraSyncLedMinOnBrightness = new Label();
            this.label_TraversingCameraSyncLedMaxOffBrightness = new Label();
            this.textBox_TraversingCameraSyncLed0CurrentStateDetectionBrightnessThreshold = new TextBox();
            this.textBox_TraversingCameraSyncLed1CurrentStateDetectionBrightnessThreshold = new TextBox();
            this.textBox_TraversingCameraSyncLed2CurrentStateDetectionBrightnessThreshold = new TextBox();
            this.textBox_TraversingCameraSyncLed3CurrentStateDetectionBrightnessThreshold = new TextBox();
            this.nqNumericTextBox_TraversingCameraSyncLed0MinOnBrightness = new nqNumericTextBox();
            this.nqNumericTextBox_TraversingCameraSyncLed1MinOnBrightness = new nqNumericTextBox();
            this.nqNumericTextBox_TraversingCameraSyncLed2MinOnBrightness = new nqNumericTextBox();
            this.nqNumericTextBox_TraversingCameraSyncLed3MinOnBrightness = new nqNumericTextBox();
            this.nqNumericTextBox_TraversingCameraSyncLed0MaxOffBrightness = new nqNumericTextBox();
            this.nqNumericTextBox_TraversingCameraSyncLed1MaxOffBrightness = new nqNumericTextBox();
            this.nqNumericTextBox_TraversingCameraSyncLed2MaxOffBrightness = new nqNumericTextBox();
            this.nqNumericTextBox_TraversingCameraSyncLed3MaxOffBrightness = new nqNumericTextBox();
            this.nqNumericTextBox_TraversingCameraSyncLedsSearchStart_mm = new nqNumericTextBox();
            this.label_TraversingCameraSyncLedsSearchStart_mm = new Label();
            this.pictureBox_TraversingCameraSearchSyncLeds = new PictureBox();
            this.panel_TraversingCameraSearchSyncLeds = new Panel();
            this.label_TraversingCameraImageStabilizationRegistrationYAndQuality = new Label();
            this.textbox_TraversingCameraSyncLedsState = new TextBox();
            this.label_TraversingCameraSyncLedsStateAndTriggerDifference = new Label();
            this.textbox_LastTraversingCameraSyncLedsStateNot0 = new TextBox();
            this.button_TraversingCameraSyncLedsSearchStart = new Button();
            this.button_TraversingCameraSyncLedsSearchEnd = new Button();
            this.panel_TraversingCameraSyncLedsSearchStartAndEnd = new Panel();
            this.nqCheckBox_TraversingCameraSyncLedsCalibrationMode = new nqCheckBox();
            this.lblAvailableInstructions1 = new Label();
            this.lblAvailableInstructions2 = new Label();
            this.lblInstructions = new Label();
            this.nqCheckBox_UseAvx2 = new nqCheckBox();
            this.label_TraversingCameraSyncLed0Position = new Label();
            this.label_TraversingCameraSyncLed1Position = new Label();
            this.label_TraversingCameraSyncLed2Position = new Label();
            this.label_TraversingCameraSyncLed3Position = new Label();
            this.nqNumericTextBox_TraversingCameraTraverseResolution_mm = new nqNumericTextBox();
            this.label_TraversingCameraTraverseResolution_mm = new Label();
            this.textBox_TraversingCameraImageStabilizationRegistrationY = new TextBox();
            this.textBox_TraversingCameraImageStabilizationRegistrationQuality = new TextBox();
            this.nqCheckBox_TraversingCameraSoftwareTriggerEnabled = new nqCheckBox();
            this.nqCheckBox_TraversingCameraUpDownMirror_norm = new nqCheckBox();
            this.nqCheckBox_TraversingCameraLeftRightMirror_norm = new nqCheckBox();
            this.nqCheckBox_TraversingCameraAndStripeCamerasHaveOppositeMechanicalYOrientations_norm = new nqCheckBox();
            this.label_BayerFilter = new Label();
            this.label_StrobeMode = new Label();
            this.nqComboBox_BayerFilter = new nqComboBox();
            this.nqComboBox_StrobeMode = new nqComboBox();
            this.nqCheckBox_TraversingCameraAndStripeCamerasHaveOppositeMechanicalXOrientations_norm = new nqCheckBox();
            this.lblHeightCompensationFactor = new Label();
            this.nqNumericTextBox_HeightCompensationFactor = new nqNumericTextBox();
            this.label2 = new Label();
            this.nqNumericTextBox_SoftwareTriggerMaxFPS = new nqNumericTextBox();
            this.label3 = new Label();
            this.nqNumericTextBox_TraversingCameraTriggerOffset = new nqNumericTextBox();
            this.butSetTraversingCameraTriggerOffset = new Button();
            this.label_traversingCameraBayerFilter = new Label();
            this.nqComboBox_TraversingCameraBayerFilter = new nqComboBox();
            this.label11 = new Label();
            this.nqComboBox_TraversingCameraEdgeEnhancement = new nqComboBox();
            this.lblDefectAccumulation = new Label();
            this.nqNumericTextBox_DefectAccumulation = new nqNumericTextBox();
            this.panel1 = new Panel();
            this.button_LedRight = new Button();
            this.button_LedLeft = new Button();
            this.textBox_TriggerLine = new TextBox();
            this.tabTCDebug = new TabPage();
            this.tabWorkflowDebug = new TabPage();
            this.nqNumericTextBox_TriggerOffset_mm = new nqNumericTextBox();
            this.nqNumericTextBox_CylinderLength_mm = new nqNumericTextBox();
            this.btnSendTriggerOffset = new Button();
            this.btnSendCylinderLength = new Button();
            this.btnTCDebugRefresh = new Button();
            this.panel2 = new Panel();
            this.TextBox_TriggerOffset_enc = new TextBox();
            this.TextBox_CylinderLength_enc = new TextBox();
            this.label15 = new Label();
            this.label13 = new Label();
            this.label14 = new Label();
            this.label12 = new Label();
            this.label_HardwareFullResolution = new Label();
            this.label17 = new Label();
            this.label16 = new Label();
            this.label18 = new Label();
            this.lbl_Bit4 = new Label();
            this.lbl_Bit3 = new Label();
            this.lbl_Bit2 = new Label();
            this.lbl_Bit1 = new Label();
            this.lbl_Bit0 = new Label();
            this.label27 = new Label();
            this.label25 = new Label();
            this.label23 = new Label();
            this.label21 = new Label();
            this.label19 = new Label();
            this.nqCheckBox_TraverseI2C_Write = new nqCheckBox();
            this.nqCheckBox_TraverseI2C_Read = new nqCheckBox();
            this.nqCheckBox_MasterI2C_Write = new nqCheckBox();
            this.nqCheckBox_MasterI2C_Read = new nqCheckBox();
            this.label24 = new Label();
            this.label22 = new Label();
            this.lbl_I2C_Write = new Label();
            this.lbl_I2C_Read = new Label();
            this.label20 = new Label();
            this.panel3 = new Panel();
            this.tbxTCDebugLog = new TextBox();
            this.nqCheckBox_TCDebugScroll = new nqCheckBox();
            this.label26 = new Label();
            this.label36 = new Label();
            this.label35 = new Label();
            this.label34 = new Label();
            this.label33 = new Label();
            this.label32 = new Label();
            this.label31 = new Label();
            this.label30 = new Label();
            this.label44 = new Label();
            this.label43 = new Label();
            this.label42 = new Label();
            this.label41 = new Label();
            this.label40 = new Label();
            this.label39 = new Label();
            this.label38 = new Label();
            this.label37 = new Label();
            this.label29 = new Label();
            this.label28 = new Label();
            this.nqCheckBox_LEDWarn = new nqCheckBox();
            this.nqCheckBox_SoundModeOn = new nqCheckBox();
            this.tabFilmRecorder = new TabPage();
            this.panel4 = new Panel();
            this.btnSaveSimStream = new Button();
            this.nqCheckBox_RecordOptionWrongLedCode = new nqCheckBox();
            this.nqCheckBox_RecordOptionAnyLedCode = new nqCheckBox();
            this.nqCheckBox_RecordSimulationLedCode = new nqCheckBox();
            this.nqCheckBox_RecordLineNumbers = new nqCheckBox();
            this.panel5 = new Panel();
            this.nqCheckBox_RecordOptionGoodLedCode = new nqCheckBox();
            this.nqTextButton_TraversingCameraStartPositionCalibration = new nqTextButton();
            this.label45 = new Label();
            this.label_TraversingCameraColorSaturation = new Label();
            this.label_TraversingCameraReferenceImageUpdateInterval = new Label();
            this.nqNumericTextBox_TraversingCameraReferenceImageUpdateInterval = new nqNumericTextBox();
            this.label_TraversingCameraReferenceImage = new Label();
            this.label_WebMovementMax = new Label();
            this.label46 = new Label();
            this.nqCheckBox_MissingTriggerDetection = new nqCheckBox();
            this.button_Save1error = new Button();
            this.panel6 = new Panel();
            this.label47 = new Label();
            this.label48 = new Label();
            this.button_Save10error = new Button();
            this.label49 = new Label();
            this.button_Generate1error = new Button();
            this.nqNumericUpDown_NumberOfMissingTriggerAsEmergencyError = new nqNumericUpDown();
            this.panel7 = new Panel();
            this.label50 = new Label();
            this.tabDistanceMonitoring = new TabPage();
            this.labelDistanceMonitoringMaxNumberOfZones = new Label();
            this.nqNumericTextBoxDistanceMonitoringMaxNumberOfZones = new nqNumericTextBox();
            this.labelMaximumNumberOfPixelsPerProcessingLine = new Label();
            this.nqNumericTextBoxDistanceMonitoringMaximumNumberOfPixelsPerProcessingLine = new nqNumericTextBox();
            this.labelDistanceMonitoringMaximumNumberOfLines = new Label();
            this.nqNumericTextBoxDistanceMonitoringMaximumNumberOfLines = new nqNumericTextBox();
            this.labelDistanceMonitoringInitialNumberOfProcessingLinesPerMeasurement = new Label();
            this.nqNumericTextBoxDistanceMonitoringInitialNumberOfProcessingLinesPerMeasurement = new nqNumericTextBox();
            this.labelDistanceMonitoringInitialNumberOfPixelsPerProcessingLine = new Label();
            this.nqNumericTextBoxDistanceMonitoringInitialNumberOfPixelsPerProcessingLine = new nqNumericTextBox();
            this.labelDistanceMonitoringMinimumGradientPerEdgePixel = new Label();
            this.nqNumericTextBoxDistanceMonitoringMinimumGradientPerEdgePixel = new nqNumericTextBox();
            this.nqComboBoxDistanceMonitoringFilter = new nqComboBox();
            this.labelDistanceMonitoringFilter = new Label();
            this.labelDistanceMonitoringProcessingAreaTransparency = new Label();
            this.nqNumericTextBoxDistanceMonitoringProcessingAreaTransparency = new nqNumericTextBox();
            this.nqComboBoxDistanceMonitoringProcessingAreaColor = new nqColorComboBox();
            this.labelDistanceMonitoringProcessingAreaColor = new Label();
            this.label51 = new Label();
            this.nqNumericTextBox_Waste_SampleDistance = new nqNumericTextBox();
            this.nqNumericTextBox_Waste_ActivationCount = new nqNumericTextBox();
            this.label_Waste_SampleDistance = new Label();
            this.label_Waste_ActivationCount = new Label();
            this.tabDMDebug = new TabPage();
            this.nqCheckBoxDMDebugDisableMeasurement = new nqCheckBox();
            this.nqCheckBoxDMDebugHideResults = new nqCheckBox();
            this.nqCheckBoxDMDebugDisableInspection = new nqCheckBox();
            this.nqCheckBoxShowGrayValueProfileInEditor = new nqCheckBox();
            this.nqComboBoxDistanceMonitoringProtocolEntryFrequency = new nqComboBox();
            this.labelDistanceMonitoringProtocolEntryFrequency = new Label();
            this.nqComboBoxDistanceMonitoringSkipMeasurements = new nqComboBox();
            this.labelDistanceMonitoringSkipMeasurements = new Label();
            this.nqCheckBox_InvertEncoderDirection_alt1 = new nqCheckBox();
            this.nqCheckBox_RotateLiveImage_alt1 = new nqCheckBox();
            this.nqCheckBox_EnableUpDownMirror_alt1 = new nqCheckBox();
            this.nqCheckBox_EnableLeftRightMirror_alt1 = new nqCheckBox();
            this.nqCheckBox_HasAlt1WebViewing = new nqCheckBox();
            this.lblInverEncoderDirection = new Label();
            this.lblRotateLiveImage = new Label();
            this.lblMirrorUpDown = new Label();
            this.lblMirrorLeftRight = new Label();
            this.lblPlacementOffset = new Label();
            this.nqNumericTextBox_PlacementOffset = new nqNumericTextBox();
            this.label52 = new Label();
            this.label53 = new Label();
            this.label54 = new Label();
            this.label55 = new Label();
            this.nqCheckBox_TraversingCameraAndStripeCamerasHaveOppositeMechanicalXOrientations_alt1 = new nqCheckBox();
            this.nqCheckBox_TraversingCameraAndStripeCamerasHaveOppositeMechanicalYOrientations_alt1 = new nqCheckBox();
            this.nqCheckBox_TraversingCameraUpDownMirror_alt1 = new nqCheckBox();
            this.nqCheckBox_TraversingCameraLeftRightMirror_alt1 = new nqCheckBox();
            this.lblAvailableCoresThreads = new Label();
            this.tbxAvailableCoresThreads = new TextBox();
            this.tabZoneProcessing = new TabPage();
            this.gbxHRDefectSizeMatrix = new GroupBox();
            this.nqNumericTextBox_MinimumDensityInPercentMatrix = new nqNumericTextBox();
            this.label_MinimumDensityInPercentMatrix = new Label();
            this.nqComboBox_HRMatrixInspectionDefect = new nqComboBox();
            this.nqNumericTextBox_HRDefectSplashLengthMatrix = new nqNumericTextBox();
            this.label_HRDefectSplashLengthMatrix = new Label();
            this.nqNumericTextBox_HRDefectMinWidthMatrix = new nqNumericTextBox();
            this.nqNumericTextBox_HRDefectMinHeightMatrix = new nqNumericTextBox();
            this.lblHRDefectMinHeightMatrix = new Label();
            this.lblHRDefectMinWidthMatrix = new Label();
            this.gbxHRDefectSizeSecondary = new GroupBox();
            this.nqNumericTextBox_MinimumDensityInPercentSecondary = new nqNumericTextBox();
            this.label_MinimumDensityInPercentSecondary = new Label();
            this.nqComboBox_HRSecondaryInspectionDefect = new nqComboBox();
            this.nqNumericTextBox_HRDefectSplashLengthSecondary = new nqNumericTextBox();
            this.label_HRDefectSplashLengthSecondary = new Label();
            this.nqNumericTextBox_HRDefectMinWidthSecondary = new nqNumericTextBox();
            this.nqNumericTextBox_HRDefectMinHeightSecondary = new nqNumericTextBox();
            this.lblHRDefectMinHeightSecondary = new Label();
            this.lblHRDefectMinWidthSecondary = new Label();
            this.groupBox_AutoMatrixDetection = new GroupBox();
            this.nqNumericTextBox_AutoMatrixThreshold = new nqNumericTextBox();
            this.label_AutoMatrixThreshold = new Label();
            this.label_AutoMatrixExpansionSize = new Label();
            this.label_AutoMatrixFillingHoleSize = new Label();
            this.nqCheckBox_AutoMatrixEnabled = new nqCheckBox();
            this.nqCheckBox_AutoMatrixLaneDetection = new nqCheckBox();
            this.nqCheckBox_AutoMatrixLabelTopCorrection = new nqCheckBox();
            this.lblWonLabelsByAcceptedErrors = new Label();
            this.lblWorkflowCounters = new Label();
            this.lblLostLabelsInWasteSpace = new Label();
            this.lblTotalLostWonLabels = new Label();
            this.tbxAbsoluteWonLabelsByAcceptedErrors = new TextBox();
            this.tbxAbsoluteTotalLostWonLabels = new TextBox();
            this.tbxAbsoluteLostLabelsInWasteSpace = new TextBox();
            this.btnWorkflowDebugRefresh = new Button();
            this.nqCheckBoxUseGraphicalQueue = new nqCheckBox();
            this.nqComboBox_AutoMatrixFillingHoleSize = new nqComboBox();
            this.nqComboBox_AutoMatrixExpansionSize = new nqComboBox();
            this.nqCheckBox_AutoMatrixShrink = new nqCheckBox();
            this.nqNumericTextBox_RollMap_MinimumUpdateInterval = new nqNumericTextBox();
            this.label_RollMap_MinimumUpdateInterval = new Label();
            this.nqComboBox_AutoMatrixDetectionMethod = new nqComboBox();
            this.label_AutoMatrixDetectionMethod = new Label();
            this.groupBox_MagicWandTool = new GroupBox();
            this.nqComboBox_MagicWandFillingHoleSize = new nqComboBox();
            this.label_MagicWandFillingHoleSize = new Label();
            this.nqCheckBox_MagicWandShrink = new nqCheckBox();
            this.nqComboBox_MagicWandExpansionSize = new nqComboBox();
            this.nqComboBox1 = new nqComboBox();
            this.label_MagicWandExpansionSize = new Label();
            this.gbxRewinderRollmap = new GroupBox();
            this.nqNumericTextBox_RetrospectRatio = new nqNumericTextBox();
            this.lblRollMapRetrospectRatio = new Label();
            this.nqNumericTextBox_MagicWandThreshold = new nqNumericTextBox();
            this.label_MagicWandThreshold = new Label();
            this.cbStoreSamples = new nqCheckBox();
            this.nqCheckBox_LoadInverted = new nqCheckBox();
            this.elementHost = new System.Windows.Forms.Integration.ElementHost();
            this.rollTicketSourcesView = new JalbeNix.QLink.UI.Settings.RollTicketSourcesView();
            this.tabQLink = new TabPage();
            this.nqCheckBoxRollInfoInputModeBarcode = new nqCheckBox();
            this.nqCheckBoxShutdownNAS = new nqCheckBox();
            this.nqComboBox_PlacementDefectMode = new nqComboBox();
            this.label56 = new Label();
            this.panel_PlacementDefectMode = new Panel();
            this.label57 = new Label();
            this.labelLicenseID = new Label();
            this.elementHost3 = new System.Windows.Forms.Integration.ElementHost();
            this.elementHost2 = new System.Windows.Forms.Integration.ElementHost();
            this.qLinkInputParserControl1 = new TubeWpfControls.Workflow.QLinkRollInfoInputControl();
            this.qLinkArchiverSettingsView2 = new JalbeNix.QLink.UI.Settings.QLinkArchiverSettingsView();
            this.nqNumericTextBox_BlackLevelOffset = new nqNumericTextBox();
            this.label_BlackLevelOffset = new Label();
            this.label58 = new Label();
            this.nqComboBox_AutoMatrixDetectionZoneType = new nqComboBox();
            this.label_AutoMatrixDetectionZoneType = new Label();
            this.panel_AutoMatrixDetection = new Panel();
            this.nqCheckBox_BlackLevelAuto = new nqCheckBox();
            this.label_BlackLevelDefaultOffset = new Label();
            this.gbxRewinderPlacement_Enhanced = new GroupBox();
            this.nqNumericTextBox_WorkflowToWasteOffset = new nqNumericTextBox();
            this.labelWorkflowToWasteOffset = new Label();
            this.nqCheckBox_IconizeOnInspectionOff = new nqCheckBox();
            this.label59 = new Label();
            this.textBoxPressName = new TextBox();
            this.groupBoxQLinkNAS = new GroupBox();
            this.label61 = new Label();
            this.labelQLinkName = new Label();
            this.labelQLinkMAC = new Label();
            this.labelQLinkIP = new Label();
            this.panelQLink = new Panel();
            this.nqCheckBoxNasInUse = new nqCheckBox();
            this.panelQLinkArchiving = new Panel();
            this.label_EVRegistration = new Label();
            this.nqNumericTextBox_EVRegistrationProportional = new nqNumericTextBox();
            this.label60 = new Label();
            this.nqCheckBoxRollInfoInputModeText = new nqCheckBox();
            this.label62 = new Label();
            this.nqComboBox2 = new nqComboBox();
            this.cbxCombineStripes = new nqCheckBox();
            this.label_GlobalStripeOffsetTC2 = new Label();
            this.nqNumericTextBox_GlobalStripeOffsetTC2 = new nqNumericTextBox();
            this.nqComboBox_ScanModeInspectionTC2 = new nqComboBox();
            this.label_ScanModeTC2 = new Label();
            this.label_StripeParametersTC2 = new Label();
            this.nqCheckBox_TraversingCameraUseSensor = new nqCheckBox();
            this.nqCheckBoxUseJobsManagement = new nqCheckBox();
            this.nqCheckBoxGroupingEnabled = new nqCheckBox();
            this.nqCheckBoxFilterEnabled = new nqCheckBox();
            this.groupBox1 = new GroupBox();
            this.nqNumericTextBox_AveragingRepeatCount = new nqNumericTextBox();
            this.label66 = new Label();
            this.label64 = new Label();
            this.label63 = new Label();
            this.label64a = new Label();
            this.label63a = new Label();
            this.nqNumericTextBox_AveragingErosion = new nqNumericTextBox();
            this.nqNumericTextBox_AveragingDilation = new nqNumericTextBox();
            this.groupBoxRollManagement = new GroupBox();
            this.nqNumericTextBox_slowDownOvershoot = new nqNumericTextBox();
            this.nqNumericTextBox_slowDownSpeed = new nqNumericTextBox();
            this.nqCheckBox24V8 = new nqCheckBox();
            this.nqCheckBoxInspectionFeatureSaveDebugImages = new nqCheckBox();
            this.nqCheckBoxStopForInspection = new nqCheckBox();
            this.groupBox_WasteConfig = new GroupBox();
            this.nqCheckBox_mapAll = new nqCheckBox();
            this.panel_Saturation = new Panel();
            this.label68 = new Label();
            this.nqNumericTextBox_ColorSaturation = new nqNumericTextBox();
            this.panel_SaturationUV = new Panel();
            this.nqCheckBox_AveragingEnabled = new nqCheckBox();
            this.groupBoxWasteDetection = new GroupBox();
            this.labelWasteDetectionThresholdMeasurementValue = new Label();
            this.nqNumericTextBoxWasteDetectionThreshold = new nqNumericTextBox();
            this.labelWasteDetectionThresholdMeasurement = new Label();
            this.labelWasteDetectionThreshold = new Label();
            this.labelCameraSerialNo = new Label();
            this.labelTraversingCameraSerialNo = new Label();
            this.nqCheckBox_ShowWasteMarker = new nqCheckBox();
            this.nqCheckBox_ShowCameraTemperature = new nqCheckBox();
            this.groupBox_OverloadHandler = new GroupBox();
            this.nqNumericTextBox_OverloadBufferLimit = new nqNumericTextBox();
            this.label65 = new Label();
            this.panel_OverloadBufferLimit = new Panel();
            this.label67 = new Label();
            this.label69 = new Label();
            this.nqNumericTextBox_OverloadCheckRate = new nqNumericTextBox();
            this.nqCheckBox_RecorderStartLiveRecording = new nqCheckBox();
            this.label_RecorderMode = new Label();
            this.nqComboBox_RecorderMode = new nqComboBox();
            this.tabPdfPage = new TabPage();
            this.cbxPdfCompareOnInspectionStart = new nqCheckBox();
            this.cbxPdfComparisonRequiredBeforeInspection = new nqCheckBox();
            this.cbxPdfConfirmation = new nqCheckBox();
            this.txtPdfDirectory = new TextBox();
            this.lblPdfDirectory = new Label();
            this.txtPdfBarcodeFormat = new TextBox();
            this.lblPdfBarcodeFormat = new Label();
            this.txtPdfReportDirectory = new TextBox();
            this.lblPdfReportDirectory = new Label();
            this.cbxPdfLoadFromBarcode = new nqCheckBox();
            this.txtPdfBarcodeSubstitution = new TextBox();
            this.lblPdfSubstitution = new Label();
            this.txtPdfBarcodeResult = new TextBox();
            this.lblPdfBarcodeResult = new Label();
            this.txtPdfFBarcodeSample = new TextBox();
            this.lblPdfBarcodeSample = new Label();
            this.cbxPdfUseBarcodeReader = new nqCheckBox();
            this.groupBox_CameraAoi = new GroupBox();
            this.label_Aoi = new Label();
            this.label_AoiExpansion = new Label();
            this.label_AoiStartOffset = new Label();
            this.nqNumericTextBox_AoiExpansion = new nqNumericTextBox();
            this.nqNumericTextBox_AoiStartOffset = new nqNumericTextBox();
            this.lblPlacementOffsetDefect = new Label();
            this.nqNumericTextBox_PlacementOffsetDefect = new nqNumericTextBox();
            this.labelDistanceMonitoringIconBasedUpsampleRate = new Label();
            this.nqComboBoxDistanceMonitoringIconBasedUpsampleRate = new nqComboBox();
            this.labelDistanceMonitoringWarningOnSampleRateChange = new Label();
            this.nqComboBoxPdfReportDefectSize = new nqComboBox();
            this.label70 = new Label();
            this.nqCheckBoxGroupByJobName = new nqCheckBox();
            this.lblTeachDilation = new Label();
            this.txtTeachDilation = new nqNumericTextBox();
            this.cbxTeaching = new nqCheckBox();
            this.label71 = new Label();
            this.nqNumericTextBox_RecordNumRepeats = new nqNumericTextBox();
            this.groupBox_IconBasedMeasurement = new GroupBox();
            this.nqCheckBox_UseSquareBasedRegistration = new nqCheckBox();
            this.groupBox_SizeClassification = new GroupBox();
            this.cbxUseAbsoluteSize = new nqCheckBox();
            this.nqNumericTextBox_LargeSizeFactor = new nqNumericTextBox();
            this.nqNumericTextBox_MediumSizeFactor = new nqNumericTextBox();
            this.labelMediumSize = new Label();
            this.labelLargeSize = new Label();
            this.groupBox2 = new GroupBox();
            this.nqCheckBox_UseAbsoluteSizeCoarse = new nqCheckBox();
            this.nqNumericTextBox_LargeSizeFactorCoarse = new nqNumericTextBox();
            this.nqNumericTextBox_MediumSizeFactorCoarse = new nqNumericTextBox();
            this.label72 = new Label();
            this.label73 = new Label();
            this.cbxDefectAreas = new nqCheckBox();
            this.cbxTakeLastReportName = new nqCheckBox();
            this.txtController = new TextBox();
            this.nqCheckBoxUseSSDX = new nqCheckBox();
            this.labelUseSquares = new Label();
            this.nqCheckBoxUseSSDY = new nqCheckBox();
            this.labelUseSSDX = new Label();
            this.labelUseSSDY = new Label();
            this.nqCheckBoxCreateInMakeReady = new nqCheckBox();
            this.lblCameraResolution_Value = new Label();
            this.cbxAutoMatrixBoundaryDetection = new nqCheckBox();
            this.cbxSteadyWasteSignal = new nqCheckBox();
            this.cbxAskToCreateAndShowPdfReport = new nqCheckBox();
            this.btnDumpQueues = new Button();
            this.btnPharmaSettings = new Button();
            this.cbxRollRenaming = new nqCheckBox();
            this.cbxSpliceOnRenameRoll = new nqCheckBox();
            this.txtSynchronizationPosition = new nqNumericTextBox();
            this.lblSyncOffset = new Label();
            this.cbxConfirmationRequired = new nqCheckBox();
            this.lblAutoSaveUnits = new Label();
            this.txtAutoSaveIntervalMinutes = new nqNumericTextBox();
            this.cbxAutoSaveRollmap = new nqCheckBox();
            this.btnAdditionalMeasures = new Button();
            this.cbxRollNumber = new nqCheckBox();
            this.lblBlobFilterThreads = new Label();
            this.txtBlobFilterThreads = new nqNumericTextBox();
            this.cbxCreateAutoWasteSignals = new nqCheckBox();
            this.btnSetInspectionActive = new Button();
            this.nqCheckBox_StoreCsvResultsForDefaultJob = new nqCheckBox();
            this.buttonTextInspectionSettings = new Button();
            this.lblMinSlowDownDistance = new Label();
            this.txtMinSlowDownDistance = new nqNumericTextBox();
            this.cbxShowDefectOnTarget = new nqCheckBox();
            this.lblReplacementPDF = new Label();
            this.cbxMultipleValidations = new nqCheckBox();
            this.panel_Gain = new Panel();
            this.cbxAllowPaddingChange = new nqCheckBox();
            this.btnExtendedSettings = new nqTextButton();
            this.lblExtendedSettings = new Label();
            this.panelFillLiveColor = new Panel();
            this.nqCheckBoxLiveFillColor = new nqCheckBox();
            this.colorDialog1 = new ColorDialog();
            this.panelGainVision = new Panel();
            this.numericTextBoxVisionGain = new nqNumericTextBox();
            this.labelDigitalGain = new Label();
            this.labelVisionGain = new Label();
            this.labelDigitalGainRange = new Label();
            this.panelWhiteBalance = new Panel();
            this.pictureBox4 = new PictureBox();
            this.pictureBox3 = new PictureBox();
            this.pictureBox2 = new PictureBox();
            this.pictureBox1 = new PictureBox();
            this.groupBoxCoarseRegistrationLimits = new GroupBox();
            this.labelHistoYLimitBottom = new Label();
            this.nqNumericTextBoxHistoYLimitBottom = new nqNumericTextBox();
            this.labelHistoYLimitTop = new Label();
            this.nqNumericTextBoxHistoYLimitTop = new nqNumericTextBox();
            this.chartBrakingCurve = new System.Windows.Forms.DataVisualization.Charting.Chart();
            this.butShowCalibration = new PictureBox();
            this.panelCurve = new Panel();
            this.butCalibrateCurve = new Button();
            this.buttonSaveCameraConfig = new Button();
            this.labelCoarseRegEnable = new Label();
            this.labelCoarseRegLimits = new Label();
            this.nqCheckBoxCoarseRegEnableX = new nqCheckBox();
            this.nqCheckBoxCoarseRegEnableY = new nqCheckBox();
            this.labelCoarseRegEnableX = new Label();
            this.labelCoarseRegEnableY = new Label();
            this.btnThreads = new Button();
            this.btnDigitalIOSettings = new Button();
            this.label1 = new Label();
            this.label8 = new Label();
            this.label7 = new Label();
            this.lblRewindHandling = new Label();
            this.cbxRewindHandling = new nqComboBox();
            this.cbAutoWaste = new nqComboBox();
            this.groupBox3 = new GroupBox();
            this.nqComboBoxEnhancedInspection = new nqComboBox();
            this.labelClearLabelInspection = new Label();
            this.cbxMirrorLaneNumbers = new nqCheckBox();
            this.cbxSingleLaneProcessing = new nqCheckBox();
            this.txtAutowasteSkipCount = new nqNumericTextBox();
            this.lblAutowasteSkipCount = new Label();
            this.btnSave = new nqTextButton();
            this.label9 = new Label();
            this.cbxAutoCreateReport = new nqCheckBox();
            this.cbOperator = new nqComboBox();
            this.btnManualArchiving = new nqTextButton();
            this.btnVerifyPDFCalibration = new Button();
            this.cbxUseInspectionActive = new nqCheckBox();
            this.tabQLinkNetCounter = new TabPage();
            this.gbxNetCounterAbsolute = new GroupBox();
            this.cbxNetCounterMode = new nqComboBox();
            this.lblNetCounterMode = new Label();
            this.gbxNetCounterRelative = new GroupBox();
            this.tbWasteLimitRelative = new nqNumericTextBox();
            this.label75 = new Label();
            this.tbGoodLimitRelative = new nqNumericTextBox();
            this.label76 = new Label();
            this.tbWasteLimitAbsolute = new nqNumericTextBox();
            this.label74 = new Label();
            this.tbGoodLimitAbsolute = new nqNumericTextBox();
            this.label10 = new Label();
            this.label78 = new Label();
            this.label77 = new Label();
            this.cbxSlitterNetCounterOrderLengthTotal = new nqCheckBox();
            this.cbxSlitterNetCounterOrderLabels = new nqCheckBox();
            this.cbxSlitterNetCounterOrderRepeats = new nqCheckBox();
            this.pNetCounterCountMode = new Panel();
            this.cbxSlitterNetCounterOrderDefectRate = new nqCheckBox();
            this.cbxSlitterNetCounterOrderLengthNet = new nqCheckBox();
            this.gbxSlitterLaneCounters = new GroupBox();
            this.groupBox6 = new GroupBox();
            this.cbxSlitterNetCounterLanesLengthNet = new nqCheckBox();
            this.cbxSlitterNetCounterLanesLabels = new nqCheckBox();
            this.cbxSlitterNetCounterLanesLengthTotal = new nqCheckBox();
            this.cbxSlitterNetCounterLanesDefects = new nqCheckBox();
            this.cbxSlitterNetCounterLanesDefectRate = new nqCheckBox();
            this.gbxSlitterOrderCounter = new GroupBox();
            this.gbxSlitterRollCounter = new GroupBox();
            this.cbxSlitterNetCounterRollRepeats = new nqCheckBox();
            this.cbxSlitterNetCounterRollLengthNet = new nqCheckBox();
            this.cbxSlitterNetCounterRollLabels = new nqCheckBox();
            this.cbxSlitterNetCounterRollLengthTotal = new nqCheckBox();
            this.cbxSlitterNetCounterRollDefectRate = new nqCheckBox();
            this.cbxSlitterNetCounterRollDefects = new nqCheckBox();
            this.gbxPressRollCounter = new GroupBox();
            this.cbxPressNetCounterRepeats = new nqCheckBox();
            this.cbxPressNetCounterLengthNet = new nqCheckBox();
            this.cbxPressNetCounterLabels = new nqCheckBox();
            this.cbxPressNetCounterLengthTotal = new nqCheckBox();
            this.cbxPressNetCounterDefectRate = new nqCheckBox();
            this.cbxPressNetCounterDefects = new nqCheckBox();
            this.lvLicenses = new ListView();
            this.chLicense = new ColumnHeader();
            this.chLicenseValidity = new ColumnHeader();
            this.btnDecreaseHeightCompensation = new nqTextButton();
            this.btnIncreaseHeightCompensation = new nqTextButton();
            this.tbxStripeTimeMin = new TextBox();
            this.textBox_stripeTimeAverage = new TextBox();
            this.tbxStripeTimeMax = new TextBox();
            this.tbxGUIFrameTimeMin = new TextBox();
            this.textBox_GUIFrameTimeAverage = new TextBox();
            this.tbxGUIFrameTimeMax = new TextBox();
            this.tbxHistogramTimeMin = new TextBox();
            this.textBox_histogramTimeAverage = new TextBox();
            this.tbxHistogramTimeMax = new TextBox();
            this.textBox_registrationFineTuningTimeMin = new TextBox();
            this.textBox_registrationFineTuningTimeAverage = new TextBox();
            this.textBox_registrationFineTuningTimeMax = new TextBox();
            this.textBox_InspectionMin = new TextBox();
            this.textBox_InspectionAverage = new TextBox();
            this.textBox_InspectionMax = new TextBox();
            this.tbxThreadFrametimeMin = new TextBox();
            this.textBox_threadFrametimeAverage = new TextBox();
            this.tbxThreadFrametimeMax = new TextBox();
            this.textBox_lineLagMin = new TextBox();
            this.textBox_lineLagAverage = new TextBox();
            this.textBox_lineLagMax = new TextBox();
            this.tbxFiMMBlurTimeMin = new TextBox();
            this.tbxFiMMBlurTimeAvg = new TextBox();
            this.tbxFiMMBlurTimeMax = new TextBox();
            this.tbxFiMMSplitTimeMin = new TextBox();
            this.tbxFiMMSplitTimeAvg = new TextBox();
            this.tbxFiMMSplitTimeMax = new TextBox();
            this.tbxFiMMMinMaxTimeMin = new TextBox();
            this.tbxFiMMMinMaxTimeAvg = new TextBox();
            this.tbxFiMMMinMaxTimeMax = new TextBox();
            this.tbxFiMMErodeTimeMin = new TextBox();
            this.tbxFiMMErodeTimeAvg = new TextBox();
            this.tbxFiMMErodeTimeMax = new TextBox();
            this.tbxFiMMDilateTimeMin = new TextBox();
            this.tbxFiMMDilateTimeAvg = new TextBox();
            this.tbxFiMMDilateTimeMax = new TextBox();
            this.tbxFiMMSumTimeMin = new TextBox();
            this.tbxFiMMSumTimeAvg = new TextBox();
            this.tbxFiMMSumTimeMax = new TextBox();
            this.tbxFiDDCompareTimeMin = new TextBox();
            this.tbxFiDDCompareTimeAvg = new TextBox();
            this.tbxFiDDCompareTimeMax = new TextBox();
            this.tbxFiDDMorphTimeMin = new TextBox();
            this.tbxFiDDMorphTimeAvg = new TextBox();
            this.tbxFiDDMorphTimeMax = new TextBox();
            this.tbxFiDDLaneMaskTimeMin = new TextBox();
            this.tbxFiDDLaneMaskTimeAvg = new TextBox();
            this.tbxFiDDLaneMaskTimeMax = new TextBox();
            this.tbxFiDDBlobFilterTimeMin = new TextBox();
            this.tbxFiDDBlobFilterTimeAvg = new TextBox();
            this.tbxFiDDBlobFilterTimeMax = new TextBox();
            this.tbxFiDDErrorAssignTimeMin = new TextBox();
            this.tbxFiDDErrorAssignTimeAvg = new TextBox();
            this.tbxFiDDErrorAssignTimeMax = new TextBox();
            this.tbxFiDDSumTimeMin = new TextBox();
            this.tbxFiDDSumTimeAvg = new TextBox();
            this.tbxFiDDSumTimeMax = new TextBox();
            this.UCFITimingDetails1 = new nqFITimingDetails();
            this.nqCheckBox_RepeatInspection = new nqCheckBox();
            ((ISupportInitialize)this.nqNumericTextBox_TraversingCameraSyncLed0Y).BeginInit();
            ((ISupportInitialize)this.nqNumericTextBox_TraversingCameraSyncLed0X).BeginInit();
            ((ISupportInitialize)this.nqNumericTextBox_TraversingCameraSyncLed1Y).BeginInit();
            ((ISupportInitialize)this.nqNumericTextBox_TraversingCameraSyncLed1X).BeginInit();
            ((ISupportInitialize)this.nqNumericTextBox_TraversingCameraSyncLed2Y).BeginInit();
            ((ISupportInitialize)this.nqNumericTextBox_TraversingCameraSyncLed2X).BeginInit();
            ((ISupportInitialize)this.nqNumericTextBox_TraversingCameraSyncLed3Y).BeginInit();
            ((ISupportInitialize)this.nqNumericTextBox_TraversingCameraSyncLed3X).BeginInit();
            ((ISupportInitialize)this.nqNumericUpDown_NumberOfMissingTriggerAsEmergencyError).BeginInit();
            ((ISupportInitialize)this.chartBrakingCurve).BeginInit();
            this.SuspendLayout();
            this.tabSettings.Controls.AddRange(new Control[] {
            this.tabConfiguration1,
            this.tabConfiguration2,
            this.tabLicense,
            this.tabLRInspection,
            this.tabHRInspection,
            this.tabZoneProcessing,
            this.tabPdfPage,
            this.tabPlacement,
            this.tabQLink,
            this.tabQLinkNetCounter,
            this.tabQLinkRewinder,
            this.tabReport,
            this.tabRollMapConfiguration,
            this.tabSnapshotRecording,
            this.tabTraversingCamera1,
            this.tabTraversingCamera2,
            this.tabDistanceMonitoring,
            this.tabDiagnosis,
            this.tabLog,
            this.tabDebug,
            this.tabTCDebug,
            this.tabWorkflowDebug,
            this.tabFilmRecorder,
            this.tabDMDebug});
            this.tabSettings.Dock = DockStyle.Fill;
            this.tabSettings.Selected += this.tabSettings_Selected;
            this.tabConfiguration1.Controls.AddRange(new Control[] {
            this.nqNumericTextBox_StripeOffset,
            this.nqNumericTextBox_LeftPadding,
            this.lbxCameraInfo,
            this.lblCameraInfo,
            this.nqCheckBox_EnableUpDownMirror_norm,
            this.nqCheckBox_EnableLeftRightMirror_norm,
            this.nqNumericTextBox_PhysicalStripeHeight,
            this.label_StripeParameters,
            this.nqNumericTextBox_RightPadding,
            this.tbxWidth,
            this.lblStripeHeight,
            this.tbxStripeHeight,
            this.nqCheckBox_SoftwareTriggerForStripeCamerasEnabled,
            this.cmbxEdgeEnhancement,
            this.nqNumericTextBox_WebMovement,
            this.lblWebMovement,
            this.lblEdgeEnhancement,
            this.lblEncodderOffset,
            this.lblStripeOffset,
            this.lblCameraResolution,
            this.lblPhysicalStripeHeight,
            this.nqNumericTextBox_EncoderOffset,
            this.nqCheckBox_InvertEncoderDirection_norm,
            this.nqCheckBox_RotateLiveImage_norm,
            this.nqComboBox_ScanModeInspection,
            this.lblScanMode,
            this.label_CameraSerialNo,
            this.label_CameraID,
            this.label_CameraSelection,
            this.nqComboBox_CameraID,
            this.nqComboBox_NumberOfFeeds,
            this.lblNumberOfFeeds,
            this.label_CameraPhysicalStripeHeight_mm,
            this.label_GlobalStripeOffset,
            this.nqNumericTextBox_GlobalStripeOffset,
            this.label_BayerFilter,
            this.label_StrobeMode,
            this.nqComboBox_BayerFilter,
            this.nqComboBox_StrobeMode,
            this.lblHeightCompensationFactor,
            this.nqNumericTextBox_HeightCompensationFactor,
            this.label2,
            this.nqNumericTextBox_SoftwareTriggerMaxFPS,
            this.label_WebMovementMax,
            this.label46,
            this.nqCheckBox_MissingTriggerDetection,
            this.panel6,
            this.panel7,
            this.nqCheckBox_InvertEncoderDirection_alt1,
            this.nqCheckBox_RotateLiveImage_alt1,
            this.nqCheckBox_EnableUpDownMirror_alt1,
            this.nqCheckBox_EnableLeftRightMirror_alt1,
            this.nqCheckBox_HasAlt1WebViewing,
            this.lblInverEncoderDirection,
            this.lblRotateLiveImage,
            this.lblMirrorUpDown,
            this.lblMirrorLeftRight,
            this.label52,
            this.label53,
            this.label54,
            this.label55,
            this.nqNumericTextBox_BlackLevelOffset,
            this.label_BlackLevelOffset,
            this.label58,
            this.nqCheckBox_BlackLevelAuto,
            this.label_BlackLevelDefaultOffset,
            this.panel_Saturation,
            this.labelCameraSerialNo,
            this.groupBox_CameraAoi,
            this.lblCameraResolution_Value,
            this.panel_Gain,
            this.cbxAllowPaddingChange,
            this.panelWhiteBalance,
            this.buttonSaveCameraConfig,
            this.btnDecreaseHeightCompensation,
            this.btnIncreaseHeightCompensation,
            this.nqCheckBox_RepeatInspection});
            this.tabConfiguration1.AutoScroll = true;
            this.tabConfiguration1.Text = "Configuration 1";
            this.tabConfiguration2.Controls.AddRange(new Control[] {
            this.buttonSettingBackupRestore,
            this.labelSettingBackupRestore,
            this.lblRegistrationControl,
            this.nqComboBox_Language,
            this.lblLanguage,
            this.nqCheckBox_RegistrationFineTuning,
            this.lblDefectAccumulation,
            this.nqNumericTextBox_DefectAccumulation,
            this.nqCheckBox24V8,
            this.nqCheckBoxInspectionFeatureSaveDebugImages,
            this.nqCheckBox_ShowCameraTemperature,
            this.groupBox_OverloadHandler,
            this.nqCheckBox_StoreCsvResultsForDefaultJob,
            this.btnExtendedSettings,
            this.lblExtendedSettings,
            this.panelFillLiveColor,
            this.nqCheckBoxLiveFillColor});
            this.tabConfiguration2.AutoScroll = true;
            this.tabConfiguration2.Text = "Configuration 2";
            this.tabLicense.Controls.AddRange(new Control[] {
            this.labelLicenseID,
            this.lvLicenses});
            this.tabLicense.AutoScroll = true;
            this.tabLicense.Text = "License";
            this.tabLRInspection.Controls.AddRange(new Control[] {
            this.gbxLRDefectSize,
            this.gbxLRColorTolerance,
            this.gbxLRLightTolerance,
            this.nqCheckBox_CoarseInspectionEdgeTolerantMode,
            this.nqCheckBox_FineInspectionEdgeTolerantMode});
            this.tabLRInspection.AutoScroll = true;
            this.tabLRInspection.Text = "LR inspection";
            this.tabHRInspection.Controls.AddRange(new Control[] {
            this.gbxHRDefectSize,
            this.gbxHRColorTolerance,
            this.gbxHRLightTolerance,
            this.lblHRRedTol,
            this.lblHRGreenTol,
            this.lblHRBlueTol,
            this.lblHRRedCol,
            this.lblHRGreenCol,
            this.lblHRBlueCol,
            this.gbxHRDefectProcessing,
            this.nqNumericTextBox_HROpenLoops,
            this.lblHROpenLoops,
            this.nqNumericTextBox_HROpenNeighbourhood,
            this.lblHROpenNeighborhood,
            this.nqNumericTextBox_HRSnowLoops,
            this.lblHRSnowLoops,
            this.nqNumericTextBox_HRSnowNeighbourhood,
            this.lblHRSnowNeighborhood});
            this.tabHRInspection.AutoScroll = true;
            this.tabHRInspection.Text = "HR inspection";
            this.tabZoneProcessing.Controls.AddRange(new Control[] {
            this.gbxHRDefectSizeMatrix,
            this.nqNumericTextBox_MinimumDensityInPercentMatrix,
            this.label_MinimumDensityInPercentMatrix,
            this.gbxHRDefectSizeSecondary,
            this.nqNumericTextBox_MinimumDensityInPercentSecondary,
            this.label_MinimumDensityInPercentSecondary,
            this.groupBox_AutoMatrixDetection,
            this.groupBox_MagicWandTool,
            this.nqComboBox1,
            this.groupBox1,
            this.groupBox_WasteConfig,
            this.lblTeachDilation,
            this.txtTeachDilation,
            this.cbxTeaching,
            this.groupBox_SizeClassification,
            this.groupBox2,
            this.cbxDefectAreas,
            this.txtController,
            this.nqCheckBoxUseSSDX,
            this.labelUseSquares,
            this.nqCheckBoxUseSSDY,
            this.labelUseSSDX,
            this.labelUseSSDY,
            this.btnAdditionalMeasures,
            this.lblBlobFilterThreads,
            this.txtBlobFilterThreads,
            this.groupBox3});
            this.tabZoneProcessing.AutoScroll = true;
            this.tabZoneProcessing.Text = "Zone processing";
            this.tabPdfPage.Controls.AddRange(new Control[] {
            this.cbxPdfCompareOnInspectionStart,
            this.cbxPdfComparisonRequiredBeforeInspection,
            this.cbxPdfConfirmation,
            this.txtPdfDirectory,
            this.lblPdfDirectory,
            this.txtPdfBarcodeFormat,
            this.lblPdfBarcodeFormat,
            this.cbxPdfLoadFromBarcode,
            this.txtPdfBarcodeSubstitution,
            this.lblPdfSubstitution,
            this.txtPdfBarcodeResult,
            this.lblPdfBarcodeResult,
            this.txtPdfFBarcodeSample,
            this.lblPdfBarcodeSample,
            this.cbxPdfUseBarcodeReader,
            this.cbxConfirmationRequired,
            this.lblReplacementPDF,
            this.cbxMultipleValidations,
            this.btnVerifyPDFCalibration});
            this.tabPdfPage.AutoScroll = true;
            this.tabPdfPage.Text = "PDF";
            this.tabPlacement.Controls.AddRange(new Control[] {
            this.lblPlacementSettings,
            this.butSetDefectOutput,
            this.lblBinarySignals,
            this.butSetSlowDownOutput,
            this.butSetFinalStopOutput,
            this.gbxPlacementControl,
            this.panel_DefectSignalAndRewinderControl,
            this.panel_UseDefectSignalForAlarm,
            this.nqCheckBoxUseGraphicalQueue,
            this.panel_PlacementDefectMode,
            this.groupBoxRollManagement,
            this.groupBoxWasteDetection,
            this.btnDumpQueues,
            this.btnPharmaSettings,
            this.btnSetInspectionActive,
            this.cbxShowDefectOnTarget,
            this.groupBoxCoarseRegistrationLimits,
            this.butShowCalibration,
            this.panelCurve,
            this.btnDigitalIOSettings,
            this.lblRewindHandling,
            this.cbxRewindHandling,
            this.cbxUseInspectionActive});
            this.tabPlacement.AutoScroll = true;
            this.tabPlacement.Text = "Placement";
            this.tabQLink.Controls.AddRange(new Control[] {
            this.elementHost,
            this.nqCheckBoxRollInfoInputModeBarcode,
            this.elementHost3,
            this.panelQLink,
            this.nqCheckBoxRollInfoInputModeText,
            this.nqCheckBoxUseJobsManagement,
            this.nqCheckBoxGroupingEnabled,
            this.nqCheckBoxFilterEnabled,
            this.cbxRollRenaming,
            this.cbxSpliceOnRenameRoll,
            this.cbxRollNumber});
            this.tabQLink.AutoScroll = true;
            this.tabQLink.Text = "QLink";
            this.tabQLinkNetCounter.Controls.AddRange(new Control[] {
            this.gbxNetCounterAbsolute,
            this.gbxNetCounterRelative,
            this.label78,
            this.label77,
            this.pNetCounterCountMode,
            this.gbxSlitterLaneCounters,
            this.groupBox6,
            this.gbxSlitterOrderCounter,
            this.gbxSlitterRollCounter,
            this.gbxPressRollCounter});
            this.tabQLinkNetCounter.AutoScroll = true;
            this.tabQLinkNetCounter.Text = "QLink net counter";
            this.tabQLinkRewinder.Controls.AddRange(new Control[] {
            this.gbxRewinderRollmap,
            this.nqCheckBox_LoadInverted,
            this.gbxRewinderPlacement_Enhanced,
            this.nqCheckBoxStopForInspection,
            this.nqCheckBox_ShowWasteMarker,
            this.cbxSteadyWasteSignal,
            this.txtSynchronizationPosition,
            this.lblSyncOffset,
            this.cbxCreateAutoWasteSignals,
            this.cbxMirrorLaneNumbers,
            this.cbxSingleLaneProcessing});
            this.tabQLinkRewinder.AutoScroll = true;
            this.tabQLinkRewinder.Text = "QLink rewinder";
            this.tabReport.Controls.AddRange(new Control[] {
            this.label_CompanyName,
            this.nqTextButton_CompanyLogoFilePathBrowse,
            this.label_CompanyLogo,
            this.textBox_AddressLine3,
            this.label_AddressLine3,
            this.textBox_AddressLine2,
            this.label_AddressLine2,
            this.textBox_AddressLine1,
            this.label_AddressLine1,
            this.textBox_CompanyName,
            this.label_LastOperator,
            this.textBox_MachineNumber,
            this.label_MachineNumber,
            this.label_Customer1,
            this.label_Project2,
            this.label_Project1,
            this.label_SystemSN2,
            this.label_SystemSN1,
            this.label_Customer2,
            this.pictureBox_CompanyLogo,
            this.txtPdfReportDirectory,
            this.lblPdfReportDirectory,
            this.nqComboBoxPdfReportDefectSize,
            this.label70,
            this.nqCheckBoxGroupByJobName,
            this.cbxTakeLastReportName,
            this.nqCheckBoxCreateInMakeReady,
            this.cbxAskToCreateAndShowPdfReport,
            this.label9,
            this.cbxAutoCreateReport,
            this.cbOperator});
            this.tabReport.AutoScroll = true;
            this.tabReport.Text = "Report";
            this.tabRollMapConfiguration.Controls.AddRange(new Control[] {
            this.label_RollMapConfiguration,
            this.label_RollMap_Direction,
            this.label_RollMap_LaneArrangement,
            this.nqComboBox_RollMapLaneArrangement,
            this.nqComboBox_RollMapDirection,
            this.nqCheckBox_RollMap_HideWebDisplacement,
            this.nqNumericTextBox_RollMap_MinimumVisualDefectSize,
            this.label_RollMap_MinimumVisualDefectSize,
            this.nqNumericTextBox_Waste_SampleDistance,
            this.nqNumericTextBox_Waste_ActivationCount,
            this.label_Waste_SampleDistance,
            this.label_Waste_ActivationCount,
            this.nqNumericTextBox_RollMap_MinimumUpdateInterval,
            this.label_RollMap_MinimumUpdateInterval,
            this.cbStoreSamples,
            this.nqCheckBox_IconizeOnInspectionOff,
            this.lblAutoSaveUnits,
            this.txtAutoSaveIntervalMinutes,
            this.cbxAutoSaveRollmap,
            this.cbAutoWaste,
            this.txtAutowasteSkipCount,
            this.lblAutowasteSkipCount});
            this.tabRollMapConfiguration.AutoScroll = true;
            this.tabRollMapConfiguration.Text = "Roll map";
            this.tabSnapshotRecording.Controls.AddRange(new Control[] {
            this.label_SnapshotRecordingConfiguration,
            this.nqNumericTextBox_SnapshotRecording_Distance,
            this.textBox_SnapshotRecording_Destination,
            this.label_SnapshotRecording_Distance,
            this.label_SnapshotRecording_Destination,
            this.label_SnapshotRecording_Unit,
            this.nqComboBox_SnapshotRecording_ImageFileFormat,
            this.label_SnapshotRecording_ImageFileFormat});
            this.tabSnapshotRecording.AutoScroll = true;
            this.tabSnapshotRecording.Text = "Snapshot recording";
            this.tabTraversingCamera1.Controls.AddRange(new Control[] {
            this.label_TraversingCameraCameraSerialNo,
            this.label_TraversingCameraCameraResolution_mm,
            this.label_TraversingCameraLengthOfTraverse_mm,
            this.label_TraversingCameraMaxPositionX,
            this.nqTextButton_TraversingCameraCalibrate,
            this.textBox_TraversingCameraMaxPositionX,
            this.textBox_TraversingCameraLengthOfTraverse_mm,
            this.nqNumericTextBox_TraversingCameraCameraResolution_mm,
            this.label_TraversingCameraCameraSelection,
            this.label_TraversingCameraCalibration,
            this.nqNumericTextBox_TraversingCameraFieldOfViewWidth_mm,
            this.label_TraversingCameraFieldOfViewWidth_mm,
            this.nqNumericTextBox_TraversingCameraFieldOfViewHeight_mm,
            this.label_TraversingCameraFieldOfViewHeight_mm,
            this.nqNumericTextBox_TraversingCameraWindowWPFMaxFps,
            this.label_TraversingCameraWindowWPFMaxFps,
            this.nqNumericTextBox_TraversingCameraTraverseResolution_mm,
            this.label_TraversingCameraTraverseResolution_mm,
            this.nqCheckBox_TraversingCameraSoftwareTriggerEnabled,
            this.nqCheckBox_TraversingCameraUpDownMirror_norm,
            this.nqCheckBox_TraversingCameraLeftRightMirror_norm,
            this.nqCheckBox_TraversingCameraAndStripeCamerasHaveOppositeMechanicalYOrientations_norm,
            this.nqCheckBox_TraversingCameraAndStripeCamerasHaveOppositeMechanicalXOrientations_norm,
            this.label3,
            this.nqNumericTextBox_TraversingCameraTriggerOffset,
            this.butSetTraversingCameraTriggerOffset,
            this.label_traversingCameraBayerFilter,
            this.nqComboBox_TraversingCameraBayerFilter,
            this.label11,
            this.nqComboBox_TraversingCameraEdgeEnhancement,
            this.nqCheckBox_TraversingCameraAndStripeCamerasHaveOppositeMechanicalXOrientations_alt1,
            this.nqCheckBox_TraversingCameraAndStripeCamerasHaveOppositeMechanicalYOrientations_alt1,
            this.nqCheckBox_TraversingCameraUpDownMirror_alt1,
            this.nqCheckBox_TraversingCameraLeftRightMirror_alt1,
            this.label_EVRegistration,
            this.nqNumericTextBox_EVRegistrationProportional,
            this.label60,
            this.cbxCombineStripes,
            this.label_GlobalStripeOffsetTC2,
            this.nqNumericTextBox_GlobalStripeOffsetTC2,
            this.nqComboBox_ScanModeInspectionTC2,
            this.label_ScanModeTC2,
            this.label_StripeParametersTC2,
            this.nqCheckBox_TraversingCameraUseSensor,
            this.labelTraversingCameraSerialNo});
            this.tabTraversingCamera1.AutoScroll = true;
            this.tabTraversingCamera1.Text = "Traversing camera 1";
            this.tabTraversingCamera2.Controls.AddRange(new Control[] {
            this.label1_TraversingCameraColorSaturationV,
            this.label1_TraversingCameraColorSaturationU,
            this.nqNumericTextBox_TraversingCameraColorSaturationV,
            this.nqNumericTextBox_TraversingCameraColorSaturationU,
            this.panel_TraversingCameraSearchSyncLeds,
            this.label_TraversingCameraImageStabilizationRegistrationYAndQuality,
            this.textBox_TraversingCameraImageStabilizationRegistrationY,
            this.textBox_TraversingCameraImageStabilizationRegistrationQuality,
            this.panel1,
            this.nqTextButton_TraversingCameraStartPositionCalibration,
            this.label45,
            this.label_TraversingCameraColorSaturation,
            this.label_TraversingCameraReferenceImageUpdateInterval,
            this.nqNumericTextBox_TraversingCameraReferenceImageUpdateInterval,
            this.label_TraversingCameraReferenceImage});
            this.tabTraversingCamera2.AutoScroll = true;
            this.tabTraversingCamera2.Text = "Traversing camera 2";
            this.tabDistanceMonitoring.Controls.AddRange(new Control[] {
            this.labelDistanceMonitoringMaxNumberOfZones,
            this.nqNumericTextBoxDistanceMonitoringMaxNumberOfZones,
            this.labelMaximumNumberOfPixelsPerProcessingLine,
            this.nqNumericTextBoxDistanceMonitoringMaximumNumberOfPixelsPerProcessingLine,
            this.labelDistanceMonitoringMaximumNumberOfLines,
            this.nqNumericTextBoxDistanceMonitoringMaximumNumberOfLines,
            this.labelDistanceMonitoringInitialNumberOfProcessingLinesPerMeasurement,
            this.nqNumericTextBoxDistanceMonitoringInitialNumberOfProcessingLinesPerMeasurement,
            this.labelDistanceMonitoringInitialNumberOfPixelsPerProcessingLine,
            this.nqNumericTextBoxDistanceMonitoringInitialNumberOfPixelsPerProcessingLine,
            this.labelDistanceMonitoringMinimumGradientPerEdgePixel,
            this.nqNumericTextBoxDistanceMonitoringMinimumGradientPerEdgePixel,
            this.nqComboBoxDistanceMonitoringFilter,
            this.labelDistanceMonitoringFilter,
            this.labelDistanceMonitoringProcessingAreaTransparency,
            this.nqNumericTextBoxDistanceMonitoringProcessingAreaTransparency,
            this.nqComboBoxDistanceMonitoringProcessingAreaColor,
            this.labelDistanceMonitoringProcessingAreaColor,
            this.label51,
            this.labelDistanceMonitoringWarningOnSampleRateChange,
            this.groupBox_IconBasedMeasurement});
            this.tabDistanceMonitoring.AutoScroll = true;
            this.tabDistanceMonitoring.Text = "Distance monitoring";
            this.tabDiagnosis.Controls.AddRange(new Control[] {
            this.butCatchLiveAverageImage,
            this.lblRegistration,
            this.tbxRegistrationY,
            this.tbxRegistrationX,
            this.butLiveAverageImage,
            this.textBox_RegistrationFineTuningY,
            this.textBox_RegistrationFineTuningX,
            this.textBox_FineRegistrationPrecision,
            this.lblAvailableInstructions1,
            this.lblAvailableInstructions2,
            this.lblInstructions,
            this.nqCheckBox_UseAvx2,
            this.lblAvailableCoresThreads,
            this.tbxAvailableCoresThreads,
            this.label62,
            this.nqComboBox2,
            this.btnThreads,
            this.tbxStripeTimeMin,
            this.textBox_stripeTimeAverage,
            this.tbxStripeTimeMax,
            this.tbxGUIFrameTimeMin,
            this.textBox_GUIFrameTimeAverage,
            this.tbxGUIFrameTimeMax,
            this.tbxHistogramTimeMin,
            this.textBox_histogramTimeAverage,
            this.tbxHistogramTimeMax,
            this.textBox_registrationFineTuningTimeMin,
            this.textBox_registrationFineTuningTimeAverage,
            this.textBox_registrationFineTuningTimeMax,
            this.textBox_InspectionMin,
            this.textBox_InspectionAverage,
            this.textBox_InspectionMax,
            this.tbxThreadFrametimeMin,
            this.textBox_threadFrametimeAverage,
            this.tbxThreadFrametimeMax,
            this.textBox_lineLagMin,
            this.textBox_lineLagAverage,
            this.textBox_lineLagMax,
            this.tbxFiMMBlurTimeMin,
            this.tbxFiMMBlurTimeAvg,
            this.tbxFiMMBlurTimeMax,
            this.tbxFiMMSplitTimeMin,
            this.tbxFiMMSplitTimeAvg,
            this.tbxFiMMSplitTimeMax,
            this.tbxFiMMMinMaxTimeMin,
            this.tbxFiMMMinMaxTimeAvg,
            this.tbxFiMMMinMaxTimeMax,
            this.tbxFiMMErodeTimeMin,
            this.tbxFiMMErodeTimeAvg,
            this.tbxFiMMErodeTimeMax,
            this.tbxFiMMDilateTimeMin,
            this.tbxFiMMDilateTimeAvg,
            this.tbxFiMMDilateTimeMax,
            this.tbxFiMMSumTimeMin,
            this.tbxFiMMSumTimeAvg,
            this.tbxFiMMSumTimeMax,
            this.tbxFiDDCompareTimeMin,
            this.tbxFiDDCompareTimeAvg,
            this.tbxFiDDCompareTimeMax,
            this.tbxFiDDMorphTimeMin,
            this.tbxFiDDMorphTimeAvg,
            this.tbxFiDDMorphTimeMax,
            this.tbxFiDDLaneMaskTimeMin,
            this.tbxFiDDLaneMaskTimeAvg,
            this.tbxFiDDLaneMaskTimeMax,
            this.tbxFiDDBlobFilterTimeMin,
            this.tbxFiDDBlobFilterTimeAvg,
            this.tbxFiDDBlobFilterTimeMax,
            this.tbxFiDDErrorAssignTimeMin,
            this.tbxFiDDErrorAssignTimeAvg,
            this.tbxFiDDErrorAssignTimeMax,
            this.tbxFiDDSumTimeMin,
            this.tbxFiDDSumTimeAvg,
            this.tbxFiDDSumTimeMax,
            this.UCFITimingDetails1});
            this.tabDiagnosis.AutoScroll = true;
            this.tabDiagnosis.Text = "Diagnosis";
            this.tabLog.Controls.AddRange(new Control[] {
            this.butStopLog,
            this.butStartLog,
            this.butEmpty,
            this.lstDebug,
            this.butWriteFile});
            this.tabLog.AutoScroll = true;
            this.tabLog.Text = "Log";
            this.tabDebug.Controls.Add(this.UCDebug);
            this.tabDebug.AutoScroll = true;
            this.tabDebug.Text = "Debug";
            this.tabTCDebug.Controls.AddRange(new Control[] {
            this.btnTCDebugRefresh,
            this.panel2,
            this.label13,
            this.label14,
            this.label12,
            this.label_HardwareFullResolution,
            this.label17,
            this.label16,
            this.label18,
            this.lbl_Bit4,
            this.lbl_Bit3,
            this.lbl_Bit2,
            this.lbl_Bit1,
            this.lbl_Bit0,
            this.label27,
            this.label25,
            this.label23,
            this.label21,
            this.label19,
            this.nqCheckBox_TraverseI2C_Write,
            this.nqCheckBox_TraverseI2C_Read,
            this.nqCheckBox_MasterI2C_Write,
            this.nqCheckBox_MasterI2C_Read,
            this.label24,
            this.label22,
            this.lbl_I2C_Write,
            this.lbl_I2C_Read,
            this.panel3,
            this.label26,
            this.label36,
            this.label35,
            this.label34,
            this.label33,
            this.label32,
            this.label31,
            this.label30,
            this.label44,
            this.label43,
            this.label42,
            this.label41,
            this.label40,
            this.label39,
            this.label38,
            this.label37,
            this.label29,
            this.label28,
            this.nqCheckBox_LEDWarn,
            this.nqCheckBox_SoundModeOn});
            this.tabTCDebug.AutoScroll = true;
            this.tabTCDebug.Text = "TC debug";
            this.tabWorkflowDebug.Controls.AddRange(new Control[] {
            this.lblWonLabelsByAcceptedErrors,
            this.lblWorkflowCounters,
            this.lblLostLabelsInWasteSpace,
            this.lblTotalLostWonLabels,
            this.tbxAbsoluteWonLabelsByAcceptedErrors,
            this.tbxAbsoluteTotalLostWonLabels,
            this.tbxAbsoluteLostLabelsInWasteSpace,
            this.btnWorkflowDebugRefresh});
            this.tabWorkflowDebug.AutoScroll = true;
            this.tabWorkflowDebug.Text = "Workflow debug";
            this.tabFilmRecorder.Controls.AddRange(new Control[] {
            this.panel4,
            this.label_RecorderMode,
            this.nqComboBox_RecorderMode,
            this.label71,
            this.nqNumericTextBox_RecordNumRepeats});
            this.tabFilmRecorder.AutoScroll = true;
            this.tabFilmRecorder.Text = "Film recorder";
            this.tabDMDebug.Controls.AddRange(new Control[] {
            this.nqCheckBoxDMDebugDisableMeasurement,
            this.nqCheckBoxDMDebugHideResults,
            this.nqCheckBoxDMDebugDisableInspection,
            this.nqCheckBoxShowGrayValueProfileInEditor,
            this.nqComboBoxDistanceMonitoringProtocolEntryFrequency,
            this.labelDistanceMonitoringProtocolEntryFrequency,
            this.nqComboBoxDistanceMonitoringSkipMeasurements,
            this.labelDistanceMonitoringSkipMeasurements});
            this.tabDMDebug.AutoScroll = true;
            this.tabDMDebug.Text = "DM debug";
            this.butRetMain.Dock = DockStyle.Bottom;
            this.butRetMain.Text = "Back to main window";
            this.butRetMain.Click += this.butRetMain_Click;
            this.nqNumericTextBox_StripeOffset.Location = new Point(169, 8);
            this.nqNumericTextBox_StripeOffset.ValueChanged += this.nqNumericTextBox_StripeOffset_ValueChanged;
            this.nqNumericTextBox_LeftPadding.Location = new Point(10, 32);
            this.nqNumericTextBox_LeftPadding.ValueChanged += this.nqNumericTextBox_LeftPadding_ValueChanged;
            this.buttonSettingBackupRestore.Location = new Point(10, 8);
            this.buttonSettingBackupRestore.Size = new Size(177, 30);
            this.buttonSettingBackupRestore.Text = "Setting backup restore";
            this.buttonSettingBackupRestore.Click += this.butFactoryDefaultsLoad_Click;
            this.labelSettingBackupRestore.AutoSize = true;
            this.labelSettingBackupRestore.Location = new Point(10, 44);
            this.labelSettingBackupRestore.Text = "Setting backup restore";
            this.lbxCameraInfo.Location = new Point(10, 58);
            this.lbxCameraInfo.Size = new Size(520, 200);
            this.lblCameraInfo.AutoSize = true;
            this.lblCameraInfo.Location = new Point(10, 264);
            this.lblCameraInfo.Text = "Camera info";
            this.butStopLog.Location = new Point(10, 8);
            this.butStopLog.Size = new Size(100, 30);
            this.butStopLog.Text = "Stop log";
            this.butStopLog.Click += this.butStopLog_Click;
            this.butStartLog.Location = new Point(10, 44);
            this.butStartLog.Size = new Size(100, 30);
            this.butStartLog.Text = "Start log";
            this.butStartLog.Click += this.butStartLog_Click;
            this.butEmpty.Location = new Point(10, 80);
            this.butEmpty.Size = new Size(100, 30);
            this.butEmpty.Text = "Empty";
            this.butEmpty.Click += this.butEmpty_Click;
            this.lstDebug.Location = new Point(10, 116);
            this.lstDebug.Size = new Size(520, 200);
            this.butWriteFile.Location = new Point(10, 322);
            this.butWriteFile.Size = new Size(100, 30);
            this.butWriteFile.Text = "Write file";
            this.butWriteFile.Click += this.butWriteFile_Click;
            this.nqCheckBox_EnableUpDownMirror_norm.AutoSize = true;
            this.nqCheckBox_EnableUpDownMirror_norm.Location = new Point(10, 287);
            this.nqCheckBox_EnableUpDownMirror_norm.Text = "Enable up down mirror (normal view)";
            this.nqCheckBox_EnableUpDownMirror_norm.CheckedChanged += this.nqCheckBox_EnableUpDownMirror_CheckedChanged_norm;
            this.nqCheckBox_EnableLeftRightMirror_norm.AutoSize = true;
            this.nqCheckBox_EnableLeftRightMirror_norm.Location = new Point(10, 317);
            this.nqCheckBox_EnableLeftRightMirror_norm.Text = "Enable left right mirror (normal view)";
            this.nqCheckBox_EnableLeftRightMirror_norm.CheckedChanged += this.nqCheckBox_EnableLeftRightMirror_CheckedChanged_norm;
            this.nqNumericTextBox_PhysicalStripeHeight.Location = new Point(169, 347);
            this.nqNumericTextBox_PhysicalStripeHeight.ValueType = nqValueType.Double;
            this.nqNumericTextBox_PhysicalStripeHeight.ValueChanged += this.nqNumericTextBox_PhysicalStripeHeight_ValueChanged;
            this.label_StripeParameters.AutoSize = true;
            this.label_StripeParameters.Location = new Point(10, 371);
            this.label_StripeParameters.Text = "Stripe parameters";
            this.nqNumericTextBox_BlueCorr.Location = new Point(4, 8);
            this.nqNumericTextBox_BlueCorr.ValueChanged += this.nqNumericTextBox_BlueCorr_ValueChanged;
            this.nqNumericTextBox_GreenCorr.Location = new Point(4, 34);
            this.nqNumericTextBox_GreenCorr.ValueChanged += this.nqNumericTextBox_GreenCorr_ValueChanged;
            this.nqNumericTextBox_RedCorr.Location = new Point(4, 60);
            this.nqNumericTextBox_RedCorr.ValueChanged += this.nqNumericTextBox_RedCorr_ValueChanged;
            this.nqCheckBox_EnableWhiteBalance.AutoSize = true;
            this.nqCheckBox_EnableWhiteBalance.Location = new Point(4, 86);
            this.nqCheckBox_EnableWhiteBalance.Text = "Enable white balance";
            this.nqCheckBox_EnableWhiteBalance.CheckedChanged += this.nqCheckBox_EnableWhiteBalance_CheckedChanged;
            this.butCatchLiveAverageImage.Location = new Point(10, 8);
            this.butCatchLiveAverageImage.Size = new Size(190, 30);
            this.butCatchLiveAverageImage.Text = "Catch live average image";
            this.butCatchLiveAverageImage.Click += this.butCatchLiveAverageImage_Click;
            this.lblRegistration.AutoSize = true;
            this.lblRegistration.Location = new Point(10, 47);
            this.lblRegistration.Text = "Registration";
            this.tbxRegistrationY.Location = new Point(175, 44);
            this.tbxRegistrationY.Width = 150;
            this.tbxRegistrationX.Location = new Point(10, 68);
            this.tbxRegistrationX.Width = 150;
            this.butLiveAverageImage.Location = new Point(10, 94);
            this.butLiveAverageImage.Size = new Size(150, 30);
            this.butLiveAverageImage.Text = "Live average image";
            this.butLiveAverageImage.Click += this.butLiveAverageImage_Click;
            this.nqNumericTextBox_GridY.Location = new Point(136, 22);
            this.nqNumericTextBox_GridY.ValueChanged += this.nqNumericTextBox_GridY_ValueChanged;
            this.lblGridY.AutoSize = true;
            this.lblGridY.Location = new Point(10, 25);
            this.lblGridY.Text = "Grid y";
            this.nqNumericTextBox_LightTolRed.Location = new Point(10, 22);
            this.nqNumericTextBox_LightTolRed.ValueType = nqValueType.Double;
            this.nqNumericTextBox_LightTolRed.ValueChanged += this.nqNumericTextBox_LightTolRed_ValueChanged;
            this.nqNumericTextBox_GridX.Location = new Point(136, 46);
            this.nqNumericTextBox_GridX.ValueChanged += this.nqNumericTextBox_GridX_ValueChanged;
            this.lblRedTol.AutoSize = true;
            this.lblRedTol.Location = new Point(10, 48);
            this.lblRedTol.Text = "Red tol";
            this.lblGridX.AutoSize = true;
            this.lblGridX.Location = new Point(10, 49);
            this.lblGridX.Text = "Grid x";
            this.nqNumericTextBox_LightTolGreen.Location = new Point(10, 71);
            this.nqNumericTextBox_LightTolGreen.ValueType = nqValueType.Double;
            this.nqNumericTextBox_LightTolGreen.ValueChanged += this.nqNumericTextBox_LightTolGreen_ValueChanged;
            this.lblGreenTol.AutoSize = true;
            this.lblGreenTol.Location = new Point(10, 97);
            this.lblGreenTol.Text = "Green tol";
            this.nqNumericTextBox_LightTolBlue.Location = new Point(10, 120);
            this.nqNumericTextBox_LightTolBlue.ValueType = nqValueType.Double;
            this.nqNumericTextBox_LightTolBlue.ValueChanged += this.nqNumericTextBox_LightTolBlue_ValueChanged;
            this.lblBlueTol.AutoSize = true;
            this.lblBlueTol.Location = new Point(10, 146);
            this.lblBlueTol.Text = "Blue tol";
            this.nqNumericTextBox_ColorTolBlue.Location = new Point(10, 22);
            this.nqNumericTextBox_ColorTolBlue.ValueType = nqValueType.Double;
            this.nqNumericTextBox_ColorTolBlue.ValueChanged += this.nqNumericTextBox_ColorTolBlue_ValueChanged;
            this.nqNumericTextBox_ColorTolGreen.Location = new Point(10, 48);
            this.nqNumericTextBox_ColorTolGreen.ValueType = nqValueType.Double;
            this.nqNumericTextBox_ColorTolGreen.ValueChanged += this.nqNumericTextBox_ColorTolGreen_ValueChanged;
            this.nqNumericTextBox_ColorTolRed.Location = new Point(10, 74);
            this.nqNumericTextBox_ColorTolRed.ValueType = nqValueType.Double;
            this.nqNumericTextBox_ColorTolRed.ValueChanged += this.nqNumericTextBox_ColorTolRed_ValueChanged;
            this.nqNumericTextBox_RightPadding.Location = new Point(10, 394);
            this.nqNumericTextBox_RightPadding.ValueChanged += this.nqNumericTextBox_RightPadding_ValueChanged;
            this.tbxWidth.Location = new Point(10, 420);
            this.tbxWidth.Width = 150;
            this.lblSearchRadius.AutoSize = true;
            this.lblSearchRadius.Location = new Point(10, 97);
            this.lblSearchRadius.Text = "Search radius";
            this.nqNumericTextBox_DefectsInRadius.Location = new Point(136, 70);
            this.nqNumericTextBox_DefectsInRadius.ValueChanged += this.nqNumericTextBox_DefectsInRadius_ValueChanged;
            this.nqNumericTextBox_SearchRadius.Location = new Point(136, 94);
            this.nqNumericTextBox_SearchRadius.ValueChanged += this.nqNumericTextBox_SearchRadius_ValueChanged;
            this.lblDefectsInRadius.AutoSize = true;
            this.lblDefectsInRadius.Location = new Point(10, 73);
            this.lblDefectsInRadius.Text = "Defects in radius";
            this.lblPlacementSettings.AutoSize = true;
            this.lblPlacementSettings.Location = new Point(10, 8);
            this.lblPlacementSettings.Text = "Placement settings";
            this.nqNumericTextBox_CameraToDefect.Location = new Point(175, 22);
            this.nqNumericTextBox_CameraToDefect.ValueChanged += this.nqNumericTextBox_CameraToDefect_ValueChanged;
            this.lblCameraToDefect.AutoSize = true;
            this.lblCameraToDefect.Location = new Point(10, 25);
            this.lblCameraToDefect.Text = "Camera to defect";
            this.nqNumericTextBox_SignalLength.Location = new Point(175, 46);
            this.nqNumericTextBox_SignalLength.ValueChanged += this.nqNumericTextBox_SignalLength_ValueChanged;
            this.lblSignalLength.AutoSize = true;
            this.lblSignalLength.Location = new Point(10, 49);
            this.lblSignalLength.Text = "Signal length";
            this.nqNumericTextBox_ResumeAfterStart.Location = new Point(10, 70);
            this.nqNumericTextBox_ResumeAfterStart.ValueChanged += this.nqNumericTextBox_ResumeAfterStart_ValueChanged;
            this.lblNoInspectionAfterStart.AutoSize = true;
            this.lblNoInspectionAfterStart.Location = new Point(10, 96);
            this.lblNoInspectionAfterStart.Text = "No inspection after start";
            this.butSetDefectOutput.Location = new Point(10, 31);
            this.butSetDefectOutput.Size = new Size(144, 30);
            this.butSetDefectOutput.Text = "Set defect output";
            this.butSetDefectOutput.Click += this.butSetDefectOutput_Click;
            this.lblBinarySignals.AutoSize = true;
            this.lblBinarySignals.Location = new Point(10, 67);
            this.lblBinarySignals.Text = "Binary signals";
            this.butSetSlowDownOutput.Location = new Point(10, 90);
            this.butSetSlowDownOutput.Size = new Size(164, 30);
            this.butSetSlowDownOutput.Text = "Set slow down output";
            this.butSetSlowDownOutput.Click += this.butSetSlowDownOutput_Click;
            this.butSetFinalStopOutput.Location = new Point(10, 126);
            this.butSetFinalStopOutput.Size = new Size(170, 30);
            this.butSetFinalStopOutput.Text = "Set final stop output";
            this.butSetFinalStopOutput.Click += this.butSetFinalStopOutput_Click;
            this.lblStripeHeight.AutoSize = true;
            this.lblStripeHeight.Location = new Point(10, 449);
            this.lblStripeHeight.Text = "Stripe height";
            this.tbxStripeHeight.Location = new Point(169, 446);
            this.tbxStripeHeight.Width = 150;
            this.nqCheckBox_SoftwareTriggerForStripeCamerasEnabled.AutoSize = true;
            this.nqCheckBox_SoftwareTriggerForStripeCamerasEnabled.Location = new Point(10, 470);
            this.nqCheckBox_SoftwareTriggerForStripeCamerasEnabled.Text = "Software trigger for stripe cameras enabled";
            this.nqCheckBox_SoftwareTriggerForStripeCamerasEnabled.CheckedChanged += this.nqCheckBox_SoftwareTriggerForStripeCamerasEnabled_CheckedChanged;
            this.cmbxEdgeEnhancement.DropDownStyle = ComboBoxStyle.DropDownList;
            this.cmbxEdgeEnhancement.Location = new Point(169, 500);
            this.cmbxEdgeEnhancement.Width = 200;
            this.cmbxEdgeEnhancement.SelectedIndexChanged += this.cmbxEdgeEnhancement_SelectedIndexChanged;
            this.nqNumericTextBox_WebMovement.Location = new Point(169, 525);
            this.nqNumericTextBox_WebMovement.ValueType = nqValueType.Double;
            this.nqNumericTextBox_WebMovement.ValueChanged += this.nqNumericTextBox_WebMovement_ValueChanged;
            this.lblWebMovement.AutoSize = true;
            this.lblWebMovement.Location = new Point(10, 528);
            this.lblWebMovement.Text = "Web movement";
            this.lblRegistrationControl.AutoSize = true;
            this.lblRegistrationControl.Location = new Point(10, 67);
            this.lblRegistrationControl.Text = "Registration control";
            this.lblEdgeEnhancement.AutoSize = true;
            this.lblEdgeEnhancement.Location = new Point(10, 503);
            this.lblEdgeEnhancement.Text = "Edge enhancement";
            this.label5.AutoSize = true;
            this.label5.Location = new Point(4, 11);
            this.label5.Text = "Color saturation v";
            this.nqNumericTextBox_ColorSaturationV.Location = new Point(136, 8);
            this.nqNumericTextBox_ColorSaturationV.ValueChanged += this.nqNumericTextBox_ColorSaturationV_ValueChanged;
            this.nqNumericTextBox_ColorSaturationU.Location = new Point(136, 32);
            this.nqNumericTextBox_ColorSaturationU.ValueChanged += this.nqNumericTextBox_ColorSaturationU_ValueChanged;
            this.label4.AutoSize = true;
            this.label4.Location = new Point(4, 35);
            this.label4.Text = "Color saturation u";
            this.label6.AutoSize = true;
            this.label6.Location = new Point(4, 56);
            this.lblCameraToTarget.AutoSize = true;
            this.lblCameraToTarget.Location = new Point(10, 266);
            this.lblCameraToTarget.Text = "Camera to target";
            this.lblDecelTime.AutoSize = true;
            this.lblDecelTime.Location = new Point(10, 242);
            this.lblDecelTime.Text = "Decel time";
            this.lblMaxSpeed.AutoSize = true;
            this.lblMaxSpeed.Location = new Point(10, 218);
            this.lblMaxSpeed.Text = "Max speed";
            this.pbxPlacementSettings.Location = new Point(10, 119);
            this.pbxPlacementSettings.Size = new Size(120, 90);
            this.nqNumericTextBox_MaxSpeed.Location = new Point(175, 215);
            this.nqNumericTextBox_MaxSpeed.ValueChanged += this.nqNumericTextBox_MaxSpeed_ValueChanged;
            this.nqNumericTextBox_DecelTime.Location = new Point(175, 239);
            this.nqNumericTextBox_DecelTime.ValueChanged += this.nqNumericTextBox_DecelTime_ValueChanged;
            this.nqNumericTextBox_CameraToTarget.Location = new Point(175, 263);
            this.nqNumericTextBox_CameraToTarget.ValueChanged += this.nqNumericTextBox_CameraToTarget_ValueChanged;
            this.nqCheckBox_RewinderControl.AutoSize = true;
            this.nqCheckBox_RewinderControl.Location = new Point(4, 8);
            this.nqCheckBox_RewinderControl.Text = "Rewinder control";
            this.nqCheckBox_RewinderControl.CheckedChanged += this.nqCheckBox_RewinderControl_CheckedChanged;
            this.nqCheckBox_DefectSignalControl.AutoSize = true;
            this.nqCheckBox_DefectSignalControl.Location = new Point(4, 38);
            this.nqCheckBox_DefectSignalControl.Text = "Defect signal control";
            this.nqCheckBox_DefectSignalControl.CheckedChanged += this.nqCheckBox_DefectSignalControl_CheckedChanged;
            this.gbxPlacementControl.Controls.AddRange(new Control[] {
            this.nqNumericTextBox_CameraToDefect,
            this.lblCameraToDefect,
            this.nqNumericTextBox_SignalLength,
            this.lblSignalLength,
            this.nqNumericTextBox_ResumeAfterStart,
            this.lblNoInspectionAfterStart,
            this.lblCameraToTarget,
            this.lblDecelTime,
            this.lblMaxSpeed,
            this.pbxPlacementSettings,
            this.nqNumericTextBox_MaxSpeed,
            this.nqNumericTextBox_DecelTime,
            this.nqNumericTextBox_CameraToTarget,
            this.lblHoldBeforeStop,
            this.nqNumericTextBox_HoldBeforeStop,
            this.pictureBox_PlacementControlGray,
            this.label_PlacementQueueFeatureIsNotLicensed,
            this.lblPlacementOffset,
            this.nqNumericTextBox_PlacementOffset,
            this.lblPlacementOffsetDefect,
            this.nqNumericTextBox_PlacementOffsetDefect});
            this.gbxPlacementControl.Location = new Point(196, 8);
            this.gbxPlacementControl.Size = new Size(285, 488);
            this.gbxPlacementControl.Text = "Placement control";
            this.gbxPlacementControl.Paint += this.gbxPlacementControl_Paint;
            this.nqComboBox_Language.Items.AddRange(new object[] {
            "German",
            "English",
            "French",
            "Italian",
            "Spanish",
            "Chinese",
            "Japanese",
            "Dutch",
            "Bulgarian",
            "Russian",
            "Polish",
            "Korean",
            "Danish",
            "Finnish",
            "German"});
            this.nqComboBox_Language.DropDownStyle = ComboBoxStyle.DropDownList;
            this.nqComboBox_Language.Location = new Point(149, 90);
            this.nqComboBox_Language.Width = 200;
            this.nqComboBox_Language.SelectedIndexChanged += this.nqComboBox_Language_SelectedIndexChanged;
            this.lblLanguage.AutoSize = true;
            this.lblLanguage.Location = new Point(10, 93);
            this.lblLanguage.Text = "Language";
            this.lblEncodderOffset.AutoSize = true;
            this.lblEncodderOffset.Location = new Point(10, 575);
            this.lblEncodderOffset.Text = "Encodder offset";
            this.lblStripeOffset.AutoSize = true;
            this.lblStripeOffset.Location = new Point(10, 11);
            this.lblStripeOffset.Text = "Stripe offset";
            this.lblCameraResolution.AutoSize = true;
            this.lblCameraResolution.Location = new Point(10, 549);
            this.lblCameraResolution.Text = "Camera resolution";
            this.lblPhysicalStripeHeight.AutoSize = true;
            this.lblPhysicalStripeHeight.Location = new Point(10, 350);
            this.lblPhysicalStripeHeight.Text = "Physical stripe height";
            this.nqNumericTextBox_EncoderOffset.Location = new Point(169, 572);
            this.nqNumericTextBox_EncoderOffset.ValueChanged += this.nqNumericTextBox_EncoderOffset_ValueChanged;
            this.lblHoldBeforeStop.AutoSize = true;
            this.lblHoldBeforeStop.Location = new Point(10, 290);
            this.lblHoldBeforeStop.Text = "Hold before stop";
            this.nqNumericTextBox_HoldBeforeStop.Location = new Point(175, 287);
            this.nqNumericTextBox_HoldBeforeStop.ValueChanged += this.nqNumericTextBox_HoldBeforeStop_ValueChanged;
            this.nqCheckBox_InvertEncoderDirection_norm.AutoSize = true;
            this.nqCheckBox_InvertEncoderDirection_norm.Location = new Point(10, 596);
            this.nqCheckBox_InvertEncoderDirection_norm.Text = "Invert encoder direction (normal view)";
            this.nqCheckBox_InvertEncoderDirection_norm.CheckedChanged += this.nqCheckBox_InvertEncoderDirection_CheckedChanged_norm;
            this.nqCheckBox_RotateLiveImage_norm.AutoSize = true;
            this.nqCheckBox_RotateLiveImage_norm.Location = new Point(546, 8);
            this.nqCheckBox_RotateLiveImage_norm.Text = "Rotate live image (normal view)";
            this.nqCheckBox_RotateLiveImage_norm.CheckedChanged += this.nqCheckBox_RotateLiveImage_CheckedChanged_norm;
            this.gbxLRDefectSize.Controls.AddRange(new Control[] {
            this.nqNumericTextBox_GridY,
            this.lblGridY,
            this.nqNumericTextBox_GridX,
            this.lblGridX,
            this.lblSearchRadius,
            this.nqNumericTextBox_DefectsInRadius,
            this.nqNumericTextBox_SearchRadius,
            this.lblDefectsInRadius,
            this.nqComboBox_LRInspectionDefect});
            this.gbxLRDefectSize.Location = new Point(10, 8);
            this.gbxLRDefectSize.Size = new Size(246, 155);
            this.gbxLRDefectSize.Text = "LR defect size";
            this.nqComboBox_LRInspectionLight.DropDownStyle = ComboBoxStyle.DropDownList;
            this.nqComboBox_LRInspectionLight.Location = new Point(10, 169);
            this.nqComboBox_LRInspectionLight.Width = 200;
            this.nqComboBox_LRInspectionLight.SelectedIndexChanged += this.nqComboBox_LRInspectionLight_SelectedIndexChanged;
            this.nqComboBox_LRInspectionColor.DropDownStyle = ComboBoxStyle.DropDownList;
            this.nqComboBox_LRInspectionColor.Location = new Point(10, 100);
            this.nqComboBox_LRInspectionColor.Width = 200;
            this.nqComboBox_LRInspectionColor.SelectedIndexChanged += this.nqComboBox_LRInspectionColor_SelectedIndexChanged;
            this.nqComboBox_LRInspectionDefect.DropDownStyle = ComboBoxStyle.DropDownList;
            this.nqComboBox_LRInspectionDefect.Location = new Point(10, 118);
            this.nqComboBox_LRInspectionDefect.Width = 200;
            this.nqComboBox_LRInspectionDefect.SelectedIndexChanged += this.nqComboBox_LRInspectionDefect_SelectedIndexChanged;
            this.nqComboBox_HRInspectionDefect.DropDownStyle = ComboBoxStyle.DropDownList;
            this.nqComboBox_HRInspectionDefect.Location = new Point(10, 22);
            this.nqComboBox_HRInspectionDefect.Width = 200;
            this.nqComboBox_HRInspectionDefect.SelectedIndexChanged += this.DefectSizeProfileChanged;
            this.nqComboBox_ScanModeInspection.DropDownStyle = ComboBoxStyle.DropDownList;
            this.nqComboBox_ScanModeInspection.Location = new Point(546, 38);
            this.nqComboBox_ScanModeInspection.Width = 200;
            this.nqComboBox_ScanModeInspection.SelectedIndexChanged += this.nqComboBox_ScanModeInspection_SelectedIndexChanged;
            this.lblBlueCol.AutoSize = true;
            this.lblBlueCol.Location = new Point(10, 127);
            this.lblBlueCol.Text = "Blue col";
            this.lblGreenCol.AutoSize = true;
            this.lblGreenCol.Location = new Point(10, 150);
            this.lblGreenCol.Text = "Green col";
            this.lblRedCol.AutoSize = true;
            this.lblRedCol.Location = new Point(10, 173);
            this.lblRedCol.Text = "Red col";
            this.gbxLRColorTolerance.Controls.AddRange(new Control[] {
            this.nqNumericTextBox_ColorTolBlue,
            this.nqNumericTextBox_ColorTolGreen,
            this.nqNumericTextBox_ColorTolRed,
            this.nqComboBox_LRInspectionColor,
            this.lblBlueCol,
            this.lblGreenCol,
            this.lblRedCol});
            this.gbxLRColorTolerance.Location = new Point(10, 169);
            this.gbxLRColorTolerance.Size = new Size(220, 206);
            this.gbxLRColorTolerance.Text = "LR color tolerance";
            this.gbxLRLightTolerance.Controls.AddRange(new Control[] {
            this.nqNumericTextBox_LightTolRed,
            this.lblRedTol,
            this.nqNumericTextBox_LightTolGreen,
            this.lblGreenTol,
            this.nqNumericTextBox_LightTolBlue,
            this.lblBlueTol,
            this.nqComboBox_LRInspectionLight});
            this.gbxLRLightTolerance.Location = new Point(10, 381);
            this.gbxLRLightTolerance.Size = new Size(220, 206);
            this.gbxLRLightTolerance.Text = "LR light tolerance";
            this.lblScanMode.AutoSize = true;
            this.lblScanMode.Location = new Point(546, 65);
            this.lblScanMode.Text = "Scan mode";
            this.UCDebug.Dock = DockStyle.Fill;
            this.gbxHRDefectSize.Controls.AddRange(new Control[] {
            this.nqComboBox_HRInspectionDefect,
            this.nqNumericTextBox_HRDefectSplashLength,
            this.label_HRDefectSplashLength,
            this.nqNumericTextBox_HRDefectMinWidth,
            this.nqNumericTextBox_HRDefectMinHeight,
            this.lblHRDefectMinHeight,
            this.lblHRDefectMinWidth,
            this.nqNumericTextBox_MinimumDensityInPercent,
            this.label_MinimumDensityInPercent});
            this.gbxHRDefectSize.Location = new Point(10, 8);
            this.gbxHRDefectSize.Size = new Size(305, 155);
            this.gbxHRDefectSize.Text = "HR defect size";
            this.gbxHRColorTolerance.Controls.AddRange(new Control[] {
            this.nqNumericTextBox_HRColorTolRed,
            this.nqNumericTextBox_HRColorTolGreen,
            this.nqNumericTextBox_HRColorTolBlue,
            this.nqComboBox_HRInspectionColor});
            this.gbxHRColorTolerance.Location = new Point(10, 169);
            this.gbxHRColorTolerance.Size = new Size(220, 137);
            this.gbxHRColorTolerance.Text = "HR color tolerance";
            this.gbxHRLightTolerance.Controls.AddRange(new Control[] {
            this.nqNumericTextBox_HRLightTolRed,
            this.nqNumericTextBox_HRLightTolGreen,
            this.nqNumericTextBox_HRLightTolBlue,
            this.nqComboBox_HRInspectionLight});
            this.gbxHRLightTolerance.Location = new Point(10, 312);
            this.gbxHRLightTolerance.Size = new Size(220, 137);
            this.gbxHRLightTolerance.Text = "HR light tolerance";
            this.nqNumericTextBox_HRLightTolRed.Location = new Point(10, 22);
            this.nqNumericTextBox_HRLightTolRed.ValueType = nqValueType.Double;
            this.nqNumericTextBox_HRLightTolRed.ValueChanged += this.nqNumericTextBox_HRLightTolRed_ValueChanged;
            this.nqNumericTextBox_HRLightTolGreen.Location = new Point(10, 48);
            this.nqNumericTextBox_HRLightTolGreen.ValueType = nqValueType.Double;
            this.nqNumericTextBox_HRLightTolGreen.ValueChanged += this.nqNumericTextBox_HRLightTolGreen_ValueChanged;
            this.nqNumericTextBox_HRLightTolBlue.Location = new Point(10, 74);
            this.nqNumericTextBox_HRLightTolBlue.ValueType = nqValueType.Double;
            this.nqNumericTextBox_HRLightTolBlue.ValueChanged += this.nqNumericTextBox_HRLightTolBlue_ValueChanged;
            this.lblHRRedTol.AutoSize = true;
            this.lblHRRedTol.Location = new Point(10, 455);
            this.lblHRGreenTol.AutoSize = true;
            this.lblHRGreenTol.Location = new Point(10, 478);
            this.lblHRGreenTol.Text = "HR green tol";
            this.lblHRBlueTol.AutoSize = true;
            this.lblHRBlueTol.Location = new Point(10, 501);
            this.lblHRBlueTol.Text = "HR blue tol";
            this.nqNumericTextBox_HRColorTolRed.Location = new Point(10, 22);
            this.nqNumericTextBox_HRColorTolRed.ValueType = nqValueType.Double;
            this.nqNumericTextBox_HRColorTolRed.ValueChanged += this.nqNumericTextBox_HRColorTolRed_ValueChanged;
            this.nqNumericTextBox_HRColorTolGreen.Location = new Point(10, 48);
            this.nqNumericTextBox_HRColorTolGreen.ValueType = nqValueType.Double;
            this.nqNumericTextBox_HRColorTolGreen.ValueChanged += this.nqNumericTextBox_HRColorTolGreen_ValueChanged;
            this.nqNumericTextBox_HRColorTolBlue.Location = new Point(10, 74);
            this.nqNumericTextBox_HRColorTolBlue.ValueType = nqValueType.Double;
            this.nqNumericTextBox_HRColorTolBlue.ValueChanged += this.nqNumericTextBox_HRColorTolBlue_ValueChanged;
            this.lblHRRedCol.AutoSize = true;
            this.lblHRRedCol.Location = new Point(10, 524);
            this.lblHRGreenCol.AutoSize = true;
            this.lblHRGreenCol.Location = new Point(10, 547);
            this.lblHRGreenCol.Text = "HR green col";
            this.lblHRBlueCol.AutoSize = true;
            this.lblHRBlueCol.Location = new Point(10, 570);
            this.lblHRBlueCol.Text = "HR blue col";
            this.nqComboBox_HRInspectionLight.DropDownStyle = ComboBoxStyle.DropDownList;
            this.nqComboBox_HRInspectionLight.Location = new Point(10, 100);
            this.nqComboBox_HRInspectionLight.Width = 200;
            this.nqComboBox_HRInspectionLight.SelectedIndexChanged += this.nqComboBox_HRInspectionLight_SelectedIndexChanged;
            this.nqComboBox_HRInspectionColor.DropDownStyle = ComboBoxStyle.DropDownList;
            this.nqComboBox_HRInspectionColor.Location = new Point(10, 100);
            this.nqComboBox_HRInspectionColor.Width = 200;
            this.nqComboBox_HRInspectionColor.SelectedIndexChanged += this.nqComboBox_HRInspectionColor_SelectedIndexChanged;
            this.nqNumericTextBox_HRDefectSplashLength.Location = new Point(195, 49);
            this.nqNumericTextBox_HRDefectSplashLength.ValueChanged += this.nqNumericTextBox_HRDefectSplashLength_ValueChanged;
            this.label_HRDefectSplashLength.AutoSize = true;
            this.label_HRDefectSplashLength.Location = new Point(10, 52);
            this.label_HRDefectSplashLength.Text = "HR defect splash length";
            this.nqNumericTextBox_HRDefectMinWidth.Location = new Point(195, 73);
            this.nqNumericTextBox_HRDefectMinWidth.ValueChanged += this.nqNumericTextBox_HRDefectMinWidth_ValueChanged;
            this.nqNumericTextBox_HRDefectMinHeight.Location = new Point(195, 97);
            this.nqNumericTextBox_HRDefectMinHeight.ValueChanged += this.nqNumericTextBox_HRDefectMinHeight_ValueChanged;
            this.lblHRDefectMinHeight.AutoSize = true;
            this.lblHRDefectMinHeight.Location = new Point(10, 100);
            this.lblHRDefectMinHeight.Text = "HR defect min height";
            this.lblHRDefectMinWidth.AutoSize = true;
            this.lblHRDefectMinWidth.Location = new Point(10, 76);
            this.lblHRDefectMinWidth.Text = "HR defect min width";
            this.gbxHRDefectProcessing.Location = new Point(331, 8);
            this.gbxHRDefectProcessing.Size = new Size(200, 40);
            this.gbxHRDefectProcessing.Text = "HR defect processing";
            this.nqNumericTextBox_HROpenLoops.Location = new Point(477, 54);
            this.nqNumericTextBox_HROpenLoops.ValueChanged += this.nqNumericTextBox_HROpenLoops_ValueChanged;
            this.lblHROpenLoops.AutoSize = true;
            this.lblHROpenLoops.Location = new Point(331, 57);
            this.lblHROpenLoops.Text = "HR open loops";
            this.nqNumericTextBox_HROpenNeighbourhood.Location = new Point(477, 78);
            this.nqNumericTextBox_HROpenNeighbourhood.ValueChanged += this.nqNumericTextBox_HROpenNeighbourhood_ValueChanged;
            this.lblHROpenNeighborhood.AutoSize = true;
            this.lblHROpenNeighborhood.Location = new Point(331, 81);
            this.lblHROpenNeighborhood.Text = "HR open neighborhood";
            this.nqNumericTextBox_HRSnowLoops.Location = new Point(477, 102);
            this.nqNumericTextBox_HRSnowLoops.ValueChanged += this.nqNumericTextBox_HRSnowLoops_ValueChanged;
            this.lblHRSnowLoops.AutoSize = true;
            this.lblHRSnowLoops.Location = new Point(331, 105);
            this.lblHRSnowLoops.Text = "HR snow loops";
            this.nqNumericTextBox_HRSnowNeighbourhood.Location = new Point(477, 126);
            this.nqNumericTextBox_HRSnowNeighbourhood.ValueChanged += this.nqNumericTextBox_HRSnowNeighbourhood_ValueChanged;
            this.lblHRSnowNeighborhood.AutoSize = true;
            this.lblHRSnowNeighborhood.Location = new Point(331, 129);
            this.lblHRSnowNeighborhood.Text = "HR snow neighborhood";
            this.label_CameraSerialNo.AutoSize = true;
            this.label_CameraSerialNo.Location = new Point(546, 88);
            this.label_CameraSerialNo.Text = "Camera serial no";
            this.label_CameraID.AutoSize = true;
            this.label_CameraID.Location = new Point(546, 137);
            this.label_CameraID.Text = "Camera ID";
            this.label_CameraSelection.AutoSize = true;
            this.label_CameraSelection.Location = new Point(546, 111);
            this.label_CameraSelection.Text = "Camera selection";
            this.nqComboBox_CameraID.DropDownStyle = ComboBoxStyle.DropDownList;
            this.nqComboBox_CameraID.Location = new Point(731, 134);
            this.nqComboBox_CameraID.Width = 200;
            this.nqComboBox_CameraID.SelectedIndexChanged += this.nqComboBox_CameraID_SelectedIndexChanged;
            this.textBox_RegistrationFineTuningY.Location = new Point(10, 130);
            this.textBox_RegistrationFineTuningY.Width = 150;
            this.textBox_RegistrationFineTuningX.Location = new Point(10, 156);
            this.textBox_RegistrationFineTuningX.Width = 150;
            this.nqCheckBox_RegistrationFineTuning.AutoSize = true;
            this.nqCheckBox_RegistrationFineTuning.Location = new Point(10, 115);
            this.nqCheckBox_RegistrationFineTuning.Text = "Registration fine tuning";
            this.nqCheckBox_RegistrationFineTuning.CheckedChanged += this.nqCheckBox_RegistrationFineTuning_CheckedChanged;
            this.panel_DefectSignalAndRewinderControl.Controls.AddRange(new Control[] {
            this.nqCheckBox_RewinderControl,
            this.nqCheckBox_DefectSignalControl});
            this.panel_DefectSignalAndRewinderControl.Location = new Point(196, 502);
            this.panel_DefectSignalAndRewinderControl.Size = new Size(178, 72);
            this.pictureBox_PlacementControlGray.Location = new Point(10, 311);
            this.pictureBox_PlacementControlGray.Size = new Size(120, 90);
            this.label_PlacementQueueFeatureIsNotLicensed.AutoSize = true;
            this.label_PlacementQueueFeatureIsNotLicensed.Location = new Point(10, 407);
            this.label_PlacementQueueFeatureIsNotLicensed.Text = "Placement queue feature is not licensed";
            this.nqNumericTextBox_MinimumDensityInPercent.Location = new Point(195, 121);
            this.nqNumericTextBox_MinimumDensityInPercent.ValueChanged += this.nqNumericTextBox_MinimumDensityInPercent_ValueChanged;
            this.label_MinimumDensityInPercent.AutoSize = true;
            this.label_MinimumDensityInPercent.Location = new Point(10, 124);
            this.label_MinimumDensityInPercent.Text = "Minimum density in percent";
            this.nqCheckBox_CoarseInspectionEdgeTolerantMode.AutoSize = true;
            this.nqCheckBox_CoarseInspectionEdgeTolerantMode.Location = new Point(10, 593);
            this.nqCheckBox_CoarseInspectionEdgeTolerantMode.Text = "Coarse inspection edge tolerant mode";
            this.nqCheckBox_CoarseInspectionEdgeTolerantMode.CheckedChanged += this.nqCheckBox_CoarseInspectionEdgeTolerantMode_CheckedChanged;
            this.nqCheckBox_FineInspectionEdgeTolerantMode.AutoSize = true;
            this.nqCheckBox_FineInspectionEdgeTolerantMode.Location = new Point(295, 8);
            this.nqCheckBox_FineInspectionEdgeTolerantMode.Text = "Fine inspection edge tolerant mode";
            this.nqCheckBox_FineInspectionEdgeTolerantMode.CheckedChanged += this.nqCheckBox_FineInspectionEdgeTolerantMode_CheckedChanged;
            this.label_CompanyName.AutoSize = true;
            this.label_CompanyName.Location = new Point(10, 142);
            this.label_CompanyName.Text = "Company name";
            this.nqTextButton_CompanyLogoFilePathBrowse.Location = new Point(10, 8);
            this.nqTextButton_CompanyLogoFilePathBrowse.Size = new Size(223, 30);
            this.nqTextButton_CompanyLogoFilePathBrowse.Text = "Company logo file path browse";
            this.nqTextButton_CompanyLogoFilePathBrowse.Click += this.nqTextButton_CompanyLogoFilePathBrowse_Click;
            this.label_CompanyLogo.AutoSize = true;
            this.label_CompanyLogo.Location = new Point(10, 44);
            this.label_CompanyLogo.Text = "Company logo";
            this.textBox_AddressLine3.Location = new Point(169, 67);
            this.textBox_AddressLine3.Width = 320;
            this.textBox_AddressLine3.Click += this.textBox_AddressLine3_Click;
            this.label_AddressLine3.AutoSize = true;
            this.label_AddressLine3.Location = new Point(10, 70);
            this.label_AddressLine3.Text = "Address line 3";
            this.textBox_AddressLine2.Location = new Point(169, 91);
            this.textBox_AddressLine2.Width = 320;
            this.textBox_AddressLine2.Click += this.textBox_AddressLine2_Click;
            this.label_AddressLine2.AutoSize = true;
            this.label_AddressLine2.Location = new Point(10, 94);
            this.label_AddressLine2.Text = "Address line 2";
            this.textBox_AddressLine1.Location = new Point(169, 115);
            this.textBox_AddressLine1.Width = 320;
            this.textBox_AddressLine1.Click += this.textBox_AddressLine1_Click;
            this.label_AddressLine1.AutoSize = true;
            this.label_AddressLine1.Location = new Point(10, 118);
            this.label_AddressLine1.Text = "Address line 1";
            this.textBox_CompanyName.Location = new Point(169, 139);
            this.textBox_CompanyName.Width = 320;
            this.textBox_CompanyName.Click += this.textBox_CompanyName_Click;
            this.label_LastOperator.AutoSize = true;
            this.label_LastOperator.Location = new Point(10, 163);
            this.label_LastOperator.Text = "Last operator";
            this.textBox_MachineNumber.Location = new Point(169, 186);
            this.textBox_MachineNumber.Width = 150;
            this.textBox_MachineNumber.Click += this.textBox_MachineNumber_Click;
            this.label_MachineNumber.AutoSize = true;
            this.label_MachineNumber.Location = new Point(10, 189);
            this.label_MachineNumber.Text = "Machine number";
            this.label_Customer1.AutoSize = true;
            this.label_Customer1.Location = new Point(10, 210);
            this.label_Customer1.Text = "Customer 1";
            this.label_Project2.AutoSize = true;
            this.label_Project2.Location = new Point(10, 233);
            this.label_Project1.AutoSize = true;
            this.label_Project1.Location = new Point(10, 256);
            this.label_Project1.Text = "Project 1";
            this.label_SystemSN2.AutoSize = true;
            this.label_SystemSN2.Location = new Point(10, 279);
            this.label_SystemSN1.AutoSize = true;
            this.label_SystemSN1.Location = new Point(10, 302);
            this.label_SystemSN1.Text = "System SN1";
            this.label_Customer2.AutoSize = true;
            this.label_Customer2.Location = new Point(10, 325);
            this.pictureBox_CompanyLogo.Location = new Point(10, 348);
            this.pictureBox_CompanyLogo.Size = new Size(240, 100);
            this.label_AlarmSignalDuration_s.AutoSize = true;
            this.label_AlarmSignalDuration_s.Location = new Point(4, 11);
            this.label_AlarmSignalDuration_s.Text = "Alarm signal duration (s)";
            this.nqNumericTextBox_AlarmSignalDuration.Location = new Point(183, 8);
            this.nqNumericTextBox_AlarmSignalDuration.ValueChanged += this.nqNumericTextBox_AlarmSignalDuration_ValueChanged;
            this.nqCheckBox_UseDefectSignalForAlarm.AutoSize = true;
            this.nqCheckBox_UseDefectSignalForAlarm.Location = new Point(4, 32);
            this.nqCheckBox_UseDefectSignalForAlarm.Text = "Use defect signal for alarm";
            this.nqCheckBox_UseDefectSignalForAlarm.CheckedChanged += this.nqCheckBox_UseDefectSignalForAlarm_CheckedChanged;
            this.panel_UseDefectSignalForAlarm.Controls.AddRange(new Control[] {
            this.label_AlarmSignalDuration_s,
            this.nqNumericTextBox_AlarmSignalDuration,
            this.nqCheckBox_UseDefectSignalForAlarm,
            this.pictureBox__UseDefectSignalForAlarm});
            this.panel_UseDefectSignalForAlarm.Location = new Point(497, 8);
            this.panel_UseDefectSignalForAlarm.Size = new Size(287, 162);
            this.pictureBox__UseDefectSignalForAlarm.Location = new Point(4, 62);
            this.pictureBox__UseDefectSignalForAlarm.Size = new Size(120, 90);
            this.nqComboBox_NumberOfFeeds.Items.AddRange(new object[] {
            "1",
            "2"});
            this.nqComboBox_NumberOfFeeds.DropDownStyle = ComboBoxStyle.DropDownList;
            this.nqComboBox_NumberOfFeeds.Location = new Point(731, 159);
            this.nqComboBox_NumberOfFeeds.Width = 200;
            this.nqComboBox_NumberOfFeeds.SelectedIndexChanged += this.nqComboBox_NumberOfFeeds_SelectedIndexChanged;
            this.lblNumberOfFeeds.AutoSize = true;
            this.lblNumberOfFeeds.Location = new Point(546, 162);
            this.lblNumberOfFeeds.Text = "Number of feeds";
            this.label_CameraPhysicalStripeHeight_mm.AutoSize = true;
            this.label_CameraPhysicalStripeHeight_mm.Location = new Point(546, 184);
            this.textBox_FineRegistrationPrecision.Location = new Point(10, 182);
            this.textBox_FineRegistrationPrecision.Width = 150;
            this.label_TraversingCameraCameraSerialNo.AutoSize = true;
            this.label_TraversingCameraCameraSerialNo.Location = new Point(10, 8);
            this.label_TraversingCameraCameraSerialNo.Text = "Traversing camera camera serial no";
            this.label_TraversingCameraCameraResolution_mm.AutoSize = true;
            this.label_TraversingCameraCameraResolution_mm.Location = new Point(10, 118);
            this.label_TraversingCameraCameraResolution_mm.Text = "Traversing camera camera resolution (mm)";
            this.label_TraversingCameraLengthOfTraverse_mm.AutoSize = true;
            this.label_TraversingCameraLengthOfTraverse_mm.Location = new Point(10, 94);
            this.label_TraversingCameraLengthOfTraverse_mm.Text = "Traversing camera length of traverse (mm)";
            this.label_TraversingCameraMaxPositionX.AutoSize = true;
            this.label_TraversingCameraMaxPositionX.Location = new Point(10, 70);
            this.label_TraversingCameraMaxPositionX.Text = "Traversing camera max position x";
            this.nqTextButton_TraversingCameraCalibrate.Location = new Point(10, 31);
            this.nqTextButton_TraversingCameraCalibrate.Size = new Size(210, 30);
            this.nqTextButton_TraversingCameraCalibrate.Text = "Traversing camera calibrate";
            this.nqTextButton_TraversingCameraCalibrate.Click += this.nqTextButton_TraversingCameraCalibrate_Click;
            this.textBox_TraversingCameraMaxPositionX.Location = new Point(307, 67);
            this.textBox_TraversingCameraMaxPositionX.Width = 150;
            this.textBox_TraversingCameraLengthOfTraverse_mm.Location = new Point(307, 91);
            this.textBox_TraversingCameraLengthOfTraverse_mm.Width = 150;
            this.nqNumericTextBox_TraversingCameraCameraResolution_mm.Location = new Point(307, 115);
            this.nqNumericTextBox_TraversingCameraCameraResolution_mm.ValueType = nqValueType.Double;
            this.nqNumericTextBox_TraversingCameraCameraResolution_mm.ValueChanged += this.nqNumericTextBox_TraversingCameraCameraResolution_mm_ValueChanged;
            this.label_GlobalStripeOffset.AutoSize = true;
            this.label_GlobalStripeOffset.Location = new Point(546, 210);
            this.label_GlobalStripeOffset.Text = "Global stripe offset";
            this.nqNumericTextBox_GlobalStripeOffset.Location = new Point(731, 207);
            this.nqNumericTextBox_GlobalStripeOffset.ValueChanged += this.nqNumericTextBox_GlobalStripeOffset_ValueChanged;
            this.nqCheckBox_GainBoost.AutoSize = true;
            this.nqCheckBox_GainBoost.Location = new Point(4, 8);
            this.nqCheckBox_GainBoost.Text = "Gain boost";
            this.nqCheckBox_GainBoost.CheckedChanged += this.nqCheckBox_GainBoost_CheckedChanged;
            this.nqNumericTextBox_MasterGain.Location = new Point(90, 38);
            this.nqNumericTextBox_MasterGain.ValueChanged += this.nqNumericTextBox_MasterGain_ValueChanged;
            this.label_MasterGain.AutoSize = true;
            this.label_MasterGain.Location = new Point(4, 41);
            this.label_MasterGain.Text = "Master gain";
            this.label_CameraGain.AutoSize = true;
            this.label_CameraGain.Location = new Point(4, 62);
            this.label_CameraGain.Text = "Camera gain";
            this.label_TraversingCameraCameraSelection.AutoSize = true;
            this.label_TraversingCameraCameraSelection.Location = new Point(10, 139);
            this.label_TraversingCameraCameraSelection.Text = "Traversing camera camera selection";
            this.label_TraversingCameraCalibration.AutoSize = true;
            this.label_TraversingCameraCalibration.Location = new Point(10, 162);
            this.label_TraversingCameraCalibration.Text = "Traversing camera calibration";
            this.nqNumericTextBox_TraversingCameraFieldOfViewWidth_mm.Location = new Point(307, 185);
            this.nqNumericTextBox_TraversingCameraFieldOfViewWidth_mm.ValueType = nqValueType.Double;
            this.nqNumericTextBox_TraversingCameraFieldOfViewWidth_mm.ValueChanged += this.nqNumericTextBox_TraversingCameraFieldOfViewWidth_mm_ValueChanged;
            this.label_TraversingCameraFieldOfViewWidth_mm.AutoSize = true;
            this.label_TraversingCameraFieldOfViewWidth_mm.Location = new Point(10, 188);
            this.label_TraversingCameraFieldOfViewWidth_mm.Text = "Traversing camera field of view width (mm)";
            this.nqNumericTextBox_TraversingCameraFieldOfViewHeight_mm.Location = new Point(307, 209);
            this.nqNumericTextBox_TraversingCameraFieldOfViewHeight_mm.ValueType = nqValueType.Double;
            this.nqNumericTextBox_TraversingCameraFieldOfViewHeight_mm.ValueChanged += this.nqNumericTextBox_TraversingCameraFieldOfViewHeight_mm_ValueChanged;
            this.label_TraversingCameraFieldOfViewHeight_mm.AutoSize = true;
            this.label_TraversingCameraFieldOfViewHeight_mm.Location = new Point(10, 212);
            this.label_TraversingCameraFieldOfViewHeight_mm.Text = "Traversing camera field of view height (mm)";
            this.nqNumericTextBox_TraversingCameraWindowWPFMaxFps.Location = new Point(307, 233);
            this.nqNumericTextBox_TraversingCameraWindowWPFMaxFps.ValueChanged += this.nqNumericTextBox_TraversingCameraWindowWPFMaxFps_ValueChanged;
            this.label_TraversingCameraWindowWPFMaxFps.AutoSize = true;
            this.label_TraversingCameraWindowWPFMaxFps.Location = new Point(10, 236);
            this.label_TraversingCameraWindowWPFMaxFps.Text = "Traversing camera window WPF max FPS";
            this.label_RollMapConfiguration.AutoSize = true;
            this.label_RollMapConfiguration.Location = new Point(10, 8);
            this.label_RollMapConfiguration.Text = "Roll map configuration";
            this.label_RollMap_Direction.AutoSize = true;
            this.label_RollMap_Direction.Location = new Point(10, 59);
            this.label_RollMap_Direction.Text = "Roll map direction";
            this.label_RollMap_LaneArrangement.AutoSize = true;
            this.label_RollMap_LaneArrangement.Location = new Point(10, 34);
            this.label_RollMap_LaneArrangement.Text = "Roll map lane arrangement";
            this.nqComboBox_RollMapLaneArrangement.DropDownStyle = ComboBoxStyle.DropDownList;
            this.nqComboBox_RollMapLaneArrangement.Location = new Point(255, 31);
            this.nqComboBox_RollMapLaneArrangement.Width = 200;
            this.nqComboBox_RollMapLaneArrangement.SelectedIndexChanged += this.nqComboBox_RollMapLaneArrangement_SelectedIndexChanged;
            this.nqComboBox_RollMapDirection.DropDownStyle = ComboBoxStyle.DropDownList;
            this.nqComboBox_RollMapDirection.Location = new Point(255, 56);
            this.nqComboBox_RollMapDirection.Width = 200;
            this.nqComboBox_RollMapDirection.SelectedIndexChanged += this.nqComboBox_RollMapDirection_SelectedIndexChanged;
            this.nqCheckBox_RollMap_HideWebDisplacement.AutoSize = true;
            this.nqCheckBox_RollMap_HideWebDisplacement.Location = new Point(10, 81);
            this.nqCheckBox_RollMap_HideWebDisplacement.Text = "Roll map hide web displacement";
            this.nqCheckBox_RollMap_HideWebDisplacement.CheckedChanged += this.nqCheckBox_HideWebDisplacement_CheckedChanged;
            this.nqNumericTextBox_RollMap_MinimumVisualDefectSize.Location = new Point(255, 111);
            this.nqNumericTextBox_RollMap_MinimumVisualDefectSize.ValueChanged += this.nqNumericTextBox_RollMap_MinimumVisualDefectSize_ValueChanged;
            this.label_RollMap_MinimumVisualDefectSize.AutoSize = true;
            this.label_RollMap_MinimumVisualDefectSize.Location = new Point(10, 114);
            this.label_RollMap_MinimumVisualDefectSize.Text = "Roll map minimum visual defect size";
            this.label_SnapshotRecordingConfiguration.AutoSize = true;
            this.label_SnapshotRecordingConfiguration.Location = new Point(10, 8);
            this.label_SnapshotRecordingConfiguration.Text = "Snapshot recording configuration";
            this.nqNumericTextBox_SnapshotRecording_Distance.Location = new Point(261, 31);
            this.nqNumericTextBox_SnapshotRecording_Distance.ValueType = nqValueType.Double;
            this.nqNumericTextBox_SnapshotRecording_Distance.ValueChanged += this.nqNumericTextBox_SnapshotRecording_Distance_ValueChanged;
            this.textBox_SnapshotRecording_Destination.Location = new Point(261, 55);
            this.textBox_SnapshotRecording_Destination.Width = 320;
            this.textBox_SnapshotRecording_Destination.MouseClick += this.textBox_SnapshotRecording_Destination_MouseClick;
            this.label_SnapshotRecording_Distance.AutoSize = true;
            this.label_SnapshotRecording_Distance.Location = new Point(10, 34);
            this.label_SnapshotRecording_Distance.Text = "Snapshot recording distance";
            this.label_SnapshotRecording_Destination.AutoSize = true;
            this.label_SnapshotRecording_Destination.Location = new Point(10, 58);
            this.label_SnapshotRecording_Destination.Text = "Snapshot recording destination";
            this.label_SnapshotRecording_Unit.AutoSize = true;
            this.label_SnapshotRecording_Unit.Location = new Point(10, 79);
            this.nqComboBox_SnapshotRecording_ImageFileFormat.DropDownStyle = ComboBoxStyle.DropDownList;
            this.nqComboBox_SnapshotRecording_ImageFileFormat.Location = new Point(261, 102);
            this.nqComboBox_SnapshotRecording_ImageFileFormat.Width = 200;
            this.nqComboBox_SnapshotRecording_ImageFileFormat.SelectedIndexChanged += this.nqComboBox_SnapshotRecording_ImageFileFormat_SelectedIndexChanged;
            this.label_SnapshotRecording_ImageFileFormat.AutoSize = true;
            this.label_SnapshotRecording_ImageFileFormat.Location = new Point(10, 105);
            this.label_SnapshotRecording_ImageFileFormat.Text = "Snapshot recording image file format";
            this.label1_TraversingCameraColorSaturationV.AutoSize = true;
            this.label1_TraversingCameraColorSaturationV.Location = new Point(10, 11);
            this.label1_TraversingCameraColorSaturationV.Text = "Traversing camera color saturation v";
            this.label1_TraversingCameraColorSaturationU.AutoSize = true;
            this.label1_TraversingCameraColorSaturationU.Location = new Point(10, 35);
            this.label1_TraversingCameraColorSaturationU.Text = "Traversing camera color saturation u";
            this.nqNumericTextBox_TraversingCameraSyncLedsSearchBrightnessThreshold.Location = new Point(493, 8);
            this.nqNumericTextBox_TraversingCameraSyncLedsSearchBrightnessThreshold.ValueChanged += this.nqNumericTextBox_TraversingCameraSyncLedsSearchBrightnessThreshold_ValueChanged;
            this.label_TraversingCameraSyncLedsSearchBrightnessThreshold.AutoSize = true;
            this.label_TraversingCameraSyncLedsSearchBrightnessThreshold.Location = new Point(4, 11);
            this.label_TraversingCameraSyncLedsSearchBrightnessThreshold.Text = "Traversing camera sync LEDs search brightness threshold";
            this.label_TraversingCameraSyncLedsCurrentStateDetectionBrightnessThreshold.AutoSize = true;
            this.label_TraversingCameraSyncLedsCurrentStateDetectionBrightnessThreshold.Location = new Point(4, 277);
            this.label_TraversingCameraSyncLedsCurrentStateDetectionBrightnessThreshold.Text = "Traversing camera sync LEDs current state detection brightness threshold";
            this.label_TraversingCameraSyncLed0.AutoSize = true;
            this.label_TraversingCameraSyncLed0.Location = new Point(4, 35);
            this.label_TraversingCameraSyncLed0.Text = "Traversing camera sync LED 0";
            this.nqNumericTextBox_TraversingCameraSyncLed0Y.Location = new Point(493, 32);
            this.nqNumericTextBox_TraversingCameraSyncLed0Y.Width = 90;
            this.nqNumericTextBox_TraversingCameraSyncLed0Y.ValueChanged += this.nqNumericTextBox_TraversingCameraSyncLed0Y_ValueChanged;
            this.nqNumericTextBox_TraversingCameraSyncLed0X.Location = new Point(4, 56);
            this.nqNumericTextBox_TraversingCameraSyncLed0X.Width = 90;
            this.nqNumericTextBox_TraversingCameraSyncLed0X.ValueChanged += this.nqNumericTextBox_TraversingCameraSyncLed0X_ValueChanged;
            this.label_TraversingCameraSyncLed1.AutoSize = true;
            this.label_TraversingCameraSyncLed1.Location = new Point(4, 85);
            this.label_TraversingCameraSyncLed1.Text = "Traversing camera sync LED 1";
            this.nqNumericTextBox_TraversingCameraSyncLed1Y.Location = new Point(493, 82);
            this.nqNumericTextBox_TraversingCameraSyncLed1Y.Width = 90;
            this.nqNumericTextBox_TraversingCameraSyncLed1Y.ValueChanged += this.nqNumericTextBox_TraversingCameraSyncLed1Y_ValueChanged;
            this.nqNumericTextBox_TraversingCameraSyncLed1X.Location = new Point(493, 106);
            this.nqNumericTextBox_TraversingCameraSyncLed1X.Width = 90;
            this.nqNumericTextBox_TraversingCameraSyncLed1X.ValueChanged += this.nqNumericTextBox_TraversingCameraSyncLed1X_ValueChanged;
            this.label_TraversingCameraSyncLed2.AutoSize = true;
            this.label_TraversingCameraSyncLed2.Location = new Point(4, 133);
            this.label_TraversingCameraSyncLed2.Text = "Traversing camera sync LED 2";
            this.nqNumericTextBox_TraversingCameraSyncLed2Y.Location = new Point(493, 130);
            this.nqNumericTextBox_TraversingCameraSyncLed2Y.Width = 90;
            this.nqNumericTextBox_TraversingCameraSyncLed2Y.ValueChanged += this.nqNumericTextBox_TraversingCameraSyncLed2Y_ValueChanged;
            this.nqNumericTextBox_TraversingCameraSyncLed2X.Location = new Point(493, 154);
            this.nqNumericTextBox_TraversingCameraSyncLed2X.Width = 90;
            this.nqNumericTextBox_TraversingCameraSyncLed2X.ValueChanged += this.nqNumericTextBox_TraversingCameraSyncLed2X_ValueChanged;
            this.label_TraversingCameraSyncLed3.AutoSize = true;
            this.label_TraversingCameraSyncLed3.Location = new Point(4, 109);
            this.label_TraversingCameraSyncLed3.Text = "Traversing camera sync LED 3";
            this.label_TraversingCameraSyncLedY.AutoSize = true;
            this.label_TraversingCameraSyncLedY.Location = new Point(4, 181);
            this.label_TraversingCameraSyncLedY.Text = "Traversing camera sync LED y";
            this.label_TraversingCameraSyncLedX.AutoSize = true;
            this.label_TraversingCameraSyncLedX.Location = new Point(4, 205);
            this.label_TraversingCameraSyncLedX.Text = "Traversing camera sync LED x";
            this.nqNumericTextBox_TraversingCameraSyncLed3Y.Location = new Point(493, 178);
            this.nqNumericTextBox_TraversingCameraSyncLed3Y.Width = 90;
            this.nqNumericTextBox_TraversingCameraSyncLed3Y.ValueChanged += this.nqNumericTextBox_TraversingCameraSyncLed3Y_ValueChanged;
            this.nqNumericTextBox_TraversingCameraSyncLed3X.Location = new Point(493, 202);
            this.nqNumericTextBox_TraversingCameraSyncLed3X.Width = 90;
            this.nqNumericTextBox_TraversingCameraSyncLed3X.ValueChanged += this.nqNumericTextBox_TraversingCameraSyncLed3X_ValueChanged;
            this.label_TraversingCameraSyncLed.AutoSize = true;
            this.label_TraversingCameraSyncLed.Location = new Point(4, 157);
            this.label_TraversingCameraSyncLed.Text = "Traversing camera sync LED";
            this.nqNumericTextBox_TraversingCameraSyncLedsSearchWidth_mm.Location = new Point(493, 226);
            this.nqNumericTextBox_TraversingCameraSyncLedsSearchWidth_mm.ValueType = nqValueType.Double;
            this.nqNumericTextBox_TraversingCameraSyncLedsSearchWidth_mm.ValueChanged += this.nqNumericTextBox_TraversingCameraSyncLedsSearchWidth_mm_ValueChanged;
            this.label_TraversingCameraSyncLedsSearchWidth_mm.AutoSize = true;
            this.label_TraversingCameraSyncLedsSearchWidth_mm.Location = new Point(4, 229);
            this.label_TraversingCameraSyncLedsSearchWidth_mm.Text = "Traversing camera sync LEDs search width (mm)";
            this.nqNumericTextBox_TraversingCameraColorSaturationV.Location = new Point(261, 8);
            this.nqNumericTextBox_TraversingCameraColorSaturationV.ValueChanged += this.nqNumericTextBox_TraversingCameraColorSaturationV_ValueChanged;
            this.nqNumericTextBox_TraversingCameraColorSaturationU.Location = new Point(261, 32);
            this.nqNumericTextBox_TraversingCameraColorSaturationU.ValueChanged += this.nqNumericTextBox_TraversingCameraColorSaturationU_ValueChanged;
            this.nqNumericTextBox_TraversingCameraSyncLedsMaxOffVsMinOnBrightnessWeightPercent.Location = new Point(493, 250);
            this.nqNumericTextBox_TraversingCameraSyncLedsMaxOffVsMinOnBrightnessWeightPercent.ValueChanged += this.nqNumericTextBox_TraversingCameraSyncLedsMaxOffVsMinOnBrightnessWeightPercent_ValueChanged;
            this.label_TraversingCameraSyncLedsMaxOffVsMinOnBrightnessWeight.AutoSize = true;
            this.label_TraversingCameraSyncLedsMaxOffVsMinOnBrightnessWeight.Location = new Point(4, 253);
            this.label_TraversingCameraSyncLedsMaxOffVsMinOnBrightnessWeight.Text = "Traversing camera sync LEDs max off vs min on brightness weight";
            this.label_TraversingCameraSyncLedMinOnBrightness.AutoSize = true;
            this.label_TraversingCameraSyncLedMinOnBrightness.Location = new Point(4, 379);
            this.label_TraversingCameraSyncLedMinOnBrightness.Text = "Traversing camera sync LED min on brightness";
            this.label_TraversingCameraSyncLedMaxOffBrightness.AutoSize = true;
            this.label_TraversingCameraSyncLedMaxOffBrightness.Location = new Point(4, 481);
            this.label_TraversingCameraSyncLedMaxOffBrightness.Text = "Traversing camera sync LED max off brightness";
            this.textBox_TraversingCameraSyncLed0CurrentStateDetectionBrightnessThreshold.Location = new Point(493, 274);
            this.textBox_TraversingCameraSyncLed0CurrentStateDetectionBrightnessThreshold.Width = 150;
            this.textBox_TraversingCameraSyncLed1CurrentStateDetectionBrightnessThreshold.Location = new Point(4, 298);
            this.textBox_TraversingCameraSyncLed1CurrentStateDetectionBrightnessThreshold.Width = 150;
            this.textBox_TraversingCameraSyncLed2CurrentStateDetectionBrightnessThreshold.Location = new Point(4, 324);
            this.textBox_TraversingCameraSyncLed2CurrentStateDetectionBrightnessThreshold.Width = 150;
            this.textBox_TraversingCameraSyncLed3CurrentStateDetectionBrightnessThreshold.Location = new Point(4, 350);
            this.textBox_TraversingCameraSyncLed3CurrentStateDetectionBrightnessThreshold.Width = 150;
            this.nqNumericTextBox_TraversingCameraSyncLed0MinOnBrightness.Location = new Point(493, 376);
            this.nqNumericTextBox_TraversingCameraSyncLed0MinOnBrightness.ValueChanged += this.nqNumericTextBox_TraversingCameraSyncLed0MinOnBrightness_ValueChanged;
            this.nqNumericTextBox_TraversingCameraSyncLed1MinOnBrightness.Location = new Point(4, 400);
            this.nqNumericTextBox_TraversingCameraSyncLed1MinOnBrightness.ValueChanged += this.nqNumericTextBox_TraversingCameraSyncLed1MinOnBrightness_ValueChanged;
            this.nqNumericTextBox_TraversingCameraSyncLed2MinOnBrightness.Location = new Point(4, 426);
            this.nqNumericTextBox_TraversingCameraSyncLed2MinOnBrightness.ValueChanged += this.nqNumericTextBox_TraversingCameraSyncLed2MinOnBrightness_ValueChanged;
            this.nqNumericTextBox_TraversingCameraSyncLed3MinOnBrightness.Location = new Point(4, 452);
            this.nqNumericTextBox_TraversingCameraSyncLed3MinOnBrightness.ValueChanged += this.nqNumericTextBox_TraversingCameraSyncLed3MinOnBrightness_ValueChanged;
            this.nqNumericTextBox_TraversingCameraSyncLed0MaxOffBrightness.Location = new Point(493, 478);
            this.nqNumericTextBox_TraversingCameraSyncLed0MaxOffBrightness.ValueChanged += this.nqNumericTextBox_TraversingCameraSyncLed0MaxOffBrightness_ValueChanged;
            this.nqNumericTextBox_TraversingCameraSyncLed1MaxOffBrightness.Location = new Point(4, 502);
            this.nqNumericTextBox_TraversingCameraSyncLed1MaxOffBrightness.ValueChanged += this.nqNumericTextBox_TraversingCameraSyncLed1MaxOffBrightness_ValueChanged;
            this.nqNumericTextBox_TraversingCameraSyncLed2MaxOffBrightness.Location = new Point(4, 528);
            this.nqNumericTextBox_TraversingCameraSyncLed2MaxOffBrightness.ValueChanged += this.nqNumericTextBox_TraversingCameraSyncLed2MaxOffBrightness_ValueChanged;
            this.nqNumericTextBox_TraversingCameraSyncLed3MaxOffBrightness.Location = new Point(4, 554);
            this.nqNumericTextBox_TraversingCameraSyncLed3MaxOffBrightness.ValueChanged += this.nqNumericTextBox_TraversingCameraSyncLed3MaxOffBrightness_ValueChanged;
            this.nqNumericTextBox_TraversingCameraSyncLedsSearchStart_mm.Location = new Point(493, 580);
            this.nqNumericTextBox_TraversingCameraSyncLedsSearchStart_mm.ValueType = nqValueType.Double;
            this.nqNumericTextBox_TraversingCameraSyncLedsSearchStart_mm.ValueChanged += this.nqNumericTextBox_TraversingCameraSyncLedsSearchStart_mm_ValueChanged;
            this.label_TraversingCameraSyncLedsSearchStart_mm.AutoSize = true;
            this.label_TraversingCameraSyncLedsSearchStart_mm.Location = new Point(4, 583);
            this.label_TraversingCameraSyncLedsSearchStart_mm.Text = "Traversing camera sync LEDs search start (mm)";
            this.pictureBox_TraversingCameraSearchSyncLeds.Location = new Point(4, 604);
            this.pictureBox_TraversingCameraSearchSyncLeds.SizeMode = PictureBoxSizeMode.AutoSize;
            this.pictureBox_TraversingCameraSearchSyncLeds.BorderStyle = BorderStyle.FixedSingle;
            this.pictureBox_TraversingCameraSearchSyncLeds.Cursor = Cursors.Hand;
            this.pictureBox_TraversingCameraSearchSyncLeds.Size = new Size(860, 100);
            this.pictureBox_TraversingCameraSearchSyncLeds.Paint += this.pictureBox_TraversingCameraSearchSyncLeds_Paint;
            this.pictureBox_TraversingCameraSearchSyncLeds.MouseDown += this.pictureBox_TraversingCameraSearchSyncLeds_MouseDown;
            this.pictureBox_TraversingCameraSearchSyncLeds.MouseMove += this.pictureBox_TraversingCameraSearchSyncLeds_MouseMove;
            this.pictureBox_TraversingCameraSearchSyncLeds.MouseUp += this.pictureBox_TraversingCameraSearchSyncLeds_MouseUp;
            this.panel_TraversingCameraSearchSyncLeds.Controls.AddRange(new Control[] {
            this.nqNumericTextBox_TraversingCameraSyncLedsSearchBrightnessThreshold,
            this.label_TraversingCameraSyncLedsSearchBrightnessThreshold,
            this.label_TraversingCameraSyncLedsCurrentStateDetectionBrightnessThreshold,
            this.label_TraversingCameraSyncLed0,
            this.nqNumericTextBox_TraversingCameraSyncLed0Y,
            this.nqNumericTextBox_TraversingCameraSyncLed0X,
            this.label_TraversingCameraSyncLed1,
            this.nqNumericTextBox_TraversingCameraSyncLed1Y,
            this.nqNumericTextBox_TraversingCameraSyncLed1X,
            this.label_TraversingCameraSyncLed2,
            this.nqNumericTextBox_TraversingCameraSyncLed2Y,
            this.nqNumericTextBox_TraversingCameraSyncLed2X,
            this.label_TraversingCameraSyncLed3,
            this.label_TraversingCameraSyncLedY,
            this.label_TraversingCameraSyncLedX,
            this.nqNumericTextBox_TraversingCameraSyncLed3Y,
            this.nqNumericTextBox_TraversingCameraSyncLed3X,
            this.label_TraversingCameraSyncLed,
            this.nqNumericTextBox_TraversingCameraSyncLedsSearchWidth_mm,
            this.label_TraversingCameraSyncLedsSearchWidth_mm,
            this.nqNumericTextBox_TraversingCameraSyncLedsMaxOffVsMinOnBrightnessWeightPercent,
            this.label_TraversingCameraSyncLedsMaxOffVsMinOnBrightnessWeight,
            this.label_TraversingCameraSyncLedMinOnBrightness,
            this.label_TraversingCameraSyncLedMaxOffBrightness,
            this.textBox_TraversingCameraSyncLed0CurrentStateDetectionBrightnessThreshold,
            this.textBox_TraversingCameraSyncLed1CurrentStateDetectionBrightnessThreshold,
            this.textBox_TraversingCameraSyncLed2CurrentStateDetectionBrightnessThreshold,
            this.textBox_TraversingCameraSyncLed3CurrentStateDetectionBrightnessThreshold,
            this.nqNumericTextBox_TraversingCameraSyncLed0MinOnBrightness,
            this.nqNumericTextBox_TraversingCameraSyncLed1MinOnBrightness,
            this.nqNumericTextBox_TraversingCameraSyncLed2MinOnBrightness,
            this.nqNumericTextBox_TraversingCameraSyncLed3MinOnBrightness,
            this.nqNumericTextBox_TraversingCameraSyncLed0MaxOffBrightness,
            this.nqNumericTextBox_TraversingCameraSyncLed1MaxOffBrightness,
            this.nqNumericTextBox_TraversingCameraSyncLed2MaxOffBrightness,
            this.nqNumericTextBox_TraversingCameraSyncLed3MaxOffBrightness,
            this.nqNumericTextBox_TraversingCameraSyncLedsSearchStart_mm,
            this.label_TraversingCameraSyncLedsSearchStart_mm,
            this.pictureBox_TraversingCameraSearchSyncLeds,
            this.textbox_TraversingCameraSyncLedsState,
            this.label_TraversingCameraSyncLedsStateAndTriggerDifference,
            this.textbox_LastTraversingCameraSyncLedsStateNot0,
            this.panel_TraversingCameraSyncLedsSearchStartAndEnd,
            this.nqCheckBox_TraversingCameraSyncLedsCalibrationMode});
            this.panel_TraversingCameraSearchSyncLeds.Location = new Point(377, 8);
            this.panel_TraversingCameraSearchSyncLeds.Size = new Size(868, 1001);
            this.label_TraversingCameraImageStabilizationRegistrationYAndQuality.AutoSize = true;
            this.label_TraversingCameraImageStabilizationRegistrationYAndQuality.Location = new Point(1261, 37);
            this.label_TraversingCameraImageStabilizationRegistrationYAndQuality.Text = "Traversing camera image stabilization registration y and quality";
            this.textbox_TraversingCameraSyncLedsState.Location = new Point(4, 710);
            this.textbox_TraversingCameraSyncLedsState.Width = 150;
            this.label_TraversingCameraSyncLedsStateAndTriggerDifference.AutoSize = true;
            this.label_TraversingCameraSyncLedsStateAndTriggerDifference.Location = new Point(4, 736);
            this.label_TraversingCameraSyncLedsStateAndTriggerDifference.Text = "Traversing camera sync LEDs state and trigger difference";
            this.textbox_LastTraversingCameraSyncLedsStateNot0.Location = new Point(4, 759);
            this.textbox_LastTraversingCameraSyncLedsStateNot0.Width = 150;
            this.textbox_LastTraversingCameraSyncLedsStateNot0.Click += this.textbox_LastTraversingCameraSyncLedsStateNot0_Click;
            this.button_TraversingCameraSyncLedsSearchStart.Location = new Point(4, 8);
            this.button_TraversingCameraSyncLedsSearchStart.Size = new Size(296, 30);
            this.button_TraversingCameraSyncLedsSearchStart.Text = "Traversing camera sync LEDs search start";
            this.button_TraversingCameraSyncLedsSearchStart.MouseDown += this.button_TraversingCameraSyncLedsSearchStart_MouseDown;
            this.button_TraversingCameraSyncLedsSearchStart.MouseMove += this.button_TraversingCameraSyncLedsSearchStart_MouseMove;
            this.button_TraversingCameraSyncLedsSearchStart.MouseUp += this.button_TraversingCameraSyncLedsSearchStart_MouseUp;
            this.button_TraversingCameraSyncLedsSearchEnd.Location = new Point(4, 44);
            this.button_TraversingCameraSyncLedsSearchEnd.Size = new Size(282, 30);
            this.button_TraversingCameraSyncLedsSearchEnd.Text = "Traversing camera sync LEDs search end";
            this.button_TraversingCameraSyncLedsSearchEnd.MouseDown += this.button_TraversingCameraSyncLedsSearchEnd_MouseDown;
            this.button_TraversingCameraSyncLedsSearchEnd.MouseMove += this.button_TraversingCameraSyncLedsSearchEnd_MouseMove;
            this.button_TraversingCameraSyncLedsSearchEnd.MouseUp += this.button_TraversingCameraSyncLedsSearchEnd_MouseUp;
            this.panel_TraversingCameraSyncLedsSearchStartAndEnd.Controls.AddRange(new Control[] {
            this.button_TraversingCameraSyncLedsSearchStart,
            this.button_TraversingCameraSyncLedsSearchEnd,
            this.label_TraversingCameraSyncLed0Position,
            this.label_TraversingCameraSyncLed1Position,
            this.label_TraversingCameraSyncLed2Position,
            this.label_TraversingCameraSyncLed3Position});
            this.panel_TraversingCameraSyncLedsSearchStartAndEnd.Location = new Point(4, 785);
            this.panel_TraversingCameraSyncLedsSearchStartAndEnd.Size = new Size(860, 176);
            this.nqCheckBox_TraversingCameraSyncLedsCalibrationMode.AutoSize = true;
            this.nqCheckBox_TraversingCameraSyncLedsCalibrationMode.Location = new Point(4, 967);
            this.nqCheckBox_TraversingCameraSyncLedsCalibrationMode.Text = "Traversing camera sync LEDs calibration mode";
            this.nqCheckBox_TraversingCameraSyncLedsCalibrationMode.CheckedChanged += this.nqCheckBox_TraversingCameraSyncLedsCalibrationMode_CheckedChanged;
            this.lblAvailableInstructions1.AutoSize = true;
            this.lblAvailableInstructions1.Location = new Point(10, 208);
            this.lblAvailableInstructions2.AutoSize = true;
            this.lblAvailableInstructions2.Location = new Point(10, 231);
            this.lblInstructions.AutoSize = true;
            this.lblInstructions.Location = new Point(10, 254);
            this.nqCheckBox_UseAvx2.AutoSize = true;
            this.nqCheckBox_UseAvx2.Location = new Point(10, 277);
            this.nqCheckBox_UseAvx2.Text = "Use avx 2";
            this.nqCheckBox_UseAvx2.CheckedChanged += this.nqCheckBox_UseAvx2_CheckedChanged;
            this.label_TraversingCameraSyncLed0Position.AutoSize = true;
            this.label_TraversingCameraSyncLed0Position.Location = new Point(4, 80);
            this.label_TraversingCameraSyncLed0Position.Text = "Traversing camera sync LED 0 position";
            this.label_TraversingCameraSyncLed0Position.Visible = false;
            this.label_TraversingCameraSyncLed1Position.AutoSize = true;
            this.label_TraversingCameraSyncLed1Position.Location = new Point(4, 103);
            this.label_TraversingCameraSyncLed1Position.Text = "Traversing camera sync LED 1 position";
            this.label_TraversingCameraSyncLed1Position.Visible = false;
            this.label_TraversingCameraSyncLed2Position.AutoSize = true;
            this.label_TraversingCameraSyncLed2Position.Location = new Point(4, 126);
            this.label_TraversingCameraSyncLed2Position.Text = "Traversing camera sync LED 2 position";
            this.label_TraversingCameraSyncLed2Position.Visible = false;
            this.label_TraversingCameraSyncLed3Position.AutoSize = true;
            this.label_TraversingCameraSyncLed3Position.Location = new Point(4, 149);
            this.label_TraversingCameraSyncLed3Position.Text = "Traversing camera sync LED 3 position";
            this.label_TraversingCameraSyncLed3Position.Visible = false;
            this.nqNumericTextBox_TraversingCameraTraverseResolution_mm.Location = new Point(307, 257);
            this.nqNumericTextBox_TraversingCameraTraverseResolution_mm.ValueType = nqValueType.Double;
            this.nqNumericTextBox_TraversingCameraTraverseResolution_mm.ValueChanged += this.nqNumericTextBox_TraversingCameraTraverseResolution_mm_ValueChanged;
            this.label_TraversingCameraTraverseResolution_mm.AutoSize = true;
            this.label_TraversingCameraTraverseResolution_mm.Location = new Point(10, 260);
            this.label_TraversingCameraTraverseResolution_mm.Text = "Traversing camera traverse resolution (mm)";
            this.textBox_TraversingCameraImageStabilizationRegistrationY.Location = new Point(1261, 8);
            this.textBox_TraversingCameraImageStabilizationRegistrationY.Width = 150;
            this.textBox_TraversingCameraImageStabilizationRegistrationQuality.Location = new Point(1697, 34);
            this.textBox_TraversingCameraImageStabilizationRegistrationQuality.Width = 150;
            this.nqCheckBox_TraversingCameraSoftwareTriggerEnabled.AutoSize = true;
            this.nqCheckBox_TraversingCameraSoftwareTriggerEnabled.Location = new Point(10, 281);
            this.nqCheckBox_TraversingCameraSoftwareTriggerEnabled.Text = "Traversing camera software trigger enabled";
            this.nqCheckBox_TraversingCameraSoftwareTriggerEnabled.CheckedChanged += this.nqCheckBox_TraversingCameraSoftwareTriggerEnabled_CheckedChanged;
            this.nqCheckBox_TraversingCameraUpDownMirror_norm.AutoSize = true;
            this.nqCheckBox_TraversingCameraUpDownMirror_norm.Location = new Point(10, 311);
            this.nqCheckBox_TraversingCameraUpDownMirror_norm.Text = "Traversing camera up down mirror (normal view)";
            this.nqCheckBox_TraversingCameraUpDownMirror_norm.CheckedChanged += this.nqCheckBox_TraversingCameraUpDownMirror_CheckedChanged_norm;
            this.nqCheckBox_TraversingCameraLeftRightMirror_norm.AutoSize = true;
            this.nqCheckBox_TraversingCameraLeftRightMirror_norm.Location = new Point(10, 341);
            this.nqCheckBox_TraversingCameraLeftRightMirror_norm.Text = "Traversing camera left right mirror (normal view)";
            this.nqCheckBox_TraversingCameraLeftRightMirror_norm.CheckedChanged += this.nqCheckBox_TraversingCameraLeftRightMirror_CheckedChanged_norm;
            this.nqCheckBox_TraversingCameraAndStripeCamerasHaveOppositeMechanicalYOrientations_norm.AutoSize = true;
            this.nqCheckBox_TraversingCameraAndStripeCamerasHaveOppositeMechanicalYOrientations_norm.Location = new Point(10, 371);
            this.nqCheckBox_TraversingCameraAndStripeCamerasHaveOppositeMechanicalYOrientations_norm.Text = "Traversing camera and stripe cameras have opposite mechanical y orientations (normal view)";
            this.nqCheckBox_TraversingCameraAndStripeCamerasHaveOppositeMechanicalYOrientations_norm.CheckedChanged += this.nqCheckBox_TraversingCameraAndStripeCamerasHaveOppositeMechanicalYOrientations_CheckedChanged_norm;
            this.label_BayerFilter.AutoSize = true;
            this.label_BayerFilter.Location = new Point(546, 234);
            this.label_BayerFilter.Text = "Bayer filter";
            this.label_StrobeMode.AutoSize = true;
            this.label_StrobeMode.Location = new Point(546, 259);
            this.label_StrobeMode.Text = "Strobe mode";
            this.nqComboBox_BayerFilter.DropDownStyle = ComboBoxStyle.DropDownList;
            this.nqComboBox_BayerFilter.Location = new Point(731, 231);
            this.nqComboBox_BayerFilter.Width = 200;
            this.nqComboBox_BayerFilter.SelectedIndexChanged += this.nqComboBox_BayerFilter_SelectedIndexChanged;
            this.nqComboBox_StrobeMode.DropDownStyle = ComboBoxStyle.DropDownList;
            this.nqComboBox_StrobeMode.Location = new Point(731, 256);
            this.nqComboBox_StrobeMode.Width = 200;
            this.nqComboBox_StrobeMode.SelectedIndexChanged += this.nqComboBox_StrobeMode_SelectedIndexChanged;
            this.nqCheckBox_TraversingCameraAndStripeCamerasHaveOppositeMechanicalXOrientations_norm.AutoSize = true;
            this.nqCheckBox_TraversingCameraAndStripeCamerasHaveOppositeMechanicalXOrientations_norm.Location = new Point(10, 401);
            this.nqCheckBox_TraversingCameraAndStripeCamerasHaveOppositeMechanicalXOrientations_norm.Text = "Traversing camera and stripe cameras have opposite mechanical x orientations (normal view)";
            this.nqCheckBox_TraversingCameraAndStripeCamerasHaveOppositeMechanicalXOrientations_norm.CheckedChanged += this.nqCheckBox_TraversingCameraAndStripeCamerasHaveOppositeMechanicalXOrientations_CheckedChanged_norm;
            this.lblHeightCompensationFactor.AutoSize = true;
            this.lblHeightCompensationFactor.Location = new Point(546, 284);
            this.lblHeightCompensationFactor.Text = "Height compensation factor";
            this.nqNumericTextBox_HeightCompensationFactor.Location = new Point(731, 281);
            this.nqNumericTextBox_HeightCompensationFactor.ValueType = nqValueType.Double;
            this.nqNumericTextBox_HeightCompensationFactor.ValueChanged += this.nqNumericTextBox_HeightCompensationFactor_ValueChanged;
            this.label2.AutoSize = true;
            this.label2.Location = new Point(546, 308);
            this.label2.Text = "Software trigger max FPS";
            this.nqNumericTextBox_SoftwareTriggerMaxFPS.Location = new Point(731, 305);
            this.nqNumericTextBox_SoftwareTriggerMaxFPS.ValueChanged += this.nqNumericTextBox_SoftwareTriggerMaxFPS_ValueChanged;
            this.label3.AutoSize = true;
            this.label3.Location = new Point(10, 434);
            this.label3.Text = "Traversing camera trigger offset";
            this.nqNumericTextBox_TraversingCameraTriggerOffset.Location = new Point(307, 431);
            this.nqNumericTextBox_TraversingCameraTriggerOffset.ValueChanged += this.nqNumericTextBox_TraversingCameraTriggerOffset_ValueChanged;
            this.butSetTraversingCameraTriggerOffset.Location = new Point(10, 455);
            this.butSetTraversingCameraTriggerOffset.Size = new Size(269, 30);
            this.butSetTraversingCameraTriggerOffset.Text = "Set traversing camera trigger offset";
            this.butSetTraversingCameraTriggerOffset.Click += this.butSetTraversingCameraTriggerOffset_Click;
            this.label_traversingCameraBayerFilter.AutoSize = true;
            this.label_traversingCameraBayerFilter.Location = new Point(10, 494);
            this.label_traversingCameraBayerFilter.Text = "Traversing camera bayer filter";
            this.nqComboBox_TraversingCameraBayerFilter.DropDownStyle = ComboBoxStyle.DropDownList;
            this.nqComboBox_TraversingCameraBayerFilter.Location = new Point(307, 491);
            this.nqComboBox_TraversingCameraBayerFilter.Width = 200;
            this.nqComboBox_TraversingCameraBayerFilter.SelectedIndexChanged += this.nqComboBox_TraversingCameraBayerFilter_SelectedIndexChanged;
            this.label11.AutoSize = true;
            this.label11.Location = new Point(10, 519);
            this.label11.Text = "Traversing camera edge enhancement";
            this.nqComboBox_TraversingCameraEdgeEnhancement.DropDownStyle = ComboBoxStyle.DropDownList;
            this.nqComboBox_TraversingCameraEdgeEnhancement.Location = new Point(307, 516);
            this.nqComboBox_TraversingCameraEdgeEnhancement.Width = 200;
            this.nqComboBox_TraversingCameraEdgeEnhancement.SelectedIndexChanged += this.nqComboBox_TraversingCameraEdgeEnhancement_SelectedIndexChanged;
            this.lblDefectAccumulation.AutoSize = true;
            this.lblDefectAccumulation.Location = new Point(10, 148);
            this.lblDefectAccumulation.Text = "Defect accumulation";
            this.nqNumericTextBox_DefectAccumulation.Location = new Point(149, 145);
            this.nqNumericTextBox_DefectAccumulation.ValueChanged += this.nqNumericTextBox_DefectAccumulation_ValueChanged;
            this.panel1.Controls.AddRange(new Control[] {
            this.button_LedRight,
            this.button_LedLeft,
            this.textBox_TriggerLine});
            this.panel1.Location = new Point(1261, 58);
            this.panel1.Size = new Size(158, 110);
            this.button_LedRight.Location = new Point(4, 8);
            this.button_LedRight.Size = new Size(100, 30);
            this.button_LedRight.Text = "LED right";
            this.button_LedRight.Click += this.button_LedRight_Click;
            this.button_LedLeft.Location = new Point(4, 44);
            this.button_LedLeft.Size = new Size(100, 30);
            this.button_LedLeft.Text = "LED left";
            this.button_LedLeft.Click += this.button_LedLeft_Click;
            this.textBox_TriggerLine.Location = new Point(4, 80);
            this.textBox_TriggerLine.Width = 150;
            this.nqNumericTextBox_TriggerOffset_mm.Location = new Point(4, 8);
            this.nqNumericTextBox_TriggerOffset_mm.ValueType = nqValueType.Double;
            this.nqNumericTextBox_CylinderLength_mm.Location = new Point(4, 34);
            this.nqNumericTextBox_CylinderLength_mm.ValueType = nqValueType.Double;
            this.btnSendTriggerOffset.Location = new Point(4, 60);
            this.btnSendTriggerOffset.Size = new Size(157, 30);
            this.btnSendTriggerOffset.Text = "Send trigger offset";
            this.btnSendTriggerOffset.Click += this.btnSendTriggerOffset_Click;
            this.btnSendCylinderLength.Location = new Point(4, 96);
            this.btnSendCylinderLength.Size = new Size(164, 30);
            this.btnSendCylinderLength.Text = "Send cylinder length";
            this.btnSendCylinderLength.Click += this.btnSendCylinderLength_Click;
            this.btnTCDebugRefresh.Location = new Point(10, 8);
            this.btnTCDebugRefresh.Size = new Size(137, 30);
            this.btnTCDebugRefresh.Text = "TC debug refresh";
            this.btnTCDebugRefresh.Click += this.btnTCDebugRefresh_Click;
            this.panel2.Controls.AddRange(new Control[] {
            this.nqNumericTextBox_TriggerOffset_mm,
            this.nqNumericTextBox_CylinderLength_mm,
            this.btnSendTriggerOffset,
            this.btnSendCylinderLength,
            this.TextBox_TriggerOffset_enc,
            this.TextBox_CylinderLength_enc,
            this.label15});
            this.panel2.Location = new Point(10, 44);
            this.panel2.Size = new Size(297, 186);
            this.TextBox_TriggerOffset_enc.Location = new Point(4, 132);
            this.TextBox_TriggerOffset_enc.Width = 150;
            this.TextBox_CylinderLength_enc.Location = new Point(143, 158);
            this.TextBox_CylinderLength_enc.Width = 150;
            this.label15.AutoSize = true;
            this.label15.Location = new Point(4, 161);
            this.label15.Text = "Cylinder length enc";
            this.label13.AutoSize = true;
            this.label13.Location = new Point(10, 236);
            this.label14.AutoSize = true;
            this.label14.Location = new Point(10, 259);
            this.label12.AutoSize = true;
            this.label12.Location = new Point(10, 282);
            this.label_HardwareFullResolution.AutoSize = true;
            this.label_HardwareFullResolution.Location = new Point(10, 305);
            this.label17.AutoSize = true;
            this.label17.Location = new Point(10, 328);
            this.label16.AutoSize = true;
            this.label16.Location = new Point(10, 351);
            this.label18.AutoSize = true;
            this.label18.Location = new Point(10, 374);
            this.lbl_Bit4.AutoSize = true;
            this.lbl_Bit4.Location = new Point(10, 397);
            this.lbl_Bit3.AutoSize = true;
            this.lbl_Bit3.Location = new Point(10, 420);
            this.lbl_Bit2.AutoSize = true;
            this.lbl_Bit2.Location = new Point(10, 443);
            this.lbl_Bit1.AutoSize = true;
            this.lbl_Bit1.Location = new Point(10, 466);
            this.lbl_Bit0.AutoSize = true;
            this.lbl_Bit0.Location = new Point(10, 489);
            this.label27.AutoSize = true;
            this.label27.Location = new Point(10, 512);
            this.label25.AutoSize = true;
            this.label25.Location = new Point(10, 535);
            this.label23.AutoSize = true;
            this.label23.Location = new Point(10, 558);
            this.label21.AutoSize = true;
            this.label21.Location = new Point(10, 581);
            this.label19.AutoSize = true;
            this.label19.Location = new Point(10, 604);
            this.nqCheckBox_TraverseI2C_Write.AutoSize = true;
            this.nqCheckBox_TraverseI2C_Write.Location = new Point(323, 8);
            this.nqCheckBox_TraverseI2C_Write.Text = "Traverse I2 c write";
            this.nqCheckBox_TraverseI2C_Write.CheckedChanged += this.nqCheckBox_TraverseI2C_Write_CheckedChanged;
            this.nqCheckBox_TraverseI2C_Read.AutoSize = true;
            this.nqCheckBox_TraverseI2C_Read.Location = new Point(323, 38);
            this.nqCheckBox_TraverseI2C_Read.Text = "Traverse I2 c read";
            this.nqCheckBox_TraverseI2C_Read.CheckedChanged += this.nqCheckBox_TraverseI2C_Read_CheckedChanged;
            this.nqCheckBox_MasterI2C_Write.AutoSize = true;
            this.nqCheckBox_MasterI2C_Write.Location = new Point(323, 68);
            this.nqCheckBox_MasterI2C_Write.Text = "Master I2 c write";
            this.nqCheckBox_MasterI2C_Write.CheckedChanged += this.nqCheckBox_MasterI2C_Write_CheckedChanged;
            this.nqCheckBox_MasterI2C_Read.AutoSize = true;
            this.nqCheckBox_MasterI2C_Read.Location = new Point(323, 98);
            this.nqCheckBox_MasterI2C_Read.Text = "Master I2 c read";
            this.nqCheckBox_MasterI2C_Read.CheckedChanged += this.nqCheckBox_MasterI2C_Read_CheckedChanged;
            this.label24.AutoSize = true;
            this.label24.Location = new Point(323, 128);
            this.label22.AutoSize = true;
            this.label22.Location = new Point(323, 151);
            this.lbl_I2C_Write.AutoSize = true;
            this.lbl_I2C_Write.Location = new Point(323, 174);
            this.lbl_I2C_Write.Text = "I2 c write";
            this.lbl_I2C_Read.AutoSize = true;
            this.lbl_I2C_Read.Location = new Point(323, 197);
            this.lbl_I2C_Read.Text = "I2 c read";
            this.label20.AutoSize = true;
            this.label20.Location = new Point(4, 11);
            this.label20.Text = "TC debug log";
            this.panel3.Controls.AddRange(new Control[] {
            this.label20,
            this.tbxTCDebugLog,
            this.nqCheckBox_TCDebugScroll});
            this.panel3.Location = new Point(323, 220);
            this.panel3.Size = new Size(621, 206);
            this.tbxTCDebugLog.Location = new Point(97, 8);
            this.tbxTCDebugLog.Multiline = true;
            this.tbxTCDebugLog.ScrollBars = ScrollBars.Vertical;
            this.tbxTCDebugLog.Size = new Size(520, 160);
            this.nqCheckBox_TCDebugScroll.AutoSize = true;
            this.nqCheckBox_TCDebugScroll.Location = new Point(4, 172);
            this.nqCheckBox_TCDebugScroll.Text = "TC debug scroll";
            this.label26.AutoSize = true;
            this.label26.Location = new Point(323, 432);
            this.label36.AutoSize = true;
            this.label36.Location = new Point(323, 455);
            this.label35.AutoSize = true;
            this.label35.Location = new Point(323, 478);
            this.label34.AutoSize = true;
            this.label34.Location = new Point(323, 501);
            this.label33.AutoSize = true;
            this.label33.Location = new Point(323, 524);
            this.label32.AutoSize = true;
            this.label32.Location = new Point(323, 547);
            this.label31.AutoSize = true;
            this.label31.Location = new Point(323, 570);
            this.label30.AutoSize = true;
            this.label30.Location = new Point(323, 593);
            this.label44.AutoSize = true;
            this.label44.Location = new Point(960, 8);
            this.label43.AutoSize = true;
            this.label43.Location = new Point(960, 31);
            this.label42.AutoSize = true;
            this.label42.Location = new Point(960, 54);
            this.label41.AutoSize = true;
            this.label41.Location = new Point(960, 77);
            this.label40.AutoSize = true;
            this.label40.Location = new Point(960, 100);
            this.label39.AutoSize = true;
            this.label39.Location = new Point(960, 123);
            this.label38.AutoSize = true;
            this.label38.Location = new Point(960, 146);
            this.label37.AutoSize = true;
            this.label37.Location = new Point(960, 169);
            this.label29.AutoSize = true;
            this.label29.Location = new Point(960, 192);
            this.label28.AutoSize = true;
            this.label28.Location = new Point(960, 215);
            this.nqCheckBox_LEDWarn.AutoSize = true;
            this.nqCheckBox_LEDWarn.Location = new Point(960, 238);
            this.nqCheckBox_LEDWarn.Text = "LED warn";
            this.nqCheckBox_LEDWarn.CheckedChanged += this.nqCheckBox_LEDWarn_CheckedChanged;
            this.nqCheckBox_SoundModeOn.AutoSize = true;
            this.nqCheckBox_SoundModeOn.Location = new Point(960, 268);
            this.nqCheckBox_SoundModeOn.Text = "Sound mode on";
            this.nqCheckBox_SoundModeOn.CheckedChanged += this.nqCheckBox_SoundModeOn_CheckedChanged;
            this.panel4.Controls.AddRange(new Control[] {
            this.btnSaveSimStream,
            this.panel5});
            this.panel4.Location = new Point(10, 8);
            this.panel4.Size = new Size(239, 246);
            this.btnSaveSimStream.Location = new Point(4, 8);
            this.btnSaveSimStream.Size = new Size(131, 30);
            this.btnSaveSimStream.Text = "Save sim stream";
            this.btnSaveSimStream.Click += this.btnSaveSimStream_Click;
            this.nqCheckBox_RecordOptionWrongLedCode.AutoSize = true;
            this.nqCheckBox_RecordOptionWrongLedCode.Location = new Point(4, 8);
            this.nqCheckBox_RecordOptionWrongLedCode.Text = "Record option wrong LED code";
            this.nqCheckBox_RecordOptionWrongLedCode.CheckedChanged += this.nqCheckBox_RecordOptionWrongLedCode_CheckedChanged;
            this.nqCheckBox_RecordOptionAnyLedCode.AutoSize = true;
            this.nqCheckBox_RecordOptionAnyLedCode.Location = new Point(4, 38);
            this.nqCheckBox_RecordOptionAnyLedCode.Text = "Record option any LED code";
            this.nqCheckBox_RecordOptionAnyLedCode.CheckedChanged += this.nqCheckBox_RecordOptionAnyLedCode_CheckedChanged;
            this.nqCheckBox_RecordSimulationLedCode.AutoSize = true;
            this.nqCheckBox_RecordSimulationLedCode.Location = new Point(4, 68);
            this.nqCheckBox_RecordSimulationLedCode.Text = "Record simulation LED code";
            this.nqCheckBox_RecordSimulationLedCode.CheckedChanged += this.nqCheckBox_RecordLedCode_CheckedChanged;
            this.nqCheckBox_RecordLineNumbers.AutoSize = true;
            this.nqCheckBox_RecordLineNumbers.Location = new Point(4, 98);
            this.nqCheckBox_RecordLineNumbers.Text = "Record line numbers";
            this.nqCheckBox_RecordLineNumbers.CheckedChanged += this.nqCheckBox_RecordLineNumbers_CheckedChanged;
            this.panel5.Controls.AddRange(new Control[] {
            this.nqCheckBox_RecordOptionWrongLedCode,
            this.nqCheckBox_RecordOptionAnyLedCode,
            this.nqCheckBox_RecordSimulationLedCode,
            this.nqCheckBox_RecordLineNumbers,
            this.nqCheckBox_RecordOptionGoodLedCode,
            this.nqCheckBox_RecorderStartLiveRecording});
            this.panel5.Location = new Point(4, 44);
            this.panel5.Size = new Size(231, 192);
            this.nqCheckBox_RecordOptionGoodLedCode.AutoSize = true;
            this.nqCheckBox_RecordOptionGoodLedCode.Location = new Point(4, 128);
            this.nqCheckBox_RecordOptionGoodLedCode.Text = "Record option good LED code";
            this.nqCheckBox_RecordOptionGoodLedCode.CheckedChanged += this.nqCheckBox_RecordOptionGoodLedCode_CheckedChanged;
            this.nqTextButton_TraversingCameraStartPositionCalibration.Location = new Point(1261, 174);
            this.nqTextButton_TraversingCameraStartPositionCalibration.Size = new Size(322, 30);
            this.nqTextButton_TraversingCameraStartPositionCalibration.Text = "Traversing camera start position calibration";
            this.nqTextButton_TraversingCameraStartPositionCalibration.Click += this.nqTextButton_TraversingCameraStartPositionCalibration_Click;
            this.label45.AutoSize = true;
            this.label45.Location = new Point(1261, 210);
            this.label_TraversingCameraColorSaturation.AutoSize = true;
            this.label_TraversingCameraColorSaturation.Location = new Point(1261, 233);
            this.label_TraversingCameraColorSaturation.Text = "Traversing camera color saturation";
            this.label_TraversingCameraReferenceImageUpdateInterval.AutoSize = true;
            this.label_TraversingCameraReferenceImageUpdateInterval.Location = new Point(1261, 259);
            this.label_TraversingCameraReferenceImageUpdateInterval.Text = "Traversing camera reference image update interval";
            this.nqNumericTextBox_TraversingCameraReferenceImageUpdateInterval.Location = new Point(1697, 256);
            this.nqNumericTextBox_TraversingCameraReferenceImageUpdateInterval.ValueChanged += this.nqNumericTextBox_TraversingCameraReferenceImageUpdateInterval_ValueChanged;
            this.label_TraversingCameraReferenceImage.AutoSize = true;
            this.label_TraversingCameraReferenceImage.Location = new Point(1261, 280);
            this.label_TraversingCameraReferenceImage.Text = "Traversing camera reference image";
            this.label_WebMovementMax.AutoSize = true;
            this.label_WebMovementMax.Location = new Point(546, 329);
            this.label46.AutoSize = true;
            this.label46.Location = new Point(546, 352);
            this.nqCheckBox_MissingTriggerDetection.AutoSize = true;
            this.nqCheckBox_MissingTriggerDetection.Location = new Point(546, 375);
            this.nqCheckBox_MissingTriggerDetection.Text = "Missing trigger detection";
            this.nqCheckBox_MissingTriggerDetection.CheckedChanged += this.nqCheckBox_MissingTriggerDetection_CheckedChanged;
            this.button_Save1error.Location = new Point(4, 8);
            this.button_Save1error.Size = new Size(111, 30);
            this.button_Save1error.Text = "Save 1 error";
            this.button_Save1error.Click += this.button_Save1error_Click;
            this.panel6.Controls.AddRange(new Control[] {
            this.button_Save1error,
            this.label47,
            this.label48,
            this.button_Save10error,
            this.label49,
            this.button_Generate1error});
            this.panel6.Location = new Point(546, 405);
            this.panel6.Size = new Size(306, 189);
            this.label47.AutoSize = true;
            this.label47.Location = new Point(4, 44);
            this.label48.AutoSize = true;
            this.label48.Location = new Point(4, 67);
            this.button_Save10error.Location = new Point(4, 90);
            this.button_Save10error.Size = new Size(117, 30);
            this.button_Save10error.Text = "Save 10 error";
            this.button_Save10error.Click += this.button_Save10error_Click;
            this.label49.AutoSize = true;
            this.label49.Location = new Point(4, 126);
            this.label49.Text = "Number of missing trigger as emergency error";
            this.button_Generate1error.Location = new Point(4, 149);
            this.button_Generate1error.Size = new Size(137, 30);
            this.button_Generate1error.Text = "Generate 1 error";
            this.button_Generate1error.Click += this.button_Generate1error_Click;
            this.nqNumericUpDown_NumberOfMissingTriggerAsEmergencyError.Location = new Point(4, 8);
            this.nqNumericUpDown_NumberOfMissingTriggerAsEmergencyError.Width = 90;
            this.nqNumericUpDown_NumberOfMissingTriggerAsEmergencyError.ValueChanged += this.nqNumericUpDown_NumberOfMissingTriggerAsEmergencyError_ValueChanged;
            this.panel7.Controls.AddRange(new Control[] {
            this.nqNumericUpDown_NumberOfMissingTriggerAsEmergencyError,
            this.label50});
            this.panel7.Location = new Point(947, 8);
            this.panel7.Size = new Size(248, 61);
            this.label50.AutoSize = true;
            this.label50.Location = new Point(4, 34);
            this.labelDistanceMonitoringMaxNumberOfZones.AutoSize = true;
            this.labelDistanceMonitoringMaxNumberOfZones.Location = new Point(10, 11);
            this.labelDistanceMonitoringMaxNumberOfZones.Text = "Distance monitoring max number of zones";
            this.nqNumericTextBoxDistanceMonitoringMaxNumberOfZones.Location = new Point(486, 8);
            this.nqNumericTextBoxDistanceMonitoringMaxNumberOfZones.ValueChanged += this.nqNumericTextBoxDistanceMonitoringMaxNumberOfZones_ValueChanged;
            this.labelMaximumNumberOfPixelsPerProcessingLine.AutoSize = true;
            this.labelMaximumNumberOfPixelsPerProcessingLine.Location = new Point(10, 32);
            this.labelMaximumNumberOfPixelsPerProcessingLine.Text = "Maximum number of pixels per processing line";
            this.nqNumericTextBoxDistanceMonitoringMaximumNumberOfPixelsPerProcessingLine.Location = new Point(10, 55);
            this.nqNumericTextBoxDistanceMonitoringMaximumNumberOfPixelsPerProcessingLine.ValueChanged += this.nqNumericTextBoxDistanceMonitoringMaximumNumberOfPixelsPerProcessingLine_ValueChanged;
            this.labelDistanceMonitoringMaximumNumberOfLines.AutoSize = true;
            this.labelDistanceMonitoringMaximumNumberOfLines.Location = new Point(10, 84);
            this.labelDistanceMonitoringMaximumNumberOfLines.Text = "Distance monitoring maximum number of lines";
            this.nqNumericTextBoxDistanceMonitoringMaximumNumberOfLines.Location = new Point(486, 81);
            this.nqNumericTextBoxDistanceMonitoringMaximumNumberOfLines.ValueChanged += this.nqNumericTextBoxDistanceMonitoringMaximumNumberOfLines_ValueChanged;
            this.labelDistanceMonitoringInitialNumberOfProcessingLinesPerMeasurement.AutoSize = true;
            this.labelDistanceMonitoringInitialNumberOfProcessingLinesPerMeasurement.Location = new Point(10, 108);
            this.labelDistanceMonitoringInitialNumberOfProcessingLinesPerMeasurement.Text = "Distance monitoring initial number of processing lines per measurement";
            this.nqNumericTextBoxDistanceMonitoringInitialNumberOfProcessingLinesPerMeasurement.Location = new Point(486, 105);
            this.nqNumericTextBoxDistanceMonitoringInitialNumberOfProcessingLinesPerMeasurement.ValueChanged += this.nqNumericTextBoxDistanceMonitoringInitialNumberOfProcessingLinesPerMeasurement_ValueChanged;
            this.labelDistanceMonitoringInitialNumberOfPixelsPerProcessingLine.AutoSize = true;
            this.labelDistanceMonitoringInitialNumberOfPixelsPerProcessingLine.Location = new Point(10, 132);
            this.labelDistanceMonitoringInitialNumberOfPixelsPerProcessingLine.Text = "Distance monitoring initial number of pixels per processing line";
            this.nqNumericTextBoxDistanceMonitoringInitialNumberOfPixelsPerProcessingLine.Location = new Point(486, 129);
            this.nqNumericTextBoxDistanceMonitoringInitialNumberOfPixelsPerProcessingLine.ValueChanged += this.nqNumericTextBoxDistanceMonitoringInitialNumberOfPixelsPerProcessingLine_ValueChanged;
            this.labelDistanceMonitoringMinimumGradientPerEdgePixel.AutoSize = true;
            this.labelDistanceMonitoringMinimumGradientPerEdgePixel.Location = new Point(10, 156);
            this.labelDistanceMonitoringMinimumGradientPerEdgePixel.Text = "Distance monitoring minimum gradient per edge pixel";
            this.nqNumericTextBoxDistanceMonitoringMinimumGradientPerEdgePixel.Location = new Point(486, 153);
            this.nqNumericTextBoxDistanceMonitoringMinimumGradientPerEdgePixel.ValueChanged += this.nqNumericTextBoxDistanceMonitoringMinimumGradientPerEdgePixel_ValueChanged;
            this.nqComboBoxDistanceMonitoringFilter.Items.AddRange(new object[] {
            "None",
            "Gauss",
            "Average"});
            this.nqComboBoxDistanceMonitoringFilter.DropDownStyle = ComboBoxStyle.DropDownList;
            this.nqComboBoxDistanceMonitoringFilter.Location = new Point(486, 177);
            this.nqComboBoxDistanceMonitoringFilter.Width = 200;
            this.nqComboBoxDistanceMonitoringFilter.SelectedIndexChanged += this.nqComboBoxDistanceMonitoringFilter_SelectedIndexChanged;
            this.labelDistanceMonitoringFilter.AutoSize = true;
            this.labelDistanceMonitoringFilter.Location = new Point(10, 180);
            this.labelDistanceMonitoringFilter.Text = "Distance monitoring filter";
            this.labelDistanceMonitoringProcessingAreaTransparency.AutoSize = true;
            this.labelDistanceMonitoringProcessingAreaTransparency.Location = new Point(10, 205);
            this.labelDistanceMonitoringProcessingAreaTransparency.Text = "Distance monitoring processing area transparency";
            this.nqNumericTextBoxDistanceMonitoringProcessingAreaTransparency.Location = new Point(486, 202);
            this.nqNumericTextBoxDistanceMonitoringProcessingAreaTransparency.ValueChanged += this.nqNumericTextBoxDistanceMonitoringProcessingAreaTransparency_ValueChanged;
            this.nqComboBoxDistanceMonitoringProcessingAreaColor.Location = new Point(486, 226);
            this.nqComboBoxDistanceMonitoringProcessingAreaColor.Width = 200;
            this.nqComboBoxDistanceMonitoringProcessingAreaColor.SelectedIndexChanged += this.nqComboBoxDistanceMonitoringProcessingAreaColor_SelectedIndexChanged;
            this.labelDistanceMonitoringProcessingAreaColor.AutoSize = true;
            this.labelDistanceMonitoringProcessingAreaColor.Location = new Point(10, 229);
            this.labelDistanceMonitoringProcessingAreaColor.Text = "Distance monitoring processing area color";
            this.label51.AutoSize = true;
            this.label51.Location = new Point(10, 251);
            this.nqNumericTextBox_Waste_SampleDistance.Location = new Point(255, 135);
            this.nqNumericTextBox_Waste_SampleDistance.ValueChanged += this.nqNumericTextBox_Waste_SampleDistance_ValueChanged;
            this.nqNumericTextBox_Waste_ActivationCount.Location = new Point(255, 159);
            this.nqNumericTextBox_Waste_ActivationCount.ValueChanged += this.nqNumericTextBox_Waste_ActivationCount_ValueChanged;
            this.label_Waste_SampleDistance.AutoSize = true;
            this.label_Waste_SampleDistance.Location = new Point(10, 138);
            this.label_Waste_SampleDistance.Text = "Waste sample distance";
            this.label_Waste_ActivationCount.AutoSize = true;
            this.label_Waste_ActivationCount.Location = new Point(10, 162);
            this.label_Waste_ActivationCount.Text = "Waste activation count";
            this.nqCheckBoxDMDebugDisableMeasurement.AutoSize = true;
            this.nqCheckBoxDMDebugDisableMeasurement.Location = new Point(10, 8);
            this.nqCheckBoxDMDebugDisableMeasurement.Text = "DM debug disable measurement";
            this.nqCheckBoxDMDebugDisableMeasurement.CheckedChanged += this.nqCheckBoxDMDebugDisableMeasurement_CheckedChanged;
            this.nqCheckBoxDMDebugHideResults.AutoSize = true;
            this.nqCheckBoxDMDebugHideResults.Location = new Point(10, 38);
            this.nqCheckBoxDMDebugHideResults.Text = "DM debug hide results";
            this.nqCheckBoxDMDebugHideResults.CheckedChanged += this.nqCheckBoxDMDebugHideResults_CheckedChanged;
            this.nqCheckBoxDMDebugDisableInspection.AutoSize = true;
            this.nqCheckBoxDMDebugDisableInspection.Location = new Point(10, 68);
            this.nqCheckBoxDMDebugDisableInspection.Text = "DM debug disable inspection";
            this.nqCheckBoxDMDebugDisableInspection.CheckedChanged += this.nqCheckBoxDMDebugDisableInspection_CheckedChanged;
            this.nqCheckBoxShowGrayValueProfileInEditor.AutoSize = true;
            this.nqCheckBoxShowGrayValueProfileInEditor.Location = new Point(10, 98);
            this.nqCheckBoxShowGrayValueProfileInEditor.Text = "Show gray value profile in editor";
            this.nqCheckBoxShowGrayValueProfileInEditor.CheckedChanged += this.nqCheckBoxShowGrayValueProfileInEditor_CheckedChanged;
            this.nqComboBoxDistanceMonitoringProtocolEntryFrequency.Items.AddRange(new object[] {
            "All measurements",
            "Half of goods",
            "Third of goods",
            "Quarter of goods",
            "Fifth of goods",
            "Tenth of goods",
            "Defects only",
            "Disabled"});
            this.nqComboBoxDistanceMonitoringProtocolEntryFrequency.DropDownStyle = ComboBoxStyle.DropDownList;
            this.nqComboBoxDistanceMonitoringProtocolEntryFrequency.Location = new Point(314, 128);
            this.nqComboBoxDistanceMonitoringProtocolEntryFrequency.Width = 200;
            this.nqComboBoxDistanceMonitoringProtocolEntryFrequency.SelectedIndexChanged += this.nqComboBoxDistanceMonitoringProtocolEntryFrequency_SelectedIndexChanged;
            this.labelDistanceMonitoringProtocolEntryFrequency.AutoSize = true;
            this.labelDistanceMonitoringProtocolEntryFrequency.Location = new Point(10, 131);
            this.labelDistanceMonitoringProtocolEntryFrequency.Text = "Distance monitoring protocol entry frequency";
            this.nqComboBoxDistanceMonitoringSkipMeasurements.Items.AddRange(new object[] {
            "0",
            "1",
            "2",
            "3",
            "4",
            "5"});
            this.nqComboBoxDistanceMonitoringSkipMeasurements.DropDownStyle = ComboBoxStyle.DropDownList;
            this.nqComboBoxDistanceMonitoringSkipMeasurements.Location = new Point(314, 153);
            this.nqComboBoxDistanceMonitoringSkipMeasurements.Width = 200;
            this.nqComboBoxDistanceMonitoringSkipMeasurements.SelectedIndexChanged += this.nqComboBoxDistanceMonitoringSkipMeasurements_SelectedIndexChanged;
            this.labelDistanceMonitoringSkipMeasurements.AutoSize = true;
            this.labelDistanceMonitoringSkipMeasurements.Location = new Point(10, 156);
            this.labelDistanceMonitoringSkipMeasurements.Text = "Distance monitoring skip measurements";
            this.nqCheckBox_InvertEncoderDirection_alt1.AutoSize = true;
            this.nqCheckBox_InvertEncoderDirection_alt1.Location = new Point(947, 75);
            this.nqCheckBox_InvertEncoderDirection_alt1.Text = "Invert encoder direction (alt. 1 view)";
            this.nqCheckBox_InvertEncoderDirection_alt1.CheckedChanged += this.nqCheckBox_InvertEncoderDirection_CheckedChanged_alt1;
            this.nqCheckBox_RotateLiveImage_alt1.AutoSize = true;
            this.nqCheckBox_RotateLiveImage_alt1.Location = new Point(947, 105);
            this.nqCheckBox_RotateLiveImage_alt1.Text = "Rotate live image (alt. 1 view)";
            this.nqCheckBox_RotateLiveImage_alt1.CheckedChanged += this.nqCheckBox_RotateLiveImage_CheckedChanged_alt1;
            this.nqCheckBox_EnableUpDownMirror_alt1.AutoSize = true;
            this.nqCheckBox_EnableUpDownMirror_alt1.Location = new Point(947, 135);
            this.nqCheckBox_EnableUpDownMirror_alt1.Text = "Enable up down mirror (alt. 1 view)";
            this.nqCheckBox_EnableUpDownMirror_alt1.CheckedChanged += this.nqCheckBox_EnableUpDownMirror_CheckedChanged_alt1;
            this.nqCheckBox_EnableLeftRightMirror_alt1.AutoSize = true;
            this.nqCheckBox_EnableLeftRightMirror_alt1.Location = new Point(947, 165);
            this.nqCheckBox_EnableLeftRightMirror_alt1.Text = "Enable left right mirror (alt. 1 view)";
            this.nqCheckBox_EnableLeftRightMirror_alt1.CheckedChanged += this.nqCheckBox_EnableLeftRightMirror_CheckedChanged_alt1;
            this.nqCheckBox_HasAlt1WebViewing.AutoSize = true;
            this.nqCheckBox_HasAlt1WebViewing.Location = new Point(947, 195);
            this.nqCheckBox_HasAlt1WebViewing.Text = "Has alt 1 web viewing";
            this.nqCheckBox_HasAlt1WebViewing.CheckedChanged += this.nqCheckBox_HasAlt1WebViewing_CheckedChanged;
            this.lblInverEncoderDirection.AutoSize = true;
            this.lblInverEncoderDirection.Location = new Point(947, 225);
            this.lblInverEncoderDirection.Text = "Inver encoder direction";
            this.lblRotateLiveImage.AutoSize = true;
            this.lblRotateLiveImage.Location = new Point(947, 248);
            this.lblRotateLiveImage.Text = "Rotate live image";
            this.lblMirrorUpDown.AutoSize = true;
            this.lblMirrorUpDown.Location = new Point(947, 271);
            this.lblMirrorUpDown.Text = "Mirror up down";
            this.lblMirrorLeftRight.AutoSize = true;
            this.lblMirrorLeftRight.Location = new Point(947, 294);
            this.lblMirrorLeftRight.Text = "Mirror left right";
            this.lblPlacementOffset.AutoSize = true;
            this.lblPlacementOffset.Location = new Point(10, 433);
            this.lblPlacementOffset.Text = "Placement offset";
            this.nqNumericTextBox_PlacementOffset.Location = new Point(175, 430);
            this.nqNumericTextBox_PlacementOffset.ValueChanged += this.nqNumericTextBox_PlacementOffset_ValueChanged;
            this.label52.AutoSize = true;
            this.label52.Location = new Point(947, 317);
            this.label53.AutoSize = true;
            this.label53.Location = new Point(947, 340);
            this.label54.AutoSize = true;
            this.label54.Location = new Point(947, 363);
            this.label55.AutoSize = true;
            this.label55.Location = new Point(947, 386);
            this.nqCheckBox_TraversingCameraAndStripeCamerasHaveOppositeMechanicalXOrientations_alt1.AutoSize = true;
            this.nqCheckBox_TraversingCameraAndStripeCamerasHaveOppositeMechanicalXOrientations_alt1.Location = new Point(10, 541);
            this.nqCheckBox_TraversingCameraAndStripeCamerasHaveOppositeMechanicalXOrientations_alt1.Text = "Traversing camera and stripe cameras have opposite mechanical x orientations (alt. 1 view)";
            this.nqCheckBox_TraversingCameraAndStripeCamerasHaveOppositeMechanicalXOrientations_alt1.CheckedChanged += this.nqCheckBox_TraversingCameraAndStripeCamerasHaveOppositeMechanicalXOrientations_CheckedChanged_alt1;
            this.nqCheckBox_TraversingCameraAndStripeCamerasHaveOppositeMechanicalYOrientations_alt1.AutoSize = true;
            this.nqCheckBox_TraversingCameraAndStripeCamerasHaveOppositeMechanicalYOrientations_alt1.Location = new Point(10, 571);
            this.nqCheckBox_TraversingCameraAndStripeCamerasHaveOppositeMechanicalYOrientations_alt1.Text = "Traversing camera and stripe cameras have opposite mechanical y orientations (alt. 1 view)";
            this.nqCheckBox_TraversingCameraAndStripeCamerasHaveOppositeMechanicalYOrientations_alt1.CheckedChanged += this.nqCheckBox_TraversingCameraAndStripeCamerasHaveOppositeMechanicalYOrientations_CheckedChanged_alt1;
            this.nqCheckBox_TraversingCameraUpDownMirror_alt1.AutoSize = true;
            this.nqCheckBox_TraversingCameraUpDownMirror_alt1.Location = new Point(652, 8);
            this.nqCheckBox_TraversingCameraUpDownMirror_alt1.Text = "Traversing camera up down mirror (alt. 1 view)";
            this.nqCheckBox_TraversingCameraUpDownMirror_alt1.CheckedChanged += this.nqCheckBox_TraversingCameraUpDownMirror_CheckedChanged_alt1;
            this.nqCheckBox_TraversingCameraLeftRightMirror_alt1.AutoSize = true;
            this.nqCheckBox_TraversingCameraLeftRightMirror_alt1.Location = new Point(652, 38);
            this.nqCheckBox_TraversingCameraLeftRightMirror_alt1.Text = "Traversing camera left right mirror (alt. 1 view)";
            this.nqCheckBox_TraversingCameraLeftRightMirror_alt1.CheckedChanged += this.nqCheckBox_TraversingCameraLeftRightMirror_CheckedChanged_alt1;
            this.lblAvailableCoresThreads.AutoSize = true;
            this.lblAvailableCoresThreads.Location = new Point(10, 310);
            this.lblAvailableCoresThreads.Text = "Available cores threads";
            this.tbxAvailableCoresThreads.Location = new Point(175, 307);
            this.tbxAvailableCoresThreads.Width = 150;
            this.gbxHRDefectSizeMatrix.Controls.AddRange(new Control[] {
            this.nqComboBox_HRMatrixInspectionDefect,
            this.nqNumericTextBox_HRDefectSplashLengthMatrix,
            this.label_HRDefectSplashLengthMatrix,
            this.nqNumericTextBox_HRDefectMinWidthMatrix,
            this.nqNumericTextBox_HRDefectMinHeightMatrix,
            this.lblHRDefectMinHeightMatrix,
            this.lblHRDefectMinWidthMatrix});
            this.gbxHRDefectSizeMatrix.Location = new Point(10, 8);
            this.gbxHRDefectSizeMatrix.Size = new Size(332, 131);
            this.gbxHRDefectSizeMatrix.Text = "HR defect size matrix";
            this.nqNumericTextBox_MinimumDensityInPercentMatrix.Location = new Point(261, 145);
            this.nqNumericTextBox_MinimumDensityInPercentMatrix.ValueChanged += this.nqNumericTextBox_MinimumDensityInPercentMatrix_ValueChanged;
            this.label_MinimumDensityInPercentMatrix.AutoSize = true;
            this.label_MinimumDensityInPercentMatrix.Location = new Point(10, 148);
            this.label_MinimumDensityInPercentMatrix.Text = "Minimum density in percent matrix";
            this.nqComboBox_HRMatrixInspectionDefect.DropDownStyle = ComboBoxStyle.DropDownList;
            this.nqComboBox_HRMatrixInspectionDefect.Location = new Point(10, 22);
            this.nqComboBox_HRMatrixInspectionDefect.Width = 200;
            this.nqComboBox_HRMatrixInspectionDefect.SelectedIndexChanged += this.DefectSizeProfileChanged;
            this.nqNumericTextBox_HRDefectSplashLengthMatrix.Location = new Point(222, 49);
            this.nqNumericTextBox_HRDefectSplashLengthMatrix.ValueChanged += this.nqNumericTextBox_HRDefectSplashLengthMatrix_ValueChanged;
            this.label_HRDefectSplashLengthMatrix.AutoSize = true;
            this.label_HRDefectSplashLengthMatrix.Location = new Point(10, 52);
            this.label_HRDefectSplashLengthMatrix.Text = "HR defect splash length matrix";
            this.nqNumericTextBox_HRDefectMinWidthMatrix.Location = new Point(222, 73);
            this.nqNumericTextBox_HRDefectMinWidthMatrix.ValueChanged += this.nqNumericTextBox_HRDefectMinWidthMatrix_ValueChanged;
            this.nqNumericTextBox_HRDefectMinHeightMatrix.Location = new Point(222, 97);
            this.nqNumericTextBox_HRDefectMinHeightMatrix.ValueChanged += this.nqNumericTextBox_HRDefectMinHeightMatrix_ValueChanged;
            this.lblHRDefectMinHeightMatrix.AutoSize = true;
            this.lblHRDefectMinHeightMatrix.Location = new Point(10, 100);
            this.lblHRDefectMinHeightMatrix.Text = "HR defect min height matrix";
            this.lblHRDefectMinWidthMatrix.AutoSize = true;
            this.lblHRDefectMinWidthMatrix.Location = new Point(10, 76);
            this.lblHRDefectMinWidthMatrix.Text = "HR defect min width matrix";
            this.gbxHRDefectSizeSecondary.Controls.AddRange(new Control[] {
            this.nqComboBox_HRSecondaryInspectionDefect,
            this.nqNumericTextBox_HRDefectSplashLengthSecondary,
            this.label_HRDefectSplashLengthSecondary,
            this.nqNumericTextBox_HRDefectMinWidthSecondary,
            this.nqNumericTextBox_HRDefectMinHeightSecondary,
            this.lblHRDefectMinHeightSecondary,
            this.lblHRDefectMinWidthSecondary});
            this.gbxHRDefectSizeSecondary.Location = new Point(10, 169);
            this.gbxHRDefectSizeSecondary.Size = new Size(351, 131);
            this.gbxHRDefectSizeSecondary.Text = "HR defect size secondary";
            this.nqNumericTextBox_MinimumDensityInPercentSecondary.Location = new Point(261, 306);
            this.nqNumericTextBox_MinimumDensityInPercentSecondary.ValueChanged += this.nqNumericTextBox_MinimumDensityInPercentSecondary_ValueChanged;
            this.label_MinimumDensityInPercentSecondary.AutoSize = true;
            this.label_MinimumDensityInPercentSecondary.Location = new Point(10, 309);
            this.label_MinimumDensityInPercentSecondary.Text = "Minimum density in percent secondary";
            this.nqComboBox_HRSecondaryInspectionDefect.DropDownStyle = ComboBoxStyle.DropDownList;
            this.nqComboBox_HRSecondaryInspectionDefect.Location = new Point(10, 22);
            this.nqComboBox_HRSecondaryInspectionDefect.Width = 200;
            this.nqComboBox_HRSecondaryInspectionDefect.SelectedIndexChanged += this.DefectSizeProfileChanged;
            this.nqNumericTextBox_HRDefectSplashLengthSecondary.Location = new Point(241, 49);
            this.nqNumericTextBox_HRDefectSplashLengthSecondary.ValueChanged += this.nqNumericTextBox_HRDefectSplashLengthSecondary_ValueChanged;
            this.label_HRDefectSplashLengthSecondary.AutoSize = true;
            this.label_HRDefectSplashLengthSecondary.Location = new Point(10, 52);
            this.label_HRDefectSplashLengthSecondary.Text = "HR defect splash length secondary";
            this.nqNumericTextBox_HRDefectMinWidthSecondary.Location = new Point(241, 73);
            this.nqNumericTextBox_HRDefectMinWidthSecondary.ValueChanged += this.nqNumericTextBox_HRDefectMinWidthSecondary_ValueChanged;
            this.nqNumericTextBox_HRDefectMinHeightSecondary.Location = new Point(241, 97);
            this.nqNumericTextBox_HRDefectMinHeightSecondary.ValueChanged += this.nqNumericTextBox_HRDefectMinHeightSecondary_ValueChanged;
            this.lblHRDefectMinHeightSecondary.AutoSize = true;
            this.lblHRDefectMinHeightSecondary.Location = new Point(10, 100);
            this.lblHRDefectMinHeightSecondary.Text = "HR defect min height secondary";
            this.lblHRDefectMinWidthSecondary.AutoSize = true;
            this.lblHRDefectMinWidthSecondary.Location = new Point(10, 76);
            this.lblHRDefectMinWidthSecondary.Text = "HR defect min width secondary";
            this.groupBox_AutoMatrixDetection.Controls.AddRange(new Control[] {
            this.nqCheckBox_AutoMatrixEnabled,
            this.panel_AutoMatrixDetection});
            this.groupBox_AutoMatrixDetection.Location = new Point(377, 8);
            this.groupBox_AutoMatrixDetection.Size = new Size(446, 324);
            this.groupBox_AutoMatrixDetection.Text = "Auto matrix detection";
            this.nqNumericTextBox_AutoMatrixThreshold.Location = new Point(222, 8);
            this.nqNumericTextBox_AutoMatrixThreshold.ValueChanged += this.nqNumericTextBox_AutoMatrixThreshold_ValueChanged;
            this.label_AutoMatrixThreshold.AutoSize = true;
            this.label_AutoMatrixThreshold.Location = new Point(4, 11);
            this.label_AutoMatrixThreshold.Text = "Auto matrix threshold";
            this.label_AutoMatrixExpansionSize.AutoSize = true;
            this.label_AutoMatrixExpansionSize.Location = new Point(4, 120);
            this.label_AutoMatrixExpansionSize.Text = "Auto matrix expansion size";
            this.label_AutoMatrixFillingHoleSize.AutoSize = true;
            this.label_AutoMatrixFillingHoleSize.Location = new Point(4, 95);
            this.label_AutoMatrixFillingHoleSize.Text = "Auto matrix filling hole size";
            this.nqCheckBox_AutoMatrixEnabled.AutoSize = true;
            this.nqCheckBox_AutoMatrixEnabled.Location = new Point(10, 22);
            this.nqCheckBox_AutoMatrixEnabled.Text = "Auto matrix enabled";
            this.nqCheckBox_AutoMatrixEnabled.CheckedChanged += this.nqCheckBox_AutoMatrixEnabled_CheckedChanged;
            this.nqCheckBox_AutoMatrixLaneDetection.AutoSize = true;
            this.nqCheckBox_AutoMatrixLaneDetection.Location = new Point(4, 32);
            this.nqCheckBox_AutoMatrixLaneDetection.Text = "Auto matrix lane detection";
            this.nqCheckBox_AutoMatrixLaneDetection.CheckedChanged += this.nqCheckBox_AutoMatrixLaneDetection_CheckedChanged;
            this.nqCheckBox_AutoMatrixLabelTopCorrection.AutoSize = true;
            this.nqCheckBox_AutoMatrixLabelTopCorrection.Location = new Point(4, 62);
            this.nqCheckBox_AutoMatrixLabelTopCorrection.Text = "Auto matrix label top correction";
            this.nqCheckBox_AutoMatrixLabelTopCorrection.CheckedChanged += this.nqCheckBox_AutoMatrixLabelTopCorrection_CheckedChanged;
            this.lblWonLabelsByAcceptedErrors.AutoSize = true;
            this.lblWonLabelsByAcceptedErrors.Location = new Point(10, 80);
            this.lblWonLabelsByAcceptedErrors.Text = "Won labels by accepted errors";
            this.lblWorkflowCounters.AutoSize = true;
            this.lblWorkflowCounters.Location = new Point(10, 8);
            this.lblWorkflowCounters.Text = "Workflow counters";
            this.lblLostLabelsInWasteSpace.AutoSize = true;
            this.lblLostLabelsInWasteSpace.Location = new Point(10, 31);
            this.lblLostLabelsInWasteSpace.Text = "Lost labels in waste space";
            this.lblTotalLostWonLabels.AutoSize = true;
            this.lblTotalLostWonLabels.Location = new Point(10, 54);
            this.lblTotalLostWonLabels.Text = "Total lost won labels";
            this.tbxAbsoluteWonLabelsByAcceptedErrors.Location = new Point(215, 77);
            this.tbxAbsoluteWonLabelsByAcceptedErrors.Width = 150;
            this.tbxAbsoluteTotalLostWonLabels.Location = new Point(10, 101);
            this.tbxAbsoluteTotalLostWonLabels.Width = 150;
            this.tbxAbsoluteLostLabelsInWasteSpace.Location = new Point(10, 127);
            this.tbxAbsoluteLostLabelsInWasteSpace.Width = 150;
            this.btnWorkflowDebugRefresh.Location = new Point(10, 153);
            this.btnWorkflowDebugRefresh.Size = new Size(177, 30);
            this.btnWorkflowDebugRefresh.Text = "Workflow debug refresh";
            this.btnWorkflowDebugRefresh.Click += this.btnWorkflowDebugRefresh_Click;
            this.nqCheckBoxUseGraphicalQueue.AutoSize = true;
            this.nqCheckBoxUseGraphicalQueue.Location = new Point(497, 176);
            this.nqCheckBoxUseGraphicalQueue.Text = "Use graphical queue";
            this.nqCheckBoxUseGraphicalQueue.CheckedChanged += this.nqCheckBoxUseGraphicalQueue_CheckedChanged;
            this.nqComboBox_AutoMatrixFillingHoleSize.DropDownStyle = ComboBoxStyle.DropDownList;
            this.nqComboBox_AutoMatrixFillingHoleSize.Location = new Point(222, 92);
            this.nqComboBox_AutoMatrixFillingHoleSize.Width = 200;
            this.nqComboBox_AutoMatrixFillingHoleSize.SelectedIndexChanged += this.nqComboBox_AutoMatrixFillingHoleSize_SelectedIndexChanged;
            this.nqComboBox_AutoMatrixExpansionSize.DropDownStyle = ComboBoxStyle.DropDownList;
            this.nqComboBox_AutoMatrixExpansionSize.Location = new Point(222, 117);
            this.nqComboBox_AutoMatrixExpansionSize.Width = 200;
            this.nqComboBox_AutoMatrixExpansionSize.SelectedIndexChanged += this.nqComboBox_AutoMatrixDilationSize_SelectedIndexChanged;
            this.nqCheckBox_AutoMatrixShrink.AutoSize = true;
            this.nqCheckBox_AutoMatrixShrink.Location = new Point(4, 142);
            this.nqCheckBox_AutoMatrixShrink.Text = "Auto matrix shrink";
            this.nqCheckBox_AutoMatrixShrink.CheckedChanged += this.nqCheckBox_AutoMatrixShrink_CheckedChanged;
            this.nqNumericTextBox_RollMap_MinimumUpdateInterval.Location = new Point(255, 183);
            this.nqNumericTextBox_RollMap_MinimumUpdateInterval.ValueChanged += this.nqNumericTextBox_RollMap_MinimumUpdateInterval_ValueChanged;
            this.label_RollMap_MinimumUpdateInterval.AutoSize = true;
            this.label_RollMap_MinimumUpdateInterval.Location = new Point(10, 186);
            this.label_RollMap_MinimumUpdateInterval.Text = "Roll map minimum update interval";
            this.nqComboBox_AutoMatrixDetectionMethod.Items.AddRange(new object[] {
            "Standard",
            "Contour processing"});
            this.nqComboBox_AutoMatrixDetectionMethod.DropDownStyle = ComboBoxStyle.DropDownList;
            this.nqComboBox_AutoMatrixDetectionMethod.Location = new Point(222, 172);
            this.nqComboBox_AutoMatrixDetectionMethod.Width = 200;
            this.nqComboBox_AutoMatrixDetectionMethod.SelectedIndexChanged += this.nqComboBox_AutoMatrixDetectionMethod_SelectedIndexChanged;
            this.label_AutoMatrixDetectionMethod.AutoSize = true;
            this.label_AutoMatrixDetectionMethod.Location = new Point(4, 175);
            this.label_AutoMatrixDetectionMethod.Text = "Auto matrix detection method";
            this.groupBox_MagicWandTool.Controls.AddRange(new Control[] {
            this.nqComboBox_MagicWandFillingHoleSize,
            this.label_MagicWandFillingHoleSize,
            this.nqCheckBox_MagicWandShrink,
            this.nqComboBox_MagicWandExpansionSize,
            this.label_MagicWandExpansionSize,
            this.nqNumericTextBox_MagicWandThreshold,
            this.label_MagicWandThreshold});
            this.groupBox_MagicWandTool.Location = new Point(377, 338);
            this.groupBox_MagicWandTool.Size = new Size(418, 136);
            this.groupBox_MagicWandTool.Text = "Magic wand tool";
            this.nqComboBox_MagicWandFillingHoleSize.DropDownStyle = ComboBoxStyle.DropDownList;
            this.nqComboBox_MagicWandFillingHoleSize.Location = new Point(208, 22);
            this.nqComboBox_MagicWandFillingHoleSize.Width = 200;
            this.nqComboBox_MagicWandFillingHoleSize.SelectedIndexChanged += this.nqComboBox_MagicWandFillingHoleSize_SelectedIndexChanged;
            this.label_MagicWandFillingHoleSize.AutoSize = true;
            this.label_MagicWandFillingHoleSize.Location = new Point(10, 25);
            this.label_MagicWandFillingHoleSize.Text = "Magic wand filling hole size";
            this.nqCheckBox_MagicWandShrink.AutoSize = true;
            this.nqCheckBox_MagicWandShrink.Location = new Point(10, 47);
            this.nqCheckBox_MagicWandShrink.Text = "Magic wand shrink";
            this.nqCheckBox_MagicWandShrink.CheckedChanged += this.nqCheckBox_MagicWandShrink_CheckedChanged;
            this.nqComboBox_MagicWandExpansionSize.DropDownStyle = ComboBoxStyle.DropDownList;
            this.nqComboBox_MagicWandExpansionSize.Location = new Point(208, 77);
            this.nqComboBox_MagicWandExpansionSize.Width = 200;
            this.nqComboBox_MagicWandExpansionSize.SelectedIndexChanged += this.nqComboBox_MagicWandDilationSize_SelectedIndexChanged;
            this.nqComboBox1.DropDownStyle = ComboBoxStyle.DropDownList;
            this.nqComboBox1.Location = new Point(377, 480);
            this.nqComboBox1.Width = 200;
            this.label_MagicWandExpansionSize.AutoSize = true;
            this.label_MagicWandExpansionSize.Location = new Point(10, 80);
            this.label_MagicWandExpansionSize.Text = "Magic wand expansion size";
            this.gbxRewinderRollmap.Controls.AddRange(new Control[] {
            this.nqNumericTextBox_RetrospectRatio,
            this.lblRollMapRetrospectRatio});
            this.gbxRewinderRollmap.Location = new Point(10, 8);
            this.gbxRewinderRollmap.Size = new Size(193, 81);
            this.gbxRewinderRollmap.Text = "Rewinder rollmap";
            this.nqNumericTextBox_RetrospectRatio.Location = new Point(10, 22);
            this.nqNumericTextBox_RetrospectRatio.ValueChanged += this.nqNumericTextBox_RetrospectRatio_ValueChanged;
            this.lblRollMapRetrospectRatio.AutoSize = true;
            this.lblRollMapRetrospectRatio.Location = new Point(10, 48);
            this.lblRollMapRetrospectRatio.Text = "Roll map retrospect ratio";
            this.nqNumericTextBox_MagicWandThreshold.Location = new Point(208, 102);
            this.nqNumericTextBox_MagicWandThreshold.ValueChanged += this.nqNumeric_MagicWandThreshold_ValueChanged;
            this.label_MagicWandThreshold.AutoSize = true;
            this.label_MagicWandThreshold.Location = new Point(10, 105);
            this.label_MagicWandThreshold.Text = "Magic wand threshold";
            this.cbStoreSamples.AutoSize = true;
            this.cbStoreSamples.Location = new Point(10, 207);
            this.cbStoreSamples.Text = "Store samples";
            this.cbStoreSamples.CheckedChanged += this.cbStoreSamples_CheckedChanged;
            this.nqCheckBox_LoadInverted.AutoSize = true;
            this.nqCheckBox_LoadInverted.Location = new Point(10, 95);
            this.nqCheckBox_LoadInverted.Text = "Load inverted";
            this.nqCheckBox_LoadInverted.CheckedChanged += this.nqCheckBoxLoadInverted_CheckedChanged;
            this.elementHost.Child = this.rollTicketSourcesView;
            this.elementHost.Location = new Point(10, 8);
            this.elementHost.Size = new Size(760, 320);
            this.nqCheckBoxRollInfoInputModeBarcode.AutoSize = true;
            this.nqCheckBoxRollInfoInputModeBarcode.Location = new Point(10, 334);
            this.nqCheckBoxRollInfoInputModeBarcode.Text = "Roll info input mode barcode";
            this.nqCheckBoxRollInfoInputModeBarcode.CheckedChanged += this.nqCheckRollInfoInputModeBarcode_CheckedChanged;
            this.nqCheckBoxShutdownNAS.AutoSize = true;
            this.nqCheckBoxShutdownNAS.Location = new Point(10, 22);
            this.nqCheckBoxShutdownNAS.Text = "Shutdown NAS";
            this.nqCheckBoxShutdownNAS.CheckedChanged += this.nqCheckBoxShutdownNAS_CheckedChanged;
            this.nqComboBox_PlacementDefectMode.DropDownStyle = ComboBoxStyle.DropDownList;
            this.nqComboBox_PlacementDefectMode.Location = new Point(156, 8);
            this.nqComboBox_PlacementDefectMode.Width = 200;
            this.nqComboBox_PlacementDefectMode.SelectedIndexChanged += this.nqComboBox_PlacementDefectMode_SelectedIndexChanged;
            this.label56.AutoSize = true;
            this.label56.Location = new Point(4, 11);
            this.label56.Text = "Placement defect mode";
            this.panel_PlacementDefectMode.Controls.AddRange(new Control[] {
            this.nqComboBox_PlacementDefectMode,
            this.label56,
            this.label57});
            this.panel_PlacementDefectMode.Location = new Point(497, 206);
            this.panel_PlacementDefectMode.Size = new Size(360, 60);
            this.label57.AutoSize = true;
            this.label57.Location = new Point(4, 33);
            this.labelLicenseID.AutoSize = true;
            this.labelLicenseID.Location = new Point(10, 8);
            this.elementHost3.Child = this.qLinkInputParserControl1;
            this.elementHost3.Location = new Point(786, 8);
            this.elementHost3.Size = new Size(760, 320);
            this.elementHost2.Child = this.qLinkArchiverSettingsView2;
            this.elementHost2.Location = new Point(4, 8);
            this.elementHost2.Size = new Size(760, 320);
            this.nqNumericTextBox_BlackLevelOffset.Location = new Point(1079, 409);
            this.nqNumericTextBox_BlackLevelOffset.ValueType = nqValueType.Double;
            this.nqNumericTextBox_BlackLevelOffset.ValueChanged += this.nqNumericTextBox_BlackLevelOffset_ValueChanged;
            this.label_BlackLevelOffset.AutoSize = true;
            this.label_BlackLevelOffset.Location = new Point(947, 412);
            this.label_BlackLevelOffset.Text = "Black level offset";
            this.label58.AutoSize = true;
            this.label58.Location = new Point(947, 433);
            this.nqComboBox_AutoMatrixDetectionZoneType.DropDownStyle = ComboBoxStyle.DropDownList;
            this.nqComboBox_AutoMatrixDetectionZoneType.Location = new Point(222, 197);
            this.nqComboBox_AutoMatrixDetectionZoneType.Width = 200;
            this.nqComboBox_AutoMatrixDetectionZoneType.SelectedIndexChanged += this.nqComboBox_AutoMatrixDetectionZoneType_SelectedIndexChanged;
            this.label_AutoMatrixDetectionZoneType.AutoSize = true;
            this.label_AutoMatrixDetectionZoneType.Location = new Point(4, 200);
            this.label_AutoMatrixDetectionZoneType.Text = "Auto matrix detection zone type";
            this.panel_AutoMatrixDetection.Controls.AddRange(new Control[] {
            this.nqNumericTextBox_AutoMatrixThreshold,
            this.label_AutoMatrixThreshold,
            this.label_AutoMatrixExpansionSize,
            this.label_AutoMatrixFillingHoleSize,
            this.nqCheckBox_AutoMatrixLaneDetection,
            this.nqCheckBox_AutoMatrixLabelTopCorrection,
            this.nqComboBox_AutoMatrixFillingHoleSize,
            this.nqComboBox_AutoMatrixExpansionSize,
            this.nqCheckBox_AutoMatrixShrink,
            this.nqComboBox_AutoMatrixDetectionMethod,
            this.label_AutoMatrixDetectionMethod,
            this.nqComboBox_AutoMatrixDetectionZoneType,
            this.label_AutoMatrixDetectionZoneType,
            this.cbxAutoMatrixBoundaryDetection});
            this.panel_AutoMatrixDetection.Location = new Point(10, 52);
            this.panel_AutoMatrixDetection.Size = new Size(426, 256);
            this.nqCheckBox_BlackLevelAuto.AutoSize = true;
            this.nqCheckBox_BlackLevelAuto.Location = new Point(947, 456);
            this.nqCheckBox_BlackLevelAuto.Text = "Black level auto";
            this.nqCheckBox_BlackLevelAuto.CheckedChanged += this.nqCheckBox_BlackLevelAuto_CheckedChanged;
            this.label_BlackLevelDefaultOffset.AutoSize = true;
            this.label_BlackLevelDefaultOffset.Location = new Point(947, 486);
            this.gbxRewinderPlacement_Enhanced.Controls.AddRange(new Control[] {
            this.nqNumericTextBox_WorkflowToWasteOffset,
            this.labelWorkflowToWasteOffset});
            this.gbxRewinderPlacement_Enhanced.Location = new Point(10, 125);
            this.gbxRewinderPlacement_Enhanced.Size = new Size(292, 56);
            this.gbxRewinderPlacement_Enhanced.Text = "Rewinder placement enhanced";
            this.nqNumericTextBox_WorkflowToWasteOffset.Location = new Point(182, 22);
            this.nqNumericTextBox_WorkflowToWasteOffset.ValueChanged += this.nqNumericTextBox_CameraToWorkflowWaste_ValueChanged;
            this.labelWorkflowToWasteOffset.AutoSize = true;
            this.labelWorkflowToWasteOffset.Location = new Point(10, 25);
            this.labelWorkflowToWasteOffset.Text = "Workflow to waste offset";
            this.nqCheckBox_IconizeOnInspectionOff.AutoSize = true;
            this.nqCheckBox_IconizeOnInspectionOff.Location = new Point(10, 237);
            this.nqCheckBox_IconizeOnInspectionOff.Text = "Iconize on inspection off";
            this.nqCheckBox_IconizeOnInspectionOff.CheckedChanged += this.nqCheckBox_IconizeOnInspectionOff_CheckedChanged;
            this.label59.AutoSize = true;
            this.label59.Location = new Point(4, 11);
            this.label59.Text = "Press name";
            this.textBoxPressName.Location = new Point(84, 8);
            this.textBoxPressName.Width = 320;
            this.textBoxPressName.Click += this.textBoxPressName_Click;
            this.groupBoxQLinkNAS.Controls.AddRange(new Control[] {
            this.nqCheckBoxShutdownNAS,
            this.nqCheckBoxNasInUse});
            this.groupBoxQLinkNAS.Location = new Point(4, 32);
            this.groupBoxQLinkNAS.Size = new Size(131, 92);
            this.groupBoxQLinkNAS.Text = "Q link NAS";
            this.label61.AutoSize = true;
            this.label61.Location = new Point(4, 130);
            this.labelQLinkName.AutoSize = true;
            this.labelQLinkName.Location = new Point(4, 153);
            this.labelQLinkMAC.AutoSize = true;
            this.labelQLinkMAC.Location = new Point(4, 176);
            this.labelQLinkIP.AutoSize = true;
            this.labelQLinkIP.Location = new Point(4, 199);
            this.panelQLink.Controls.AddRange(new Control[] {
            this.label59,
            this.textBoxPressName,
            this.groupBoxQLinkNAS,
            this.label61,
            this.labelQLinkName,
            this.labelQLinkMAC,
            this.labelQLinkIP,
            this.panelQLinkArchiving});
            this.panelQLink.Location = new Point(1562, 8);
            this.panelQLink.Size = new Size(776, 606);
            this.panelQLink.Visible = false;
            this.nqCheckBoxNasInUse.AutoSize = true;
            this.nqCheckBoxNasInUse.Location = new Point(10, 52);
            this.nqCheckBoxNasInUse.Text = "NAS in use";
            this.nqCheckBoxNasInUse.CheckedChanged += this.nqCheckBoxNasInUse_CheckedChanged;
            this.panelQLinkArchiving.Controls.AddRange(new Control[] {
            this.elementHost2,
            this.btnManualArchiving});
            this.panelQLinkArchiving.Location = new Point(4, 222);
            this.panelQLinkArchiving.Size = new Size(768, 374);
            this.panelQLinkArchiving.Visible = false;
            this.label_EVRegistration.AutoSize = true;
            this.label_EVRegistration.Location = new Point(652, 68);
            this.label_EVRegistration.Text = "EV registration";
            this.nqNumericTextBox_EVRegistrationProportional.Location = new Point(850, 91);
            this.nqNumericTextBox_EVRegistrationProportional.ValueType = nqValueType.Double;
            this.nqNumericTextBox_EVRegistrationProportional.ValueChanged += this.nqNumericTextBox_EVRegistrationProportional_ValueChanged;
            this.label60.AutoSize = true;
            this.label60.Location = new Point(652, 94);
            this.label60.Text = "EV registration proportional";
            this.nqCheckBoxRollInfoInputModeText.AutoSize = true;
            this.nqCheckBoxRollInfoInputModeText.Location = new Point(2354, 8);
            this.nqCheckBoxRollInfoInputModeText.Text = "Roll info input mode text";
            this.nqCheckBoxRollInfoInputModeText.CheckedChanged += this.nqCheckBoxRollInfoInputModeText_CheckedChanged;
            this.label62.AutoSize = true;
            this.label62.Location = new Point(10, 334);
            this.label62.Text = "2";
            this.nqComboBox2.DropDownStyle = ComboBoxStyle.DropDownList;
            this.nqComboBox2.Location = new Point(175, 331);
            this.nqComboBox2.Width = 200;
            this.nqComboBox2.SelectedIndexChanged += this.nqComboBox2_SelectedIndexChanged;
            this.cbxCombineStripes.AutoSize = true;
            this.cbxCombineStripes.Location = new Point(652, 115);
            this.cbxCombineStripes.Text = "Combine stripes";
            this.cbxCombineStripes.CheckedChanged += this.cbxCombineStripes_CheckedChanged;
            this.label_GlobalStripeOffsetTC2.AutoSize = true;
            this.label_GlobalStripeOffsetTC2.Location = new Point(652, 148);
            this.label_GlobalStripeOffsetTC2.Text = "Global stripe offset TC2";
            this.nqNumericTextBox_GlobalStripeOffsetTC2.Location = new Point(850, 145);
            this.nqNumericTextBox_GlobalStripeOffsetTC2.ValueChanged += this.nqNumericTextBox_GlobalStripeOffsetTC2_ValueChanged;
            this.nqComboBox_ScanModeInspectionTC2.DropDownStyle = ComboBoxStyle.DropDownList;
            this.nqComboBox_ScanModeInspectionTC2.Location = new Point(652, 169);
            this.nqComboBox_ScanModeInspectionTC2.Width = 200;
            this.nqComboBox_ScanModeInspectionTC2.SelectedIndexChanged += this.nqComboBox_ScanModeInspectionTC2_SelectedIndexChanged;
            this.label_ScanModeTC2.AutoSize = true;
            this.label_ScanModeTC2.Location = new Point(652, 196);
            this.label_ScanModeTC2.Text = "Scan mode TC2";
            this.label_StripeParametersTC2.AutoSize = true;
            this.label_StripeParametersTC2.Location = new Point(652, 219);
            this.label_StripeParametersTC2.Text = "Stripe parameters TC2";
            this.nqCheckBox_TraversingCameraUseSensor.AutoSize = true;
            this.nqCheckBox_TraversingCameraUseSensor.Location = new Point(652, 242);
            this.nqCheckBox_TraversingCameraUseSensor.Text = "Traversing camera use sensor";
            this.nqCheckBox_TraversingCameraUseSensor.CheckedChanged += this.nqCheckBox_TraversingCameraUseSensor_CheckedChanged;
            this.nqCheckBoxUseJobsManagement.AutoSize = true;
            this.nqCheckBoxUseJobsManagement.Location = new Point(2354, 38);
            this.nqCheckBoxUseJobsManagement.Text = "Use jobs management";
            this.nqCheckBoxUseJobsManagement.CheckedChanged += this.nqCheckBoxUseJobsManagement_CheckedChanged;
            this.nqCheckBoxGroupingEnabled.AutoSize = true;
            this.nqCheckBoxGroupingEnabled.Location = new Point(2354, 68);
            this.nqCheckBoxGroupingEnabled.Text = "Grouping enabled";
            this.nqCheckBoxGroupingEnabled.CheckedChanged += this.nqCheckBoxGroupingEnabled_CheckedChanged;
            this.nqCheckBoxFilterEnabled.AutoSize = true;
            this.nqCheckBoxFilterEnabled.Location = new Point(2354, 98);
            this.nqCheckBoxFilterEnabled.Text = "Filter enabled";
            this.nqCheckBoxFilterEnabled.CheckedChanged += this.nqCheckBoxFilterEnabled_CheckedChanged;
            this.groupBox1.Controls.AddRange(new Control[] {
            this.nqNumericTextBox_AveragingRepeatCount,
            this.label66,
            this.label64,
            this.label63,
            this.label64a,
            this.label63a,
            this.nqNumericTextBox_AveragingErosion,
            this.nqNumericTextBox_AveragingDilation,
            this.nqCheckBox_AveragingEnabled});
            this.groupBox1.Location = new Point(839, 8);
            this.groupBox1.Size = new Size(279, 180);
            this.groupBox1.Text = "Averaging";
            this.nqNumericTextBox_AveragingRepeatCount.Location = new Point(169, 22);
            this.nqNumericTextBox_AveragingRepeatCount.ValueChanged += this.nqNumericTextBox_AveragingRepeatCount_ValueChanged;
            this.label66.AutoSize = true;
            this.label66.Location = new Point(10, 25);
            this.label66.Text = "Averaging repeat count";
            this.label66.Click += this.label66_Click;
            this.label64.AutoSize = true;
            this.label64.Location = new Point(10, 46);
            this.label63.AutoSize = true;
            this.label63.Location = new Point(10, 69);
            this.label64a.AutoSize = true;
            this.label64a.Location = new Point(10, 95);
            this.label64a.Text = "Averaging erosion";
            this.label63a.AutoSize = true;
            this.label63a.Location = new Point(10, 119);
            this.label63a.Text = "Averaging dilation";
            this.nqNumericTextBox_AveragingErosion.Location = new Point(169, 92);
            this.nqNumericTextBox_AveragingErosion.ValueChanged += this.nqNumericTextBox_AveragingErosion_ValueChanged;
            this.nqNumericTextBox_AveragingDilation.Location = new Point(169, 116);
            this.nqNumericTextBox_AveragingDilation.ValueChanged += this.nqNumericTextBox_AveragingDilation_ValueChanged;
            this.groupBoxRollManagement.Controls.AddRange(new Control[] {
            this.nqNumericTextBox_slowDownOvershoot,
            this.nqNumericTextBox_slowDownSpeed,
            this.lblMinSlowDownDistance,
            this.txtMinSlowDownDistance,
            this.label1,
            this.label8,
            this.label7});
            this.groupBoxRollManagement.Location = new Point(497, 272);
            this.groupBoxRollManagement.Size = new Size(279, 177);
            this.groupBoxRollManagement.Text = "Roll management";
            this.nqNumericTextBox_slowDownOvershoot.Location = new Point(10, 22);
            this.nqNumericTextBox_slowDownOvershoot.ValueChanged += this.nqNumericTextBox_slowDownOvershoot_ValueChanged;
            this.nqNumericTextBox_slowDownSpeed.Location = new Point(10, 48);
            this.nqNumericTextBox_slowDownSpeed.ValueType = nqValueType.Double;
            this.nqNumericTextBox_slowDownSpeed.ValueChanged += this.nqNumericTextBox_slowDownSpeed_ValueChanged;
            this.nqCheckBox24V8.AutoSize = true;
            this.nqCheckBox24V8.Location = new Point(10, 169);
            this.nqCheckBox24V8.Text = "24 V8";
            this.nqCheckBox24V8.CheckedChanged += this.nqCheckBox24V8_CheckedChanged;
            this.nqCheckBoxInspectionFeatureSaveDebugImages.AutoSize = true;
            this.nqCheckBoxInspectionFeatureSaveDebugImages.Location = new Point(10, 199);
            this.nqCheckBoxInspectionFeatureSaveDebugImages.Text = "Inspection feature save debug images";
            this.nqCheckBoxInspectionFeatureSaveDebugImages.CheckedChanged += this.nqCheckBoxInspectionFeatureSaveDebugImages_CheckedChanged;
            this.nqCheckBoxStopForInspection.AutoSize = true;
            this.nqCheckBoxStopForInspection.Location = new Point(10, 187);
            this.nqCheckBoxStopForInspection.Text = "Stop for inspection";
            this.nqCheckBoxStopForInspection.CheckedChanged += this.nqCheckBoxStopForInspection_CheckedChanged;
            this.groupBox_WasteConfig.Controls.Add(this.nqCheckBox_mapAll);
            this.groupBox_WasteConfig.Location = new Point(839, 194);
            this.groupBox_WasteConfig.Size = new Size(120, 62);
            this.groupBox_WasteConfig.Text = "Waste config";
            this.nqCheckBox_mapAll.AutoSize = true;
            this.nqCheckBox_mapAll.Location = new Point(10, 22);
            this.nqCheckBox_mapAll.Text = "Map all";
            this.nqCheckBox_mapAll.CheckedChanged += this.nqCheckBox_mapAll_CheckedChanged;
            this.panel_Saturation.Controls.AddRange(new Control[] {
            this.label68,
            this.nqNumericTextBox_ColorSaturation,
            this.panel_SaturationUV});
            this.panel_Saturation.Location = new Point(1245, 8);
            this.panel_Saturation.Size = new Size(256, 125);
            this.label68.AutoSize = true;
            this.label68.Location = new Point(4, 11);
            this.label68.Text = "Color saturation";
            this.nqNumericTextBox_ColorSaturation.Location = new Point(123, 8);
            this.nqNumericTextBox_ColorSaturation.ValueType = nqValueType.Double;
            this.nqNumericTextBox_ColorSaturation.ValueChanged += this.nqNumericTextBox_ColorSaturation_ValueChanged;
            this.panel_SaturationUV.Controls.AddRange(new Control[] {
            this.label5,
            this.nqNumericTextBox_ColorSaturationV,
            this.nqNumericTextBox_ColorSaturationU,
            this.label4,
            this.label6});
            this.panel_SaturationUV.Location = new Point(4, 32);
            this.panel_SaturationUV.Size = new Size(248, 83);
            this.nqCheckBox_AveragingEnabled.AutoSize = true;
            this.nqCheckBox_AveragingEnabled.Location = new Point(10, 140);
            this.nqCheckBox_AveragingEnabled.Text = "Averaging enabled";
            this.nqCheckBox_AveragingEnabled.CheckedChanged += this.nqCheckBox_AveragingEnabled_CheckedChanged;
            this.groupBoxWasteDetection.Controls.AddRange(new Control[] {
            this.labelWasteDetectionThresholdMeasurementValue,
            this.nqNumericTextBoxWasteDetectionThreshold,
            this.labelWasteDetectionThresholdMeasurement,
            this.labelWasteDetectionThreshold});
            this.groupBoxWasteDetection.Location = new Point(497, 455);
            this.groupBoxWasteDetection.Size = new Size(299, 102);
            this.groupBoxWasteDetection.Text = "Waste detection";
            this.labelWasteDetectionThresholdMeasurementValue.AutoSize = true;
            this.labelWasteDetectionThresholdMeasurementValue.Location = new Point(10, 22);
            this.nqNumericTextBoxWasteDetectionThreshold.Location = new Point(189, 45);
            this.nqNumericTextBoxWasteDetectionThreshold.ValueChanged += this.nqNumericTextBoxWasteDetectionThreshold_ValueChanged;
            this.labelWasteDetectionThresholdMeasurement.AutoSize = true;
            this.labelWasteDetectionThresholdMeasurement.Location = new Point(10, 69);
            this.labelWasteDetectionThresholdMeasurement.Text = "Waste detection threshold measurement";
            this.labelWasteDetectionThreshold.AutoSize = true;
            this.labelWasteDetectionThreshold.Location = new Point(10, 48);
            this.labelWasteDetectionThreshold.Text = "Waste detection threshold";
            this.labelCameraSerialNo.AutoSize = true;
            this.labelCameraSerialNo.Location = new Point(1245, 139);
            this.labelTraversingCameraSerialNo.AutoSize = true;
            this.labelTraversingCameraSerialNo.Location = new Point(652, 272);
            this.nqCheckBox_ShowWasteMarker.AutoSize = true;
            this.nqCheckBox_ShowWasteMarker.Location = new Point(10, 217);
            this.nqCheckBox_ShowWasteMarker.Text = "Show waste marker";
            this.nqCheckBox_ShowWasteMarker.CheckedChanged += this.nqCheckBox_ShowWasteMarker_CheckedChanged;
            this.nqCheckBox_ShowCameraTemperature.AutoSize = true;
            this.nqCheckBox_ShowCameraTemperature.Location = new Point(10, 229);
            this.nqCheckBox_ShowCameraTemperature.Text = "Show camera temperature";
            this.nqCheckBox_ShowCameraTemperature.CheckedChanged += this.nqCheckBox_ShowCameraTemperature_CheckedChanged;
            this.groupBox_OverloadHandler.Controls.AddRange(new Control[] {
            this.panel_OverloadBufferLimit,
            this.label69,
            this.nqNumericTextBox_OverloadCheckRate});
            this.groupBox_OverloadHandler.Location = new Point(10, 259);
            this.groupBox_OverloadHandler.Size = new Size(280, 146);
            this.groupBox_OverloadHandler.Text = "Overload handler";
            this.nqNumericTextBox_OverloadBufferLimit.Location = new Point(156, 8);
            this.nqNumericTextBox_OverloadBufferLimit.ValueChanged += this.nqNumericTextBox_OverloadBufferLimit_ValueChanged;
            this.label65.AutoSize = true;
            this.label65.Location = new Point(4, 11);
            this.label65.Text = "Overload buffer limit";
            this.panel_OverloadBufferLimit.Controls.AddRange(new Control[] {
            this.nqNumericTextBox_OverloadBufferLimit,
            this.label65,
            this.label67});
            this.panel_OverloadBufferLimit.Location = new Point(10, 22);
            this.panel_OverloadBufferLimit.Size = new Size(260, 59);
            this.label67.AutoSize = true;
            this.label67.Location = new Point(4, 32);
            this.label67.Text = "Overload check rate";
            this.label69.AutoSize = true;
            this.label69.Location = new Point(10, 87);
            this.nqNumericTextBox_OverloadCheckRate.Location = new Point(10, 110);
            this.nqNumericTextBox_OverloadCheckRate.ValueChanged += this.nqNumericTextBox_OverloadCheckRate_ValueChanged;
            this.nqCheckBox_RecorderStartLiveRecording.AutoSize = true;
            this.nqCheckBox_RecorderStartLiveRecording.Location = new Point(4, 158);
            this.nqCheckBox_RecorderStartLiveRecording.Text = "Recorder start live recording";
            this.nqCheckBox_RecorderStartLiveRecording.CheckedChanged += this.nqCheckBox_RecorderStartLiveRecording_CheckedChanged;
            this.label_RecorderMode.AutoSize = true;
            this.label_RecorderMode.Location = new Point(10, 263);
            this.label_RecorderMode.Text = "Recorder mode";
            this.nqComboBox_RecorderMode.Items.AddRange(new object[] {
            "Continuous",
            "Number of repeats"});
            this.nqComboBox_RecorderMode.DropDownStyle = ComboBoxStyle.DropDownList;
            this.nqComboBox_RecorderMode.Location = new Point(142, 260);
            this.nqComboBox_RecorderMode.Width = 200;
            this.nqComboBox_RecorderMode.SelectedIndexChanged += this.nqComboBox_RecorderMode_SelectedIndexChanged;
            this.cbxPdfCompareOnInspectionStart.AutoSize = true;
            this.cbxPdfCompareOnInspectionStart.Location = new Point(10, 8);
            this.cbxPdfCompareOnInspectionStart.Text = "PDF compare on inspection start";
            this.cbxPdfCompareOnInspectionStart.CheckedChanged += this.cbxPdfCompareOnInspectionStart_CheckedChanged;
            this.cbxPdfComparisonRequiredBeforeInspection.AutoSize = true;
            this.cbxPdfComparisonRequiredBeforeInspection.Location = new Point(10, 38);
            this.cbxPdfComparisonRequiredBeforeInspection.Text = "PDF comparison required before inspection";
            this.cbxPdfComparisonRequiredBeforeInspection.CheckedChanged += this.cbxPdfComparisonRequiredBeforeInspection_CheckedChanged;
            this.cbxPdfConfirmation.AutoSize = true;
            this.cbxPdfConfirmation.Location = new Point(10, 68);
            this.cbxPdfConfirmation.Text = "PDF confirmation";
            this.cbxPdfConfirmation.CheckedChanged += this.cbxPdfConfirmation_CheckedChanged;
            this.txtPdfDirectory.Location = new Point(142, 98);
            this.txtPdfDirectory.Width = 320;
            this.txtPdfDirectory.Click += this.txtSearchForDirectory_Click;
            this.txtPdfDirectory.TextChanged += this.txtPDFDirectory_TextChanged;
            this.lblPdfDirectory.AutoSize = true;
            this.lblPdfDirectory.Location = new Point(10, 101);
            this.lblPdfDirectory.Text = "PDF directory";
            this.txtPdfBarcodeFormat.Location = new Point(142, 122);
            this.txtPdfBarcodeFormat.Width = 320;
            this.txtPdfBarcodeFormat.Click += this.txtOSK_Click;
            this.txtPdfBarcodeFormat.TextChanged += this.txtPDFRefreshParsingResult;
            this.lblPdfBarcodeFormat.AutoSize = true;
            this.lblPdfBarcodeFormat.Location = new Point(10, 125);
            this.lblPdfBarcodeFormat.Text = "PDF barcode format";
            this.txtPdfReportDirectory.Location = new Point(169, 454);
            this.txtPdfReportDirectory.Width = 320;
            this.txtPdfReportDirectory.Click += this.txtSearchForDirectory_Click;
            this.txtPdfReportDirectory.TextChanged += this.txtPDFReportDirectory_TextChanged;
            this.lblPdfReportDirectory.AutoSize = true;
            this.lblPdfReportDirectory.Location = new Point(10, 457);
            this.lblPdfReportDirectory.Text = "PDF report directory";
            this.cbxPdfLoadFromBarcode.AutoSize = true;
            this.cbxPdfLoadFromBarcode.Location = new Point(10, 146);
            this.cbxPdfLoadFromBarcode.Text = "PDF load from barcode";
            this.cbxPdfLoadFromBarcode.CheckedChanged += this.cbxPdfLoadFromBarcode_CheckedChanged;
            this.txtPdfBarcodeSubstitution.Location = new Point(10, 176);
            this.txtPdfBarcodeSubstitution.Width = 320;
            this.txtPdfBarcodeSubstitution.Click += this.txtOSK_Click;
            this.txtPdfBarcodeSubstitution.TextChanged += this.txtPDFRefreshParsingResult;
            this.lblPdfSubstitution.AutoSize = true;
            this.lblPdfSubstitution.Location = new Point(10, 202);
            this.lblPdfSubstitution.Text = "PDF substitution";
            this.txtPdfBarcodeResult.Location = new Point(142, 225);
            this.txtPdfBarcodeResult.Width = 320;
            this.lblPdfBarcodeResult.AutoSize = true;
            this.lblPdfBarcodeResult.Location = new Point(10, 228);
            this.lblPdfBarcodeResult.Text = "PDF barcode result";
            this.txtPdfFBarcodeSample.Location = new Point(142, 249);
            this.txtPdfFBarcodeSample.Width = 320;
            this.txtPdfFBarcodeSample.Click += this.txtPDFBarcodeSample_Click;
            this.txtPdfFBarcodeSample.TextChanged += this.txtPDFRefreshParsingResult;
            this.lblPdfBarcodeSample.AutoSize = true;
            this.lblPdfBarcodeSample.Location = new Point(10, 252);
            this.lblPdfBarcodeSample.Text = "PDF barcode sample";
            this.cbxPdfUseBarcodeReader.AutoSize = true;
            this.cbxPdfUseBarcodeReader.Location = new Point(10, 273);
            this.cbxPdfUseBarcodeReader.Text = "PDF use barcode reader";
            this.cbxPdfUseBarcodeReader.CheckedChanged += this.cbxPdfUseBarcodeReader_CheckedChanged;
            this.groupBox_CameraAoi.Controls.AddRange(new Control[] {
            this.label_Aoi,
            this.label_AoiExpansion,
            this.label_AoiStartOffset,
            this.nqNumericTextBox_AoiExpansion,
            this.nqNumericTextBox_AoiStartOffset});
            this.groupBox_CameraAoi.Location = new Point(1245, 162);
            this.groupBox_CameraAoi.Size = new Size(260, 103);
            this.groupBox_CameraAoi.Text = "Camera AOI";
            this.label_Aoi.AutoSize = true;
            this.label_Aoi.Location = new Point(10, 22);
            this.label_AoiExpansion.AutoSize = true;
            this.label_AoiExpansion.Location = new Point(10, 48);
            this.label_AoiExpansion.Text = "AOI expansion";
            this.label_AoiStartOffset.AutoSize = true;
            this.label_AoiStartOffset.Location = new Point(10, 72);
            this.label_AoiStartOffset.Text = "AOI start offset";
            this.nqNumericTextBox_AoiExpansion.Location = new Point(129, 45);
            this.nqNumericTextBox_AoiExpansion.ValueChanged += this.nqNumericTextBox_AoiExpansion_ValueChanged;
            this.nqNumericTextBox_AoiStartOffset.Location = new Point(129, 69);
            this.nqNumericTextBox_AoiStartOffset.ValueChanged += this.nqNumericTextBox_AoiStartOffset_ValueChanged;
            this.lblPlacementOffsetDefect.AutoSize = true;
            this.lblPlacementOffsetDefect.Location = new Point(10, 457);
            this.lblPlacementOffsetDefect.Text = "Placement offset defect";
            this.nqNumericTextBox_PlacementOffsetDefect.Location = new Point(175, 454);
            this.nqNumericTextBox_PlacementOffsetDefect.ValueChanged += this.nqNumericTextBox_PlacementOffsetDefect_ValueChanged;
            this.labelDistanceMonitoringIconBasedUpsampleRate.AutoSize = true;
            this.labelDistanceMonitoringIconBasedUpsampleRate.Location = new Point(10, 25);
            this.labelDistanceMonitoringIconBasedUpsampleRate.Text = "Distance monitoring icon based upsample rate";
            this.nqComboBoxDistanceMonitoringIconBasedUpsampleRate.Items.AddRange(new object[] {
            "1",
            "2",
            "4",
            "8"});
            this.nqComboBoxDistanceMonitoringIconBasedUpsampleRate.DropDownStyle = ComboBoxStyle.DropDownList;
            this.nqComboBoxDistanceMonitoringIconBasedUpsampleRate.Location = new Point(314, 22);
            this.nqComboBoxDistanceMonitoringIconBasedUpsampleRate.Width = 200;
            this.nqComboBoxDistanceMonitoringIconBasedUpsampleRate.SelectedIndexChanged += this.nqComboBoxDistanceMonitoringIconBasedUpsampleRate_SelectedIndexChanged;
            this.labelDistanceMonitoringWarningOnSampleRateChange.AutoSize = true;
            this.labelDistanceMonitoringWarningOnSampleRateChange.Location = new Point(10, 274);
            this.labelDistanceMonitoringWarningOnSampleRateChange.Text = "Distance monitoring warning on sample rate change";
            this.nqComboBoxPdfReportDefectSize.DropDownStyle = ComboBoxStyle.DropDownList;
            this.nqComboBoxPdfReportDefectSize.Location = new Point(169, 478);
            this.nqComboBoxPdfReportDefectSize.Width = 200;
            this.nqComboBoxPdfReportDefectSize.SelectedIndexChanged += this.nqComboBoxPdfReportDefectSize_SelectedIndexChanged;
            this.label70.AutoSize = true;
            this.label70.Location = new Point(10, 481);
            this.label70.Text = "PDF report defect size";
            this.nqCheckBoxGroupByJobName.AutoSize = true;
            this.nqCheckBoxGroupByJobName.Location = new Point(10, 503);
            this.nqCheckBoxGroupByJobName.Text = "Group by job name";
            this.nqCheckBoxGroupByJobName.CheckedChanged += this.nqCheckBoxGroupByJobName_CheckedChanged;
            this.lblTeachDilation.AutoSize = true;
            this.lblTeachDilation.Location = new Point(839, 265);
            this.lblTeachDilation.Text = "Teach dilation";
            this.txtTeachDilation.Location = new Point(945, 262);
            this.txtTeachDilation.ValueChanged += this.txtTeachDilation_ValueChanged;
            this.cbxTeaching.AutoSize = true;
            this.cbxTeaching.Location = new Point(839, 286);
            this.cbxTeaching.Text = "Teaching";
            this.cbxTeaching.CheckedChanged += this.cbxTeaching_CheckedChanged;
            this.label71.AutoSize = true;
            this.label71.Location = new Point(10, 288);
            this.label71.Text = "Record num repeats";
            this.nqNumericTextBox_RecordNumRepeats.Location = new Point(142, 285);
            this.nqNumericTextBox_RecordNumRepeats.ValueChanged += this.nqNumericTextBox_RecordNumRepeats_ValueChanged;
            this.groupBox_IconBasedMeasurement.Controls.AddRange(new Control[] {
            this.labelDistanceMonitoringIconBasedUpsampleRate,
            this.nqComboBoxDistanceMonitoringIconBasedUpsampleRate,
            this.nqCheckBox_UseSquareBasedRegistration});
            this.groupBox_IconBasedMeasurement.Location = new Point(10, 297);
            this.groupBox_IconBasedMeasurement.Size = new Size(524, 87);
            this.groupBox_IconBasedMeasurement.Text = "Icon based measurement";
            this.nqCheckBox_UseSquareBasedRegistration.AutoSize = true;
            this.nqCheckBox_UseSquareBasedRegistration.Location = new Point(10, 47);
            this.nqCheckBox_UseSquareBasedRegistration.Text = "Use square based registration";
            this.nqCheckBox_UseSquareBasedRegistration.CheckedChanged += this.nqCheckBox_UseSquareBasedRegistration_CheckedChanged;
            this.groupBox_SizeClassification.Controls.AddRange(new Control[] {
            this.cbxUseAbsoluteSize,
            this.nqNumericTextBox_LargeSizeFactor,
            this.nqNumericTextBox_MediumSizeFactor,
            this.labelMediumSize,
            this.labelLargeSize});
            this.groupBox_SizeClassification.Location = new Point(839, 316);
            this.groupBox_SizeClassification.Size = new Size(260, 160);
            this.groupBox_SizeClassification.Text = "Size classification";
            this.cbxUseAbsoluteSize.AutoSize = true;
            this.cbxUseAbsoluteSize.Location = new Point(10, 22);
            this.cbxUseAbsoluteSize.Text = "Use absolute size";
            this.cbxUseAbsoluteSize.CheckedChanged += this.cbxUseAbsoluteSize_CheckedChanged;
            this.nqNumericTextBox_LargeSizeFactor.Location = new Point(10, 52);
            this.nqNumericTextBox_LargeSizeFactor.ValueChanged += this.nqNumericTextBox_LargeSizeFactor_ValueChanged;
            this.nqNumericTextBox_MediumSizeFactor.Location = new Point(10, 78);
            this.nqNumericTextBox_MediumSizeFactor.ValueChanged += this.nqNumericTextBox_MediumSizeFactor_ValueChanged;
            this.labelMediumSize.AutoSize = true;
            this.labelMediumSize.Location = new Point(10, 104);
            this.labelLargeSize.AutoSize = true;
            this.labelLargeSize.Location = new Point(10, 127);
            this.groupBox2.Controls.AddRange(new Control[] {
            this.nqCheckBox_UseAbsoluteSizeCoarse,
            this.nqNumericTextBox_LargeSizeFactorCoarse,
            this.nqNumericTextBox_MediumSizeFactorCoarse,
            this.label72,
            this.label73});
            this.groupBox2.Location = new Point(839, 482);
            this.groupBox2.Size = new Size(299, 135);
            this.groupBox2.Text = "Size classification (coarse)";
            this.nqCheckBox_UseAbsoluteSizeCoarse.AutoSize = true;
            this.nqCheckBox_UseAbsoluteSizeCoarse.Location = new Point(10, 22);
            this.nqCheckBox_UseAbsoluteSizeCoarse.Text = "Use absolute size coarse";
            this.nqCheckBox_UseAbsoluteSizeCoarse.CheckedChanged += this.cbxUseAbsoluteSize_CheckedChanged;
            this.nqNumericTextBox_LargeSizeFactorCoarse.Location = new Point(10, 52);
            this.nqNumericTextBox_MediumSizeFactorCoarse.Location = new Point(189, 78);
            this.label72.AutoSize = true;
            this.label72.Location = new Point(10, 81);
            this.label72.Text = "Medium size factor coarse";
            this.label73.AutoSize = true;
            this.label73.Location = new Point(10, 102);
            this.cbxDefectAreas.AutoSize = true;
            this.cbxDefectAreas.Location = new Point(1154, 8);
            this.cbxDefectAreas.Text = "Defect areas";
            this.cbxDefectAreas.CheckedChanged += this.cbxDefectAreas_CheckedChanged;
            this.cbxTakeLastReportName.AutoSize = true;
            this.cbxTakeLastReportName.Location = new Point(10, 533);
            this.cbxTakeLastReportName.Text = "Take last report name";
            this.cbxTakeLastReportName.CheckedChanged += this.cbxTakeLastReportName_CheckedChanged;
            this.txtController.Location = new Point(1154, 38);
            this.txtController.Width = 320;
            this.txtController.TextChanged += this.txtController_TextChanged;
            this.nqCheckBoxUseSSDX.AutoSize = true;
            this.nqCheckBoxUseSSDX.Location = new Point(1154, 64);
            this.nqCheckBoxUseSSDX.Text = "Use SSDX";
            this.nqCheckBoxUseSSDX.CheckedChanged += this.nqCheckBoxUseSSDX_CheckedChanged;
            this.labelUseSquares.AutoSize = true;
            this.labelUseSquares.Location = new Point(1154, 94);
            this.labelUseSquares.Text = "Use squares";
            this.nqCheckBoxUseSSDY.AutoSize = true;
            this.nqCheckBoxUseSSDY.Location = new Point(1154, 117);
            this.nqCheckBoxUseSSDY.Text = "Use SSDY";
            this.nqCheckBoxUseSSDY.CheckedChanged += this.nqCheckBoxUseSSDY_CheckedChanged;
            this.labelUseSSDX.AutoSize = true;
            this.labelUseSSDX.Location = new Point(1154, 147);
            this.labelUseSSDX.Text = "Use SSDX";
            this.labelUseSSDY.AutoSize = true;
            this.labelUseSSDY.Location = new Point(1154, 170);
            this.labelUseSSDY.Text = "Use SSDY";
            this.nqCheckBoxCreateInMakeReady.AutoSize = true;
            this.nqCheckBoxCreateInMakeReady.Location = new Point(10, 563);
            this.nqCheckBoxCreateInMakeReady.Text = "Create in make ready";
            this.nqCheckBoxCreateInMakeReady.CheckedChanged += this.nqCheckBoxCreateInMakeReady_CheckedChanged;
            this.lblCameraResolution_Value.AutoSize = true;
            this.lblCameraResolution_Value.Location = new Point(1245, 271);
            this.cbxAutoMatrixBoundaryDetection.AutoSize = true;
            this.cbxAutoMatrixBoundaryDetection.Location = new Point(4, 222);
            this.cbxAutoMatrixBoundaryDetection.Text = "Auto matrix boundary detection";
            this.cbxAutoMatrixBoundaryDetection.CheckedChanged += this.cbxAutoMatrixBoundaryDetection_CheckedChanged;
            this.cbxSteadyWasteSignal.AutoSize = true;
            this.cbxSteadyWasteSignal.Location = new Point(10, 247);
            this.cbxSteadyWasteSignal.Text = "Steady waste signal";
            this.cbxSteadyWasteSignal.CheckedChanged += this.cbxSteadyWasteSignal_CheckedChanged;
            this.cbxAskToCreateAndShowPdfReport.AutoSize = true;
            this.cbxAskToCreateAndShowPdfReport.Location = new Point(10, 593);
            this.cbxAskToCreateAndShowPdfReport.Text = "Ask to create and show PDF report";
            this.cbxAskToCreateAndShowPdfReport.CheckedChanged += this.cbxAskToCreateAndShowPdfReport_CheckedChanged;
            this.btnDumpQueues.Location = new Point(497, 563);
            this.btnDumpQueues.Size = new Size(104, 30);
            this.btnDumpQueues.Text = "Dump queues";
            this.btnDumpQueues.Click += this.btnDumpQueues_Click;
            this.btnPharmaSettings.Location = new Point(873, 8);
            this.btnPharmaSettings.Size = new Size(131, 30);
            this.btnPharmaSettings.Text = "Pharma settings";
            this.btnPharmaSettings.Click += this.btnPharmaSettings_Click;
            this.cbxRollRenaming.AutoSize = true;
            this.cbxRollRenaming.Location = new Point(2354, 128);
            this.cbxRollRenaming.Text = "Roll renaming";
            this.cbxRollRenaming.Visible = false;
            this.cbxRollRenaming.CheckedChanged += this.cbxRollRenaming_CheckedChanged;
            this.cbxSpliceOnRenameRoll.AutoSize = true;
            this.cbxSpliceOnRenameRoll.Location = new Point(2354, 158);
            this.cbxSpliceOnRenameRoll.Text = "Splice on rename roll";
            this.cbxSpliceOnRenameRoll.Visible = false;
            this.cbxSpliceOnRenameRoll.CheckedChanged += this.cbxSpliceOnRenameRoll_CheckedChanged;
            this.txtSynchronizationPosition.Location = new Point(10, 277);
            this.txtSynchronizationPosition.ValueChanged += this.txtSynchronizationPosition_ValueChanged;
            this.lblSyncOffset.AutoSize = true;
            this.lblSyncOffset.Location = new Point(10, 303);
            this.lblSyncOffset.Text = "Sync offset";
            this.cbxConfirmationRequired.AutoSize = true;
            this.cbxConfirmationRequired.Location = new Point(10, 303);
            this.cbxConfirmationRequired.Text = "Confirmation required";
            this.cbxConfirmationRequired.CheckedChanged += this.cbxConfirmationRequired_CheckedChanged;
            this.lblAutoSaveUnits.AutoSize = true;
            this.lblAutoSaveUnits.Location = new Point(10, 267);
            this.lblAutoSaveUnits.Text = "Auto save units";
            this.txtAutoSaveIntervalMinutes.Location = new Point(10, 290);
            this.txtAutoSaveIntervalMinutes.ValueType = nqValueType.Double;
            this.txtAutoSaveIntervalMinutes.ValueChanged += this.txtAutoSaveIntervalMinutes_ValueChanged;
            this.cbxAutoSaveRollmap.AutoSize = true;
            this.cbxAutoSaveRollmap.Location = new Point(10, 316);
            this.cbxAutoSaveRollmap.Text = "Auto save rollmap";
            this.cbxAutoSaveRollmap.CheckedChanged += this.cbxAutoSaveRollmap_CheckedChanged;
            this.btnAdditionalMeasures.Location = new Point(1154, 193);
            this.btnAdditionalMeasures.Size = new Size(157, 30);
            this.btnAdditionalMeasures.Text = "Additional measures";
            this.btnAdditionalMeasures.Click += this.btnAdditionalMeasures_Click;
            this.cbxRollNumber.AutoSize = true;
            this.cbxRollNumber.Location = new Point(2354, 188);
            this.cbxRollNumber.Text = "Roll number";
            this.cbxRollNumber.CheckedChanged += this.cbxRollNumber_CheckedChanged;
            this.lblBlobFilterThreads.AutoSize = true;
            this.lblBlobFilterThreads.Location = new Point(1154, 232);
            this.lblBlobFilterThreads.Text = "Blob filter threads";
            this.txtBlobFilterThreads.Location = new Point(1293, 229);
            this.txtBlobFilterThreads.ValueChanged += this.txtBlobFilterThreads_ValueChanged;
            this.cbxCreateAutoWasteSignals.AutoSize = true;
            this.cbxCreateAutoWasteSignals.Location = new Point(10, 326);
            this.cbxCreateAutoWasteSignals.Text = "Create auto waste signals";
            this.cbxCreateAutoWasteSignals.CheckedChanged += this.cbxCreateAutoWasteSignals_CheckedChanged;
            this.btnSetInspectionActive.Location = new Point(873, 44);
            this.btnSetInspectionActive.Size = new Size(170, 30);
            this.btnSetInspectionActive.Text = "Set inspection active";
            this.btnSetInspectionActive.Click += this.btnSetInspectionActive_Click;
            this.nqCheckBox_StoreCsvResultsForDefaultJob.AutoSize = true;
            this.nqCheckBox_StoreCsvResultsForDefaultJob.Location = new Point(10, 411);
            this.nqCheckBox_StoreCsvResultsForDefaultJob.Text = "Store CSV results for default job";
            this.nqCheckBox_StoreCsvResultsForDefaultJob.CheckedChanged += this.nqCheckBox_StoreCsvResultsForDefaultJob_CheckedChanged;
            this.buttonTextInspectionSettings.Location = new Point(10, 22);
            this.buttonTextInspectionSettings.Size = new Size(190, 30);
            this.buttonTextInspectionSettings.Text = "Text inspection settings";
            this.buttonTextInspectionSettings.Click += this.buttonTextInspectionSettings_Click;
            this.lblMinSlowDownDistance.AutoSize = true;
            this.lblMinSlowDownDistance.Location = new Point(10, 77);
            this.lblMinSlowDownDistance.Text = "Min slow down distance";
            this.txtMinSlowDownDistance.Location = new Point(169, 74);
            this.txtMinSlowDownDistance.ValueChanged += this.txtMinSlowDownDistance_ValueChanged;
            this.cbxShowDefectOnTarget.AutoSize = true;
            this.cbxShowDefectOnTarget.Location = new Point(873, 80);
            this.cbxShowDefectOnTarget.Text = "Show defect on target";
            this.cbxShowDefectOnTarget.CheckedChanged += this.cbxShowDefectOnTarget_CheckedChanged;
            this.lblReplacementPDF.AutoSize = true;
            this.lblReplacementPDF.Location = new Point(10, 333);
            this.lblReplacementPDF.Text = "Replacement PDF";
            this.cbxMultipleValidations.AutoSize = true;
            this.cbxMultipleValidations.Location = new Point(10, 356);
            this.cbxMultipleValidations.Text = "Multiple validations";
            this.cbxMultipleValidations.CheckedChanged += this.cbxMultipleValidations_CheckedChanged;
            this.panel_Gain.Controls.AddRange(new Control[] {
            this.nqCheckBox_GainBoost,
            this.nqNumericTextBox_MasterGain,
            this.label_MasterGain,
            this.label_CameraGain,
            this.panelGainVision});
            this.panel_Gain.Location = new Point(1245, 294);
            this.panel_Gain.Size = new Size(256, 177);
            this.cbxAllowPaddingChange.AutoSize = true;
            this.cbxAllowPaddingChange.Location = new Point(1245, 477);
            this.cbxAllowPaddingChange.Text = "Allow padding change";
            this.cbxAllowPaddingChange.CheckedChanged += this.cbxAllowPaddingChange_CheckedChanged;
            this.btnExtendedSettings.Location = new Point(10, 441);
            this.btnExtendedSettings.Size = new Size(144, 30);
            this.btnExtendedSettings.Text = "Extended settings";
            this.btnExtendedSettings.Click += this.btnExtendedSettings_Click;
            this.lblExtendedSettings.AutoSize = true;
            this.lblExtendedSettings.Location = new Point(10, 477);
            this.lblExtendedSettings.Text = "Extended settings";
            this.panelFillLiveColor.Location = new Point(10, 500);
            this.panelFillLiveColor.BorderStyle = BorderStyle.FixedSingle;
            this.panelFillLiveColor.Size = new Size(40, 24);
            this.panelFillLiveColor.Click += this.panelFillLiveColor_Click;
            this.nqCheckBoxLiveFillColor.AutoSize = true;
            this.nqCheckBoxLiveFillColor.Location = new Point(10, 530);
            this.nqCheckBoxLiveFillColor.Text = "Live fill color";
            this.nqCheckBoxLiveFillColor.CheckedChanged += this.nqCheckBoxLiveFillColor_CheckedChanged;
            this.panelGainVision.Controls.AddRange(new Control[] {
            this.numericTextBoxVisionGain,
            this.labelDigitalGain,
            this.labelVisionGain,
            this.labelDigitalGainRange});
            this.panelGainVision.Location = new Point(4, 85);
            this.panelGainVision.Size = new Size(248, 82);
            this.numericTextBoxVisionGain.Location = new Point(90, 8);
            this.numericTextBoxVisionGain.ValueType = nqValueType.Double;
            this.numericTextBoxVisionGain.ValueChanged += this.NumericTextBoxVisionGain_ValueChanged;
            this.labelDigitalGain.AutoSize = true;
            this.labelDigitalGain.Location = new Point(4, 32);
            this.labelDigitalGain.Text = "Digital gain";
            this.labelVisionGain.AutoSize = true;
            this.labelVisionGain.Location = new Point(4, 11);
            this.labelVisionGain.Text = "Vision gain";
            this.labelDigitalGainRange.AutoSize = true;
            this.labelDigitalGainRange.Location = new Point(4, 55);
            this.panelWhiteBalance.Controls.AddRange(new Control[] {
            this.nqNumericTextBox_BlueCorr,
            this.nqNumericTextBox_GreenCorr,
            this.nqNumericTextBox_RedCorr,
            this.nqCheckBox_EnableWhiteBalance,
            this.pictureBox4,
            this.pictureBox3,
            this.pictureBox2,
            this.pictureBox1});
            this.panelWhiteBalance.Location = new Point(1521, 8);
            this.panelWhiteBalance.Size = new Size(172, 504);
            this.pictureBox4.Location = new Point(4, 116);
            this.pictureBox4.Size = new Size(120, 90);
            this.pictureBox3.Location = new Point(4, 212);
            this.pictureBox3.Size = new Size(120, 90);
            this.pictureBox2.Location = new Point(4, 308);
            this.pictureBox2.Size = new Size(120, 90);
            this.pictureBox1.Location = new Point(4, 404);
            this.pictureBox1.Size = new Size(120, 90);
            this.groupBoxCoarseRegistrationLimits.Controls.AddRange(new Control[] {
            this.labelHistoYLimitBottom,
            this.nqNumericTextBoxHistoYLimitBottom,
            this.labelHistoYLimitTop,
            this.nqNumericTextBoxHistoYLimitTop,
            this.labelCoarseRegEnable,
            this.labelCoarseRegLimits,
            this.nqCheckBoxCoarseRegEnableX,
            this.nqCheckBoxCoarseRegEnableY,
            this.labelCoarseRegEnableX,
            this.labelCoarseRegEnableY});
            this.groupBoxCoarseRegistrationLimits.Location = new Point(873, 110);
            this.groupBoxCoarseRegistrationLimits.Size = new Size(266, 232);
            this.groupBoxCoarseRegistrationLimits.Text = "Coarse registration limits";
            this.labelHistoYLimitBottom.AutoSize = true;
            this.labelHistoYLimitBottom.Location = new Point(10, 25);
            this.labelHistoYLimitBottom.Text = "Histo y limit bottom";
            this.nqNumericTextBoxHistoYLimitBottom.Location = new Point(156, 22);
            this.nqNumericTextBoxHistoYLimitBottom.ValueChanged += this.nqNumericTextBoxHistoYLimitBottom_ValueChanged;
            this.labelHistoYLimitTop.AutoSize = true;
            this.labelHistoYLimitTop.Location = new Point(10, 49);
            this.labelHistoYLimitTop.Text = "Histo y limit top";
            this.nqNumericTextBoxHistoYLimitTop.Location = new Point(156, 46);
            this.nqNumericTextBoxHistoYLimitTop.ValueChanged += this.nqNumericTextBoxHistoYLimitTop_ValueChanged;
            this.chartBrakingCurve.ChartAreas.Add(new System.Windows.Forms.DataVisualization.Charting.ChartArea("ChartArea1"));
            this.chartBrakingCurve.Location = new Point(4, 8);
            this.chartBrakingCurve.Size = new Size(520, 300);
            this.butShowCalibration.Location = new Point(873, 348);
            this.butShowCalibration.BorderStyle = BorderStyle.FixedSingle;
            this.butShowCalibration.Cursor = Cursors.Hand;
            this.butShowCalibration.Size = new Size(120, 90);
            this.butShowCalibration.Click += this.butShowCalibration_Click;
            this.panelCurve.Controls.AddRange(new Control[] {
            this.chartBrakingCurve,
            this.butCalibrateCurve});
            this.panelCurve.Location = new Point(1155, 8);
            this.panelCurve.Size = new Size(528, 354);
            this.butCalibrateCurve.Location = new Point(4, 314);
            this.butCalibrateCurve.Size = new Size(131, 30);
            this.butCalibrateCurve.Text = "Calibrate curve";
            this.butCalibrateCurve.Click += this.butCalibrateCurve_Click;
            this.buttonSaveCameraConfig.Location = new Point(1521, 518);
            this.buttonSaveCameraConfig.Size = new Size(150, 30);
            this.buttonSaveCameraConfig.Text = "Save camera config";
            this.buttonSaveCameraConfig.Click += this.buttonSaveCameraConfig_Click;
            this.labelCoarseRegEnable.AutoSize = true;
            this.labelCoarseRegEnable.Location = new Point(10, 70);
            this.labelCoarseRegEnable.Text = "Coarse reg enable";
            this.labelCoarseRegLimits.AutoSize = true;
            this.labelCoarseRegLimits.Location = new Point(10, 93);
            this.labelCoarseRegLimits.Text = "Coarse reg limits";
            this.nqCheckBoxCoarseRegEnableX.AutoSize = true;
            this.nqCheckBoxCoarseRegEnableX.Location = new Point(10, 116);
            this.nqCheckBoxCoarseRegEnableX.Text = "Coarse reg enable x";
            this.nqCheckBoxCoarseRegEnableX.CheckedChanged += this.nqCheckBoxCoarseRegEnableX_CheckedChanged;
            this.nqCheckBoxCoarseRegEnableY.AutoSize = true;
            this.nqCheckBoxCoarseRegEnableY.Location = new Point(10, 146);
            this.nqCheckBoxCoarseRegEnableY.Text = "Coarse reg enable y";
            this.nqCheckBoxCoarseRegEnableY.CheckedChanged += this.nqCheckBoxCoarseRegEnableY_CheckedChanged;
            this.labelCoarseRegEnableX.AutoSize = true;
            this.labelCoarseRegEnableX.Location = new Point(10, 176);
            this.labelCoarseRegEnableX.Text = "Coarse reg enable x";
            this.labelCoarseRegEnableY.AutoSize = true;
            this.labelCoarseRegEnableY.Location = new Point(10, 199);
            this.labelCoarseRegEnableY.Text = "Coarse reg enable y";
            this.btnThreads.Location = new Point(10, 356);
            this.btnThreads.Size = new Size(100, 30);
            this.btnThreads.Text = "Threads";
            this.btnThreads.Click += this.btnThreads_Click;
            this.btnDigitalIOSettings.Location = new Point(1155, 368);
            this.btnDigitalIOSettings.Size = new Size(157, 30);
            this.btnDigitalIOSettings.Text = "Digital IO settings";
            this.btnDigitalIOSettings.Click += this.btnDigitalIOSettings_Click;
            this.label1.AutoSize = true;
            this.label1.Location = new Point(10, 98);
            this.label8.AutoSize = true;
            this.label8.Location = new Point(10, 121);
            this.label7.AutoSize = true;
            this.label7.Location = new Point(10, 144);
            this.lblRewindHandling.AutoSize = true;
            this.lblRewindHandling.Location = new Point(1155, 407);
            this.lblRewindHandling.Text = "Rewind handling";
            this.cbxRewindHandling.DropDownStyle = ComboBoxStyle.DropDownList;
            this.cbxRewindHandling.Location = new Point(1268, 404);
            this.cbxRewindHandling.Width = 200;
            this.cbxRewindHandling.SelectedIndexChanged += this.cbxRewindHandling_SelectedIndexChanged;
            this.cbAutoWaste.DropDownStyle = ComboBoxStyle.DropDownList;
            this.cbAutoWaste.Location = new Point(10, 346);
            this.cbAutoWaste.Width = 200;
            this.cbAutoWaste.SelectedIndexChanged += this.cbAutoWaste_SelectedIndexChanged;
            this.groupBox3.Controls.AddRange(new Control[] {
            this.buttonTextInspectionSettings,
            this.nqComboBoxEnhancedInspection,
            this.labelClearLabelInspection});
            this.groupBox3.Location = new Point(1154, 253);
            this.groupBox3.Size = new Size(220, 118);
            this.groupBox3.Text = "Enhanced inspection";
            this.nqComboBoxEnhancedInspection.Items.AddRange(new object[] {
            "None",
            "Text inspection",
            "Texture inspection"});
            this.nqComboBoxEnhancedInspection.DropDownStyle = ComboBoxStyle.DropDownList;
            this.nqComboBoxEnhancedInspection.Location = new Point(10, 58);
            this.nqComboBoxEnhancedInspection.Width = 200;
            this.nqComboBoxEnhancedInspection.SelectedIndexChanged += this.nqComboBoxEnhancedInspection_SelectedIndexChanged;
            this.labelClearLabelInspection.AutoSize = true;
            this.labelClearLabelInspection.Location = new Point(10, 85);
            this.labelClearLabelInspection.Text = "Clear label inspection";
            this.cbxMirrorLaneNumbers.AutoSize = true;
            this.cbxMirrorLaneNumbers.Location = new Point(10, 356);
            this.cbxMirrorLaneNumbers.Text = "Mirror lane numbers";
            this.cbxMirrorLaneNumbers.CheckedChanged += this.cbxMirrorLaneNumbers_CheckedChanged;
            this.cbxSingleLaneProcessing.AutoSize = true;
            this.cbxSingleLaneProcessing.Location = new Point(10, 386);
            this.cbxSingleLaneProcessing.Text = "Single lane processing";
            this.cbxSingleLaneProcessing.CheckedChanged += this.cbxSingleLaneProcessing_CheckedChanged;
            this.txtAutowasteSkipCount.Location = new Point(255, 373);
            this.txtAutowasteSkipCount.ValueChanged += this.txtAutowasteSkipCount_ValueChanged;
            this.lblAutowasteSkipCount.AutoSize = true;
            this.lblAutowasteSkipCount.Location = new Point(10, 376);
            this.lblAutowasteSkipCount.Text = "Autowaste skip count";
            this.btnSave.Dock = DockStyle.Bottom;
            this.btnSave.Text = "Save";
            this.btnSave.Click += this.btnSave_Click;
            this.label9.AutoSize = true;
            this.label9.Location = new Point(505, 41);
            this.label9.Text = "Operator";
            this.cbxAutoCreateReport.AutoSize = true;
            this.cbxAutoCreateReport.Location = new Point(505, 8);
            this.cbxAutoCreateReport.Text = "Auto create report";
            this.cbxAutoCreateReport.CheckedChanged += this.cbxAutoCreateReport_CheckedChanged;
            this.cbOperator.DropDownStyle = ComboBoxStyle.DropDownList;
            this.cbOperator.Location = new Point(571, 38);
            this.cbOperator.Width = 200;
            this.cbOperator.SelectedIndexChanged += this.cbOperator_SelectedIndexChanged;
            this.btnManualArchiving.Location = new Point(4, 334);
            this.btnManualArchiving.Size = new Size(137, 30);
            this.btnManualArchiving.Text = "Manual archiving";
            this.btnManualArchiving.Click += this.btnManualArchiving_Click;
            this.btnVerifyPDFCalibration.Location = new Point(10, 386);
            this.btnVerifyPDFCalibration.Size = new Size(177, 30);
            this.btnVerifyPDFCalibration.Text = "Verify PDF calibration";
            this.btnVerifyPDFCalibration.Click += this.btnVerifyPDFCalibration_Click;
            this.cbxUseInspectionActive.AutoSize = true;
            this.cbxUseInspectionActive.Location = new Point(1155, 429);
            this.cbxUseInspectionActive.Text = "Use inspection active";
            this.cbxUseInspectionActive.CheckedChanged += this.cbxUseInspectionActive_CheckedChanged;
            this.gbxNetCounterAbsolute.Controls.AddRange(new Control[] {
            this.tbWasteLimitAbsolute,
            this.label74,
            this.tbGoodLimitAbsolute,
            this.label10});
            this.gbxNetCounterAbsolute.Location = new Point(10, 8);
            this.gbxNetCounterAbsolute.Size = new Size(266, 80);
            this.gbxNetCounterAbsolute.Text = "Net counter absolute";
            this.cbxNetCounterMode.DropDownStyle = ComboBoxStyle.DropDownList;
            this.cbxNetCounterMode.Location = new Point(123, 8);
            this.cbxNetCounterMode.Width = 200;
            this.cbxNetCounterMode.SelectedIndexChanged += this.cbxNetCounterMode_SelectedIndexChanged;
            this.lblNetCounterMode.AutoSize = true;
            this.lblNetCounterMode.Location = new Point(4, 11);
            this.lblNetCounterMode.Text = "Net counter mode";
            this.gbxNetCounterRelative.Controls.AddRange(new Control[] {
            this.tbWasteLimitRelative,
            this.label75,
            this.tbGoodLimitRelative,
            this.label76});
            this.gbxNetCounterRelative.Location = new Point(10, 94);
            this.gbxNetCounterRelative.Size = new Size(266, 80);
            this.gbxNetCounterRelative.Text = "Net counter relative";
            this.tbWasteLimitRelative.Location = new Point(156, 22);
            this.tbWasteLimitRelative.ValueType = nqValueType.Double;
            this.tbWasteLimitRelative.ValueChanged += this.tbWasteLimitRelative_ValueChanged;
            this.label75.AutoSize = true;
            this.label75.Location = new Point(10, 25);
            this.label75.Text = "Waste limit relative";
            this.tbGoodLimitRelative.Location = new Point(156, 46);
            this.tbGoodLimitRelative.ValueType = nqValueType.Double;
            this.tbGoodLimitRelative.ValueChanged += this.tbGoodLimitRelative_ValueChanged;
            this.label76.AutoSize = true;
            this.label76.Location = new Point(10, 49);
            this.label76.Text = "Good limit relative";
            this.tbWasteLimitAbsolute.Location = new Point(156, 22);
            this.tbWasteLimitAbsolute.ValueChanged += this.tbWasteLimitAbsolute_ValueChanged;
            this.label74.AutoSize = true;
            this.label74.Location = new Point(10, 25);
            this.label74.Text = "Waste limit absolute";
            this.tbGoodLimitAbsolute.Location = new Point(156, 46);
            this.tbGoodLimitAbsolute.ValueChanged += this.tbGoodLimitAbsolute_ValueChanged;
            this.label10.AutoSize = true;
            this.label10.Location = new Point(10, 49);
            this.label10.Text = "Good limit absolute";
            this.label78.AutoSize = true;
            this.label78.Location = new Point(10, 180);
            this.label77.AutoSize = true;
            this.label77.Location = new Point(10, 203);
            this.cbxSlitterNetCounterOrderLengthTotal.AutoSize = true;
            this.cbxSlitterNetCounterOrderLengthTotal.Location = new Point(10, 22);
            this.cbxSlitterNetCounterOrderLengthTotal.Text = "Slitter net counter order length total";
            this.cbxSlitterNetCounterOrderLengthTotal.CheckedChanged += this.cbxSlitterNetCounterOrderLengthTotal_CheckedChanged;
            this.cbxSlitterNetCounterOrderLabels.AutoSize = true;
            this.cbxSlitterNetCounterOrderLabels.Location = new Point(10, 52);
            this.cbxSlitterNetCounterOrderLabels.Text = "Slitter net counter order labels";
            this.cbxSlitterNetCounterOrderLabels.CheckedChanged += this.cbxSlitterNetCounterOrderLabels_CheckedChanged;
            this.cbxSlitterNetCounterOrderRepeats.AutoSize = true;
            this.cbxSlitterNetCounterOrderRepeats.Location = new Point(10, 82);
            this.cbxSlitterNetCounterOrderRepeats.Text = "Slitter net counter order repeats";
            this.cbxSlitterNetCounterOrderRepeats.CheckedChanged += this.cbxSlitterNetCounterOrderRepeats_CheckedChanged;
            this.pNetCounterCountMode.Controls.AddRange(new Control[] {
            this.cbxNetCounterMode,
            this.lblNetCounterMode});
            this.pNetCounterCountMode.Location = new Point(10, 226);
            this.pNetCounterCountMode.Size = new Size(327, 37);
            this.cbxSlitterNetCounterOrderDefectRate.AutoSize = true;
            this.cbxSlitterNetCounterOrderDefectRate.Location = new Point(10, 112);
            this.cbxSlitterNetCounterOrderDefectRate.Text = "Slitter net counter order defect rate";
            this.cbxSlitterNetCounterOrderDefectRate.CheckedChanged += this.cbxSlitterNetCounterOrderDefectRate_CheckedChanged;
            this.cbxSlitterNetCounterOrderLengthNet.AutoSize = true;
            this.cbxSlitterNetCounterOrderLengthNet.Location = new Point(10, 142);
            this.cbxSlitterNetCounterOrderLengthNet.Text = "Slitter net counter order length net";
            this.cbxSlitterNetCounterOrderLengthNet.CheckedChanged += this.cbxSlitterNetCounterOrderLengthNet_CheckedChanged;
            this.gbxSlitterLaneCounters.Controls.AddRange(new Control[] {
            this.cbxSlitterNetCounterLanesLengthNet,
            this.cbxSlitterNetCounterLanesLabels,
            this.cbxSlitterNetCounterLanesLengthTotal,
            this.cbxSlitterNetCounterLanesDefects,
            this.cbxSlitterNetCounterLanesDefectRate});
            this.gbxSlitterLaneCounters.Location = new Point(10, 269);
            this.gbxSlitterLaneCounters.Size = new Size(302, 182);
            this.gbxSlitterLaneCounters.Text = "Slitter lane counters";
            this.groupBox6.Location = new Point(10, 457);
            this.groupBox6.Size = new Size(200, 40);
            this.groupBox6.Text = "Lanes";
            this.cbxSlitterNetCounterLanesLengthNet.AutoSize = true;
            this.cbxSlitterNetCounterLanesLengthNet.Location = new Point(10, 22);
            this.cbxSlitterNetCounterLanesLengthNet.Text = "Slitter net counter lanes length net";
            this.cbxSlitterNetCounterLanesLengthNet.CheckedChanged += this.cbxSlitterNetCounterLanesLengthNet_CheckedChanged;
            this.cbxSlitterNetCounterLanesLabels.AutoSize = true;
            this.cbxSlitterNetCounterLanesLabels.Location = new Point(10, 52);
            this.cbxSlitterNetCounterLanesLabels.Text = "Slitter net counter lanes labels";
            this.cbxSlitterNetCounterLanesLabels.CheckedChanged += this.cbxSlitterNetCounterLanesLabels_CheckedChanged;
            this.cbxSlitterNetCounterLanesLengthTotal.AutoSize = true;
            this.cbxSlitterNetCounterLanesLengthTotal.Location = new Point(10, 82);
            this.cbxSlitterNetCounterLanesLengthTotal.Text = "Slitter net counter lanes length total";
            this.cbxSlitterNetCounterLanesLengthTotal.CheckedChanged += this.cbxSlitterNetCounterLanesLengthTotal_CheckedChanged;
            this.cbxSlitterNetCounterLanesDefects.AutoSize = true;
            this.cbxSlitterNetCounterLanesDefects.Location = new Point(10, 112);
            this.cbxSlitterNetCounterLanesDefects.Text = "Slitter net counter lanes defects";
            this.cbxSlitterNetCounterLanesDefects.CheckedChanged += this.cbxSlitterNetCounterLanesDefects_CheckedChanged;
            this.cbxSlitterNetCounterLanesDefectRate.AutoSize = true;
            this.cbxSlitterNetCounterLanesDefectRate.Location = new Point(10, 142);
            this.cbxSlitterNetCounterLanesDefectRate.Text = "Slitter net counter lanes defect rate";
            this.cbxSlitterNetCounterLanesDefectRate.CheckedChanged += this.cbxSlitterNetCounterLanesDefectRate_CheckedChanged;
            this.gbxSlitterOrderCounter.Controls.AddRange(new Control[] {
            this.cbxSlitterNetCounterOrderLengthTotal,
            this.cbxSlitterNetCounterOrderLabels,
            this.cbxSlitterNetCounterOrderRepeats,
            this.cbxSlitterNetCounterOrderDefectRate,
            this.cbxSlitterNetCounterOrderLengthNet});
            this.gbxSlitterOrderCounter.Location = new Point(353, 8);
            this.gbxSlitterOrderCounter.Size = new Size(302, 182);
            this.gbxSlitterOrderCounter.Text = "Slitter order counter";
            this.gbxSlitterRollCounter.Controls.AddRange(new Control[] {
            this.cbxSlitterNetCounterRollRepeats,
            this.cbxSlitterNetCounterRollLengthNet,
            this.cbxSlitterNetCounterRollLabels,
            this.cbxSlitterNetCounterRollLengthTotal,
            this.cbxSlitterNetCounterRollDefectRate,
            this.cbxSlitterNetCounterRollDefects});
            this.gbxSlitterRollCounter.Location = new Point(353, 196);
            this.gbxSlitterRollCounter.Size = new Size(296, 212);
            this.gbxSlitterRollCounter.Text = "Slitter roll counter";
            this.cbxSlitterNetCounterRollRepeats.AutoSize = true;
            this.cbxSlitterNetCounterRollRepeats.Location = new Point(10, 22);
            this.cbxSlitterNetCounterRollRepeats.Text = "Slitter net counter roll repeats";
            this.cbxSlitterNetCounterRollRepeats.CheckedChanged += this.cbxSlitterNetCounterRollRepeats_CheckedChanged;
            this.cbxSlitterNetCounterRollLengthNet.AutoSize = true;
            this.cbxSlitterNetCounterRollLengthNet.Location = new Point(10, 52);
            this.cbxSlitterNetCounterRollLengthNet.Text = "Slitter net counter roll length net";
            this.cbxSlitterNetCounterRollLengthNet.CheckedChanged += this.cbxSlitterNetCounterRollLengthNet_CheckedChanged;
            this.cbxSlitterNetCounterRollLabels.AutoSize = true;
            this.cbxSlitterNetCounterRollLabels.Location = new Point(10, 82);
            this.cbxSlitterNetCounterRollLabels.Text = "Slitter net counter roll labels";
            this.cbxSlitterNetCounterRollLabels.CheckedChanged += this.cbxSlitterNetCounterRollLabels_CheckedChanged;
            this.cbxSlitterNetCounterRollLengthTotal.AutoSize = true;
            this.cbxSlitterNetCounterRollLengthTotal.Location = new Point(10, 112);
            this.cbxSlitterNetCounterRollLengthTotal.Text = "Slitter net counter roll length total";
            this.cbxSlitterNetCounterRollLengthTotal.CheckedChanged += this.cbxSlitterNetCounterRollLengthTotal_CheckedChanged;
            this.cbxSlitterNetCounterRollDefectRate.AutoSize = true;
            this.cbxSlitterNetCounterRollDefectRate.Location = new Point(10, 142);
            this.cbxSlitterNetCounterRollDefectRate.Text = "Slitter net counter roll defect rate";
            this.cbxSlitterNetCounterRollDefectRate.CheckedChanged += this.cbxSlitterNetCounterRollDefectRate_CheckedChanged;
            this.cbxSlitterNetCounterRollDefects.AutoSize = true;
            this.cbxSlitterNetCounterRollDefects.Location = new Point(10, 172);
            this.cbxSlitterNetCounterRollDefects.Text = "Slitter net counter roll defects";
            this.cbxSlitterNetCounterRollDefects.CheckedChanged += this.cbxSlitterNetCounterRollDefects_CheckedChanged;
            this.gbxPressRollCounter.Controls.AddRange(new Control[] {
            this.cbxPressNetCounterRepeats,
            this.cbxPressNetCounterLengthNet,
            this.cbxPressNetCounterLabels,
            this.cbxPressNetCounterLengthTotal,
            this.cbxPressNetCounterDefectRate,
            this.cbxPressNetCounterDefects});
            this.gbxPressRollCounter.Location = new Point(671, 8);
            this.gbxPressRollCounter.Size = new Size(250, 212);
            this.gbxPressRollCounter.Text = "Press roll counter";
            this.cbxPressNetCounterRepeats.AutoSize = true;
            this.cbxPressNetCounterRepeats.Location = new Point(10, 22);
            this.cbxPressNetCounterRepeats.Text = "Press net counter repeats";
            this.cbxPressNetCounterRepeats.CheckedChanged += this.cbxPressNetCounterRepeats_CheckedChanged;
            this.cbxPressNetCounterLengthNet.AutoSize = true;
            this.cbxPressNetCounterLengthNet.Location = new Point(10, 52);
            this.cbxPressNetCounterLengthNet.Text = "Press net counter length net";
            this.cbxPressNetCounterLengthNet.CheckedChanged += this.cbxPressNetCounterLengthNet_CheckedChanged;
            this.cbxPressNetCounterLabels.AutoSize = true;
            this.cbxPressNetCounterLabels.Location = new Point(10, 82);
            this.cbxPressNetCounterLabels.Text = "Press net counter labels";
            this.cbxPressNetCounterLabels.CheckedChanged += this.cbxPressNetCounterLabels_CheckedChanged;
            this.cbxPressNetCounterLengthTotal.AutoSize = true;
            this.cbxPressNetCounterLengthTotal.Location = new Point(10, 112);
            this.cbxPressNetCounterLengthTotal.Text = "Press net counter length total";
            this.cbxPressNetCounterLengthTotal.CheckedChanged += this.cbxPressNetCounterLengthTotal_CheckedChanged;
            this.cbxPressNetCounterDefectRate.AutoSize = true;
            this.cbxPressNetCounterDefectRate.Location = new Point(10, 142);
            this.cbxPressNetCounterDefectRate.Text = "Press net counter defect rate";
            this.cbxPressNetCounterDefectRate.CheckedChanged += this.cbxPressNetCounterDefectRate_CheckedChanged;
            this.cbxPressNetCounterDefects.AutoSize = true;
            this.cbxPressNetCounterDefects.Location = new Point(10, 172);
            this.cbxPressNetCounterDefects.Text = "Press net counter defects";
            this.cbxPressNetCounterDefects.CheckedChanged += this.cbxPressNetCounterDefects_CheckedChanged;
            this.lvLicenses.Columns.AddRange(new ColumnHeader[] {
            this.chLicense,
            this.chLicenseValidity});
            this.lvLicenses.FullRowSelect = true;
            this.lvLicenses.View = View.Details;
            this.lvLicenses.Location = new Point(10, 31);
            this.lvLicenses.Size = new Size(620, 380);
            this.lvLicenses.ColumnClick += this.lvLicenses_ColumnClick;
            this.chLicense.Text = "License";
            this.chLicense.Width = 320;
            this.chLicenseValidity.Text = "License validity";
            this.chLicenseValidity.Width = 220;
            this.btnDecreaseHeightCompensation.Location = new Point(1521, 554);
            this.btnDecreaseHeightCompensation.Size = new Size(216, 30);
            this.btnDecreaseHeightCompensation.Text = "Decrease height compensation";
            this.btnDecreaseHeightCompensation.Click += this.btnDecreaseHeightCompensation_Click;
            this.btnIncreaseHeightCompensation.Location = new Point(1521, 590);
            this.btnIncreaseHeightCompensation.Size = new Size(216, 30);
            this.btnIncreaseHeightCompensation.Text = "Increase height compensation";
            this.btnIncreaseHeightCompensation.Click += this.btnIncreaseHeightCompensation_Click;
            this.tbxStripeTimeMin.Location = new Point(10, 392);
            this.tbxStripeTimeMin.Width = 150;
            this.textBox_stripeTimeAverage.Location = new Point(10, 418);
            this.textBox_stripeTimeAverage.Width = 150;
            this.tbxStripeTimeMax.Location = new Point(10, 444);
            this.tbxStripeTimeMax.Width = 150;
            this.tbxGUIFrameTimeMin.Location = new Point(10, 470);
            this.tbxGUIFrameTimeMin.Width = 150;
            this.textBox_GUIFrameTimeAverage.Location = new Point(10, 496);
            this.textBox_GUIFrameTimeAverage.Width = 150;
            this.tbxGUIFrameTimeMax.Location = new Point(10, 522);
            this.tbxGUIFrameTimeMax.Width = 150;
            this.tbxHistogramTimeMin.Location = new Point(10, 548);
            this.tbxHistogramTimeMin.Width = 150;
            this.textBox_histogramTimeAverage.Location = new Point(10, 574);
            this.textBox_histogramTimeAverage.Width = 150;
            this.tbxHistogramTimeMax.Location = new Point(10, 600);
            this.tbxHistogramTimeMax.Width = 150;
            this.textBox_registrationFineTuningTimeMin.Location = new Point(391, 8);
            this.textBox_registrationFineTuningTimeMin.Width = 150;
            this.textBox_registrationFineTuningTimeAverage.Location = new Point(391, 34);
            this.textBox_registrationFineTuningTimeAverage.Width = 150;
            this.textBox_registrationFineTuningTimeMax.Location = new Point(391, 60);
            this.textBox_registrationFineTuningTimeMax.Width = 150;
            this.textBox_InspectionMin.Location = new Point(391, 86);
            this.textBox_InspectionMin.Width = 150;
            this.textBox_InspectionAverage.Location = new Point(391, 112);
            this.textBox_InspectionAverage.Width = 150;
            this.textBox_InspectionMax.Location = new Point(391, 138);
            this.textBox_InspectionMax.Width = 150;
            this.tbxThreadFrametimeMin.Location = new Point(391, 164);
            this.tbxThreadFrametimeMin.Width = 150;
            this.textBox_threadFrametimeAverage.Location = new Point(391, 190);
            this.textBox_threadFrametimeAverage.Width = 150;
            this.tbxThreadFrametimeMax.Location = new Point(391, 216);
            this.tbxThreadFrametimeMax.Width = 150;
            this.textBox_lineLagMin.Location = new Point(391, 242);
            this.textBox_lineLagMin.Width = 150;
            this.textBox_lineLagAverage.Location = new Point(391, 268);
            this.textBox_lineLagAverage.Width = 150;
            this.textBox_lineLagMax.Location = new Point(391, 294);
            this.textBox_lineLagMax.Width = 150;
            this.tbxFiMMBlurTimeMin.Location = new Point(391, 320);
            this.tbxFiMMBlurTimeMin.Width = 150;
            this.tbxFiMMBlurTimeAvg.Location = new Point(391, 346);
            this.tbxFiMMBlurTimeAvg.Width = 150;
            this.tbxFiMMBlurTimeMax.Location = new Point(391, 372);
            this.tbxFiMMBlurTimeMax.Width = 150;
            this.tbxFiMMSplitTimeMin.Location = new Point(391, 398);
            this.tbxFiMMSplitTimeMin.Width = 150;
            this.tbxFiMMSplitTimeAvg.Location = new Point(391, 424);
            this.tbxFiMMSplitTimeAvg.Width = 150;
            this.tbxFiMMSplitTimeMax.Location = new Point(391, 450);
            this.tbxFiMMSplitTimeMax.Width = 150;
            this.tbxFiMMMinMaxTimeMin.Location = new Point(391, 476);
            this.tbxFiMMMinMaxTimeMin.Width = 150;
            this.tbxFiMMMinMaxTimeAvg.Location = new Point(391, 502);
            this.tbxFiMMMinMaxTimeAvg.Width = 150;
            this.tbxFiMMMinMaxTimeMax.Location = new Point(391, 528);
            this.tbxFiMMMinMaxTimeMax.Width = 150;
            this.tbxFiMMErodeTimeMin.Location = new Point(391, 554);
            this.tbxFiMMErodeTimeMin.Width = 150;
            this.tbxFiMMErodeTimeAvg.Location = new Point(391, 580);
            this.tbxFiMMErodeTimeAvg.Width = 150;
            this.tbxFiMMErodeTimeMax.Location = new Point(557, 8);
            this.tbxFiMMErodeTimeMax.Width = 150;
            this.tbxFiMMDilateTimeMin.Location = new Point(557, 34);
            this.tbxFiMMDilateTimeMin.Width = 150;
            this.tbxFiMMDilateTimeAvg.Location = new Point(557, 60);
            this.tbxFiMMDilateTimeAvg.Width = 150;
            this.tbxFiMMDilateTimeMax.Location = new Point(557, 86);
            this.tbxFiMMDilateTimeMax.Width = 150;
            this.tbxFiMMSumTimeMin.Location = new Point(557, 112);
            this.tbxFiMMSumTimeMin.Width = 150;
            this.tbxFiMMSumTimeAvg.Location = new Point(557, 138);
            this.tbxFiMMSumTimeAvg.Width = 150;
            this.tbxFiMMSumTimeMax.Location = new Point(557, 164);
            this.tbxFiMMSumTimeMax.Width = 150;
            this.tbxFiDDCompareTimeMin.Location = new Point(557, 190);
            this.tbxFiDDCompareTimeMin.Width = 150;
            this.tbxFiDDCompareTimeAvg.Location = new Point(557, 216);
            this.tbxFiDDCompareTimeAvg.Width = 150;
            this.tbxFiDDCompareTimeMax.Location = new Point(557, 242);
            this.tbxFiDDCompareTimeMax.Width = 150;
            this.tbxFiDDMorphTimeMin.Location = new Point(557, 268);
            this.tbxFiDDMorphTimeMin.Width = 150;
            this.tbxFiDDMorphTimeAvg.Location = new Point(557, 294);
            this.tbxFiDDMorphTimeAvg.Width = 150;
            this.tbxFiDDMorphTimeMax.Location = new Point(557, 320);
            this.tbxFiDDMorphTimeMax.Width = 150;
            this.tbxFiDDLaneMaskTimeMin.Location = new Point(557, 346);
            this.tbxFiDDLaneMaskTimeMin.Width = 150;
            this.tbxFiDDLaneMaskTimeAvg.Location = new Point(557, 372);
            this.tbxFiDDLaneMaskTimeAvg.Width = 150;
            this.tbxFiDDLaneMaskTimeMax.Location = new Point(557, 398);
            this.tbxFiDDLaneMaskTimeMax.Width = 150;
            this.tbxFiDDBlobFilterTimeMin.Location = new Point(557, 424);
            this.tbxFiDDBlobFilterTimeMin.Width = 150;
            this.tbxFiDDBlobFilterTimeAvg.Location = new Point(557, 450);
            this.tbxFiDDBlobFilterTimeAvg.Width = 150;
            this.tbxFiDDBlobFilterTimeMax.Location = new Point(557, 476);
            this.tbxFiDDBlobFilterTimeMax.Width = 150;
            this.tbxFiDDErrorAssignTimeMin.Location = new Point(557, 502);
            this.tbxFiDDErrorAssignTimeMin.Width = 150;
            this.tbxFiDDErrorAssignTimeAvg.Location = new Point(557, 528);
            this.tbxFiDDErrorAssignTimeAvg.Width = 150;
            this.tbxFiDDErrorAssignTimeMax.Location = new Point(557, 554);
            this.tbxFiDDErrorAssignTimeMax.Width = 150;
            this.tbxFiDDSumTimeMin.Location = new Point(557, 580);
            this.tbxFiDDSumTimeMin.Width = 150;
            this.tbxFiDDSumTimeAvg.Location = new Point(723, 8);
            this.tbxFiDDSumTimeAvg.Width = 150;
            this.tbxFiDDSumTimeMax.Location = new Point(723, 34);
            this.tbxFiDDSumTimeMax.Width = 150;
            this.UCFITimingDetails1.Location = new Point(723, 60);
            this.UCFITimingDetails1.Size = new Size(727, 220);
            this.nqCheckBox_RepeatInspection.AutoSize = true;
            this.nqCheckBox_RepeatInspection.Location = new Point(1753, 8);
            this.nqCheckBox_RepeatInspection.Text = "Repeat inspection";
            this.AutoScaleDimensions = new SizeF(6F, 13F);
            this.AutoScaleMode = AutoScaleMode.Font;
            this.ClientSize = new Size(1100, 760);
            this.Controls.AddRange(new Control[] {
            this.tabSettings,
            this.butRetMain,
            this.btnSave});
            this.MinimumSize = new Size(800, 600);
            this.Name = "nqSettingsWindow";
            this.StartPosition = FormStartPosition.CenterScreen;
            this.Text = "Settings";
            this.Load += this.SettingsWindow_Load;
            this.FormClosed += this.nqSettingsWindow_FormClosed;
            this.VisibleChanged += this.nqSettingsWindow_VisibleChanged;
            this.Activated += this.nqSettingsWindow_Activated;
            ((ISupportInitialize)this.nqNumericTextBox_TraversingCameraSyncLed0Y).EndInit();
            ((ISupportInitialize)this.nqNumericTextBox_TraversingCameraSyncLed0X).EndInit();
            ((ISupportInitialize)this.nqNumericTextBox_TraversingCameraSyncLed1Y).EndInit();
            ((ISupportInitialize)this.nqNumericTextBox_TraversingCameraSyncLed1X).EndInit();
            ((ISupportInitialize)this.nqNumericTextBox_TraversingCameraSyncLed2Y).EndInit();
            ((ISupportInitialize)this.nqNumericTextBox_TraversingCameraSyncLed2X).EndInit();
            ((ISupportInitialize)this.nqNumericTextBox_TraversingCameraSyncLed3Y).EndInit();
            ((ISupportInitialize)this.nqNumericTextBox_TraversingCameraSyncLed3X).EndInit();
            ((ISupportInitialize)this.nqNumericUpDown_NumberOfMissingTriggerAsEmergencyError).EndInit();
            ((ISupportInitialize)this.chartBrakingCurve).EndInit();
            this.ResumeLayout(false);
        }

        #endregion
    }
}
