namespace TubeScan
{
    public partial class TubeScanMain
    {
        private void InitializeComponent()
        {
            this.components = new System.ComponentModel.Container();
            System.ComponentModel.ComponentResourceManager resources = new System.ComponentModel.ComponentResourceManager(typeof(TubeScanMain));
            this.lblCopyright = new System.Windows.Forms.Label();
            this.label_Version = new System.Windows.Forms.Label();
            this.butRightLaneBoundary = new System.Windows.Forms.Button();
            this.butLeftLaneBoundary = new System.Windows.Forms.Button();
            this.pnlMainControl = new System.Windows.Forms.Panel();
            this.lblMachineStatus = new System.Windows.Forms.Label();
            this.button_Workflow = new System.Windows.Forms.Button();
            this.button_DynamicRollMapWindow = new System.Windows.Forms.Button();
            this.button_TraversingCamera = new System.Windows.Forms.Button();
            this.button_Reports = new System.Windows.Forms.Button();
            this.label_CurrentlyLoadedJobName = new System.Windows.Forms.Label();
            this.button_Jobs = new System.Windows.Forms.Button();
            this.lblSpeedValue = new System.Windows.Forms.Label();
            this.lblSpeedText = new System.Windows.Forms.Label();
            this.lblDefectsInQueue = new System.Windows.Forms.Label();
            this.lbxImagesPerLane = new System.Windows.Forms.ListBox();
            this.lblCameraStatus = new System.Windows.Forms.Label();
            this.butReference = new System.Windows.Forms.Button();
            this.button_DefectiveRepeats = new System.Windows.Forms.Button();
            this.button_WorkflowLabels = new System.Windows.Forms.Button();
            this.button_TotalRepeats = new System.Windows.Forms.Button();
            this.butRepeatLengthUnitSelect = new System.Windows.Forms.Button();
            this.butSetup = new System.Windows.Forms.Button();
            this.butImagesPerLane = new System.Windows.Forms.Button();
            this.butSetNoOfLanes = new System.Windows.Forms.Button();
            this.butSetRepeatLength = new System.Windows.Forms.Button();
            this.lblImagesPerLane = new System.Windows.Forms.Label();
            this.lblSetNoOfLanes = new System.Windows.Forms.Label();
            this.label_DefectiveRepeats = new System.Windows.Forms.Label();
            this.label_WorkflowLabels = new System.Windows.Forms.Label();
            this.lblControl = new System.Windows.Forms.Label();
            this.label_TotalRepeats = new System.Windows.Forms.Label();
            this.lblRepeatLength = new System.Windows.Forms.Label();
            this.button_SyncCorrection = new System.Windows.Forms.Button();
            this.button_Inspection = new System.Windows.Forms.Button();
            this.butLiveView = new System.Windows.Forms.Button();
            this.button_VisualSettings = new System.Windows.Forms.Button();
            this.button_InspectionSettings = new System.Windows.Forms.Button();
            this.butTurnOff = new System.Windows.Forms.Button();
            this.butSimulationDebugView = new System.Windows.Forms.Button();
            this.pictureBox_ReferenceImage = new System.Windows.Forms.PictureBox();
            this.pictureBox_ReferenceImageOverlay = new System.Windows.Forms.PictureBox();
            this.panel_RegistrationSampleZone = new System.Windows.Forms.Panel();
            this.panel_HistogramZone = new System.Windows.Forms.Panel();
            this.panel_LaneButtonsExtended = new System.Windows.Forms.Panel();
            this.panel_RepeatZone = new System.Windows.Forms.Panel();
            this.pbxSyncLED = new System.Windows.Forms.PictureBox();
            this.GuiUpdateTimer = new System.Windows.Forms.Timer(this.components);
            this.refreshTimer = new System.Windows.Forms.Timer(this.components);
            this.panel_LaneButtons = new System.Windows.Forms.Panel();
            this.label_AllStripeBuffersLocked = new System.Windows.Forms.Label();
            this.label_TriggersSinceLastMachineStopCounter = new System.Windows.Forms.Label();
            this.label_StripeCamerasErrors = new System.Windows.Forms.Label();
            this.label_SnapshotRecording = new System.Windows.Forms.Label();
            this.butLiveViewBlinkingTimer = new System.Windows.Forms.Timer(this.components);
            this.label_CpuUsage = new System.Windows.Forms.Label();
            this.label_TraversingCameraErrors = new System.Windows.Forms.Label();
            this.label_AllTraversingBuffersLocked = new System.Windows.Forms.Label();
            this.panel_Control = new System.Windows.Forms.Panel();
            this.label_FilmRecordingActive = new System.Windows.Forms.Label();
            this.gfl_OverloadState = new TubeControls.nqGradientFillLevel();
            this.label_TemperatureCameraSensor = new System.Windows.Forms.Label();
            this.label_TemperatureCameraBoard = new System.Windows.Forms.Label();
            this.gfl_StripedRingBuffer = new TubeControls.nqGradientFillLevel();
            this.nqShapeManager1 = new TubeForms.nqShapeManager();
            this.pnlMainControl.SuspendLayout();
            ((System.ComponentModel.ISupportInitialize)(this.pictureBox_ReferenceImage)).BeginInit();
            this.pictureBox_ReferenceImage.SuspendLayout();
            ((System.ComponentModel.ISupportInitialize)(this.pictureBox_ReferenceImageOverlay)).BeginInit();
            this.pictureBox_ReferenceImageOverlay.SuspendLayout();
            this.panel_LaneButtonsExtended.SuspendLayout();
            this.panel_RepeatZone.SuspendLayout();
            ((System.ComponentModel.ISupportInitialize)(this.pbxSyncLED)).BeginInit();
            this.panel_LaneButtons.SuspendLayout();
            this.panel_Control.SuspendLayout();
            this.SuspendLayout();
            // 
            // lblCopyright
            // 
            resources.ApplyResources(this.lblCopyright, "lblCopyright");
            this.lblCopyright.Name = "lblCopyright";
            // 
            // label_Version
            // 
            resources.ApplyResources(this.label_Version, "label_Version");
            this.label_Version.Name = "label_Version";
            // 
            // butRightLaneBoundary
            // 
            this.butRightLaneBoundary.FlatAppearance.BorderColor = System.Drawing.Color.FromArgb(((int)(((byte)(172)))), ((int)(((byte)(177)))), ((int)(((byte)(181)))));
            this.butRightLaneBoundary.FlatAppearance.BorderSize = 0;
            resources.ApplyResources(this.butRightLaneBoundary, "butRightLaneBoundary");
            this.butRightLaneBoundary.Name = "butRightLaneBoundary";
            this.butRightLaneBoundary.UseVisualStyleBackColor = true;
            this.butRightLaneBoundary.Click += new System.EventHandler(this.butRightLaneBoundary_Click);
            this.butRightLaneBoundary.Leave += new System.EventHandler(this.butRightLaneBoundary_Leave);
            this.butRightLaneBoundary.MouseDown += new System.Windows.Forms.MouseEventHandler(this.butRightLaneBoundary_MouseDown);
            this.butRightLaneBoundary.MouseMove += new System.Windows.Forms.MouseEventHandler(this.butRightLaneBoundary_MouseMove);
            this.butRightLaneBoundary.MouseUp += new System.Windows.Forms.MouseEventHandler(this.butRightLaneBoundary_MouseUp);
            // 
            // butLeftLaneBoundary
            // 
            this.butLeftLaneBoundary.FlatAppearance.BorderColor = System.Drawing.Color.FromArgb(((int)(((byte)(172)))), ((int)(((byte)(177)))), ((int)(((byte)(181)))));
            this.butLeftLaneBoundary.FlatAppearance.BorderSize = 0;
            resources.ApplyResources(this.butLeftLaneBoundary, "butLeftLaneBoundary");
            this.butLeftLaneBoundary.Name = "butLeftLaneBoundary";
            this.butLeftLaneBoundary.UseVisualStyleBackColor = true;
            this.butLeftLaneBoundary.Click += new System.EventHandler(this.butLeftLaneBoundary_Click);
            this.butLeftLaneBoundary.Leave += new System.EventHandler(this.butLeftLaneBoundary_Leave);
            this.butLeftLaneBoundary.MouseDown += new System.Windows.Forms.MouseEventHandler(this.butLeftLaneBoundary_MouseDown);
            this.butLeftLaneBoundary.MouseMove += new System.Windows.Forms.MouseEventHandler(this.butLeftLaneBoundary_MouseMove);
            this.butLeftLaneBoundary.MouseUp += new System.Windows.Forms.MouseEventHandler(this.butLeftLaneBoundary_MouseUp);
            // 
            // pnlMainControl
            // 
            resources.ApplyResources(this.pnlMainControl, "pnlMainControl");
            this.pnlMainControl.BackgroundImage = global::TubeScan.Properties.Resources.pnlControlsWithBar;
            this.pnlMainControl.Controls.Add(this.lblMachineStatus);
            this.pnlMainControl.Controls.Add(this.button_Workflow);
            this.pnlMainControl.Controls.Add(this.button_DynamicRollMapWindow);
            this.pnlMainControl.Controls.Add(this.button_TraversingCamera);
            this.pnlMainControl.Controls.Add(this.button_Reports);
            this.pnlMainControl.Controls.Add(this.label_CurrentlyLoadedJobName);
            this.pnlMainControl.Controls.Add(this.button_Jobs);
            this.pnlMainControl.Controls.Add(this.lblSpeedValue);
            this.pnlMainControl.Controls.Add(this.lblSpeedText);
            this.pnlMainControl.Controls.Add(this.lblDefectsInQueue);
            this.pnlMainControl.Controls.Add(this.lbxImagesPerLane);
            this.pnlMainControl.Controls.Add(this.lblCameraStatus);
            this.pnlMainControl.Controls.Add(this.butReference);
            this.pnlMainControl.Controls.Add(this.button_DefectiveRepeats);
            this.pnlMainControl.Controls.Add(this.button_WorkflowLabels);
            this.pnlMainControl.Controls.Add(this.button_TotalRepeats);
            this.pnlMainControl.Controls.Add(this.butRepeatLengthUnitSelect);
            this.pnlMainControl.Controls.Add(this.butSetup);
            this.pnlMainControl.Controls.Add(this.butImagesPerLane);
            this.pnlMainControl.Controls.Add(this.butSetNoOfLanes);
            this.pnlMainControl.Controls.Add(this.butSetRepeatLength);
            this.pnlMainControl.Controls.Add(this.lblImagesPerLane);
            this.pnlMainControl.Controls.Add(this.lblSetNoOfLanes);
            this.pnlMainControl.Controls.Add(this.label_DefectiveRepeats);
            this.pnlMainControl.Controls.Add(this.label_WorkflowLabels);
            this.pnlMainControl.Controls.Add(this.lblControl);
            this.pnlMainControl.Controls.Add(this.label_TotalRepeats);
            this.pnlMainControl.Controls.Add(this.lblRepeatLength);
            this.pnlMainControl.Controls.Add(this.button_SyncCorrection);
            this.pnlMainControl.Controls.Add(this.button_Inspection);
            this.pnlMainControl.Controls.Add(this.butLiveView);
            this.pnlMainControl.Controls.Add(this.button_VisualSettings);
            this.pnlMainControl.Controls.Add(this.button_InspectionSettings);
            this.pnlMainControl.Controls.Add(this.butTurnOff);
            this.pnlMainControl.Name = "pnlMainControl";
            // 
            // lblMachineStatus
            // 
            resources.ApplyResources(this.lblMachineStatus, "lblMachineStatus");
            this.lblMachineStatus.BackColor = System.Drawing.Color.FromArgb(((int)(((byte)(181)))), ((int)(((byte)(230)))), ((int)(((byte)(255)))));
            this.lblMachineStatus.ForeColor = System.Drawing.Color.FromArgb(((int)(((byte)(36)))), ((int)(((byte)(109)))), ((int)(((byte)(183)))));
            this.lblMachineStatus.Name = "lblMachineStatus";
            // 
            // button_Workflow
            // 
            this.button_Workflow.BackColor = System.Drawing.Color.Transparent;
            this.button_Workflow.Cursor = System.Windows.Forms.Cursors.Hand;
            this.button_Workflow.FlatAppearance.BorderSize = 0;
            resources.ApplyResources(this.button_Workflow, "button_Workflow");
            this.button_Workflow.Image = global::TubeScan.Properties.Resources.butQLink;
            this.button_Workflow.Name = "button_Workflow";
            this.button_Workflow.UseVisualStyleBackColor = false;
            this.button_Workflow.Click += new System.EventHandler(this.button_Workflow_Click);
            // 
            // button_DynamicRollMapWindow
            // 
            this.button_DynamicRollMapWindow.BackColor = System.Drawing.Color.Transparent;
            this.button_DynamicRollMapWindow.Cursor = System.Windows.Forms.Cursors.Hand;
            resources.ApplyResources(this.button_DynamicRollMapWindow, "button_DynamicRollMapWindow");
            this.button_DynamicRollMapWindow.FlatAppearance.BorderSize = 0;
            this.button_DynamicRollMapWindow.Image = global::TubeScan.Properties.Resources.butHideRollMap;
            this.button_DynamicRollMapWindow.Name = "button_DynamicRollMapWindow";
            this.button_DynamicRollMapWindow.UseVisualStyleBackColor = false;
            this.button_DynamicRollMapWindow.Click += new System.EventHandler(this.button_DynamicRollMapWindow_Click);
            // 
            // button_TraversingCamera
            // 
            this.button_TraversingCamera.BackColor = System.Drawing.Color.Transparent;
            this.button_TraversingCamera.Cursor = System.Windows.Forms.Cursors.Hand;
            this.button_TraversingCamera.FlatAppearance.BorderSize = 0;
            resources.ApplyResources(this.button_TraversingCamera, "button_TraversingCamera");
            this.button_TraversingCamera.Image = global::TubeScan.Properties.Resources.butEagleView;
            this.button_TraversingCamera.Name = "button_TraversingCamera";
            this.button_TraversingCamera.UseVisualStyleBackColor = false;
            this.button_TraversingCamera.Click += new System.EventHandler(this.button_TraversingCamera_Click);
            // 
            // button_Reports
            // 
            this.button_Reports.BackColor = System.Drawing.Color.Transparent;
            this.button_Reports.Cursor = System.Windows.Forms.Cursors.Hand;
            this.button_Reports.FlatAppearance.BorderSize = 0;
            resources.ApplyResources(this.button_Reports, "button_Reports");
            this.button_Reports.Image = global::TubeScan.Properties.Resources.butReportManager;
            this.button_Reports.Name = "button_Reports";
            this.button_Reports.UseVisualStyleBackColor = false;
            this.button_Reports.Click += new System.EventHandler(this.button_Reports_Click);
            // 
            // label_CurrentlyLoadedJobName
            // 
            resources.ApplyResources(this.label_CurrentlyLoadedJobName, "label_CurrentlyLoadedJobName");
            this.label_CurrentlyLoadedJobName.BackColor = System.Drawing.Color.FromArgb(((int)(((byte)(181)))), ((int)(((byte)(230)))), ((int)(((byte)(255)))));
            this.label_CurrentlyLoadedJobName.ForeColor = System.Drawing.Color.FromArgb(((int)(((byte)(36)))), ((int)(((byte)(109)))), ((int)(((byte)(183)))));
            this.label_CurrentlyLoadedJobName.Name = "label_CurrentlyLoadedJobName";
            // 
            // button_Jobs
            // 
            this.button_Jobs.BackColor = System.Drawing.Color.Transparent;
            this.button_Jobs.Cursor = System.Windows.Forms.Cursors.Hand;
            this.button_Jobs.FlatAppearance.BorderSize = 0;
            resources.ApplyResources(this.button_Jobs, "button_Jobs");
            this.button_Jobs.Image = global::TubeScan.Properties.Resources.button_Jobs;
            this.button_Jobs.Name = "button_Jobs";
            this.button_Jobs.UseVisualStyleBackColor = false;
            this.button_Jobs.Click += new System.EventHandler(this.button_Jobs_Click);
            // 
            // lblSpeedValue
            // 
            resources.ApplyResources(this.lblSpeedValue, "lblSpeedValue");
            this.lblSpeedValue.BackColor = System.Drawing.Color.FromArgb(((int)(((byte)(181)))), ((int)(((byte)(230)))), ((int)(((byte)(255)))));
            this.lblSpeedValue.ForeColor = System.Drawing.Color.FromArgb(((int)(((byte)(36)))), ((int)(((byte)(109)))), ((int)(((byte)(183)))));
            this.lblSpeedValue.Name = "lblSpeedValue";
            // 
            // lblSpeedText
            // 
            resources.ApplyResources(this.lblSpeedText, "lblSpeedText");
            this.lblSpeedText.BackColor = System.Drawing.Color.FromArgb(((int)(((byte)(181)))), ((int)(((byte)(230)))), ((int)(((byte)(255)))));
            this.lblSpeedText.ForeColor = System.Drawing.Color.FromArgb(((int)(((byte)(36)))), ((int)(((byte)(109)))), ((int)(((byte)(183)))));
            this.lblSpeedText.Name = "lblSpeedText";
            // 
            // lblDefectsInQueue
            // 
            resources.ApplyResources(this.lblDefectsInQueue, "lblDefectsInQueue");
            this.lblDefectsInQueue.BackColor = System.Drawing.Color.Transparent;
            this.lblDefectsInQueue.ForeColor = System.Drawing.Color.FromArgb(((int)(((byte)(90)))), ((int)(((byte)(90)))), ((int)(((byte)(90)))));
            this.lblDefectsInQueue.Name = "lblDefectsInQueue";
            // 
            // lbxImagesPerLane
            // 
            this.lbxImagesPerLane.BackColor = System.Drawing.SystemColors.Control;
            this.lbxImagesPerLane.BorderStyle = System.Windows.Forms.BorderStyle.None;
            this.lbxImagesPerLane.Cursor = System.Windows.Forms.Cursors.Hand;
            resources.ApplyResources(this.lbxImagesPerLane, "lbxImagesPerLane");
            this.lbxImagesPerLane.ForeColor = System.Drawing.Color.FromArgb(((int)(((byte)(90)))), ((int)(((byte)(90)))), ((int)(((byte)(90)))));
            this.lbxImagesPerLane.FormattingEnabled = true;
            this.lbxImagesPerLane.Items.AddRange(new object[] {
            resources.GetString("lbxImagesPerLane.Items"),
            resources.GetString("lbxImagesPerLane.Items1"),
            resources.GetString("lbxImagesPerLane.Items2"),
            resources.GetString("lbxImagesPerLane.Items3")});
            this.lbxImagesPerLane.Name = "lbxImagesPerLane";
            this.lbxImagesPerLane.SelectedIndexChanged += new System.EventHandler(this.lbxImagesPerLane_SelectedIndexChanged);
            // 
            // lblCameraStatus
            // 
            resources.ApplyResources(this.lblCameraStatus, "lblCameraStatus");
            this.lblCameraStatus.BackColor = System.Drawing.Color.FromArgb(((int)(((byte)(181)))), ((int)(((byte)(230)))), ((int)(((byte)(255)))));
            this.lblCameraStatus.ForeColor = System.Drawing.Color.FromArgb(((int)(((byte)(36)))), ((int)(((byte)(109)))), ((int)(((byte)(183)))));
            this.lblCameraStatus.Name = "lblCameraStatus";
            // 
            // butReference
            // 
            this.butReference.BackColor = System.Drawing.Color.Transparent;
            this.butReference.Cursor = System.Windows.Forms.Cursors.Hand;
            this.butReference.FlatAppearance.BorderSize = 0;
            resources.ApplyResources(this.butReference, "butReference");
            this.butReference.Image = global::TubeScan.Properties.Resources.butReference;
            this.butReference.Name = "butReference";
            this.butReference.UseVisualStyleBackColor = false;
            this.butReference.Click += new System.EventHandler(this.butReference_Click);
            // 
            // button_DefectiveRepeats
            // 
            this.button_DefectiveRepeats.BackColor = System.Drawing.Color.Transparent;
            this.button_DefectiveRepeats.Cursor = System.Windows.Forms.Cursors.Hand;
            this.button_DefectiveRepeats.FlatAppearance.BorderSize = 0;
            resources.ApplyResources(this.button_DefectiveRepeats, "button_DefectiveRepeats");
            this.button_DefectiveRepeats.Image = global::TubeScan.Properties.Resources.button_170x60;
            this.button_DefectiveRepeats.Name = "button_DefectiveRepeats";
            this.button_DefectiveRepeats.UseVisualStyleBackColor = false;
            this.button_DefectiveRepeats.Click += new System.EventHandler(this.button_DefectiveRepeats_Click);
            // 
            // button_WorkflowLabels
            // 
            this.button_WorkflowLabels.BackColor = System.Drawing.Color.Transparent;
            this.button_WorkflowLabels.Cursor = System.Windows.Forms.Cursors.Hand;
            this.button_WorkflowLabels.FlatAppearance.BorderSize = 0;
            resources.ApplyResources(this.button_WorkflowLabels, "button_WorkflowLabels");
            this.button_WorkflowLabels.Image = global::TubeScan.Properties.Resources.button_170x60;
            this.button_WorkflowLabels.Name = "button_WorkflowLabels";
            this.button_WorkflowLabels.UseVisualStyleBackColor = false;
            this.button_WorkflowLabels.Click += new System.EventHandler(this.button_WorkflowLabels_Click);
            // 
            // button_TotalRepeats
            // 
            this.button_TotalRepeats.BackColor = System.Drawing.Color.Transparent;
            this.button_TotalRepeats.Cursor = System.Windows.Forms.Cursors.Hand;
            this.button_TotalRepeats.FlatAppearance.BorderSize = 0;
            resources.ApplyResources(this.button_TotalRepeats, "button_TotalRepeats");
            this.button_TotalRepeats.Image = global::TubeScan.Properties.Resources.button_170x60;
            this.button_TotalRepeats.Name = "button_TotalRepeats";
            this.button_TotalRepeats.UseVisualStyleBackColor = false;
            this.button_TotalRepeats.Click += new System.EventHandler(this.button_TotalRepeats_Click);
            // 
            // butRepeatLengthUnitSelect
            // 
            this.butRepeatLengthUnitSelect.BackColor = System.Drawing.Color.Transparent;
            this.butRepeatLengthUnitSelect.Cursor = System.Windows.Forms.Cursors.Hand;
            this.butRepeatLengthUnitSelect.FlatAppearance.BorderSize = 0;
            resources.ApplyResources(this.butRepeatLengthUnitSelect, "butRepeatLengthUnitSelect");
            this.butRepeatLengthUnitSelect.ForeColor = System.Drawing.Color.FromArgb(((int)(((byte)(90)))), ((int)(((byte)(90)))), ((int)(((byte)(90)))));
            this.butRepeatLengthUnitSelect.Name = "butRepeatLengthUnitSelect";
            this.butRepeatLengthUnitSelect.UseVisualStyleBackColor = false;
            this.butRepeatLengthUnitSelect.Click += new System.EventHandler(this.butRepeatLengthUnitSelect_Click);
            // 
            // butSetup
            // 
            this.butSetup.BackColor = System.Drawing.Color.Transparent;
            this.butSetup.Cursor = System.Windows.Forms.Cursors.Hand;
            this.butSetup.FlatAppearance.BorderSize = 0;
            resources.ApplyResources(this.butSetup, "butSetup");
            this.butSetup.Image = global::TubeScan.Properties.Resources.button_setup;
            this.butSetup.Name = "butSetup";
            this.butSetup.UseVisualStyleBackColor = false;
            this.butSetup.Click += new System.EventHandler(this.butSetup_Click);
            // 
            // butImagesPerLane
            // 
            this.butImagesPerLane.BackColor = System.Drawing.Color.Transparent;
            this.butImagesPerLane.Cursor = System.Windows.Forms.Cursors.Hand;
            this.butImagesPerLane.FlatAppearance.BorderSize = 0;
            resources.ApplyResources(this.butImagesPerLane, "butImagesPerLane");
            this.butImagesPerLane.ForeColor = System.Drawing.Color.FromArgb(((int)(((byte)(90)))), ((int)(((byte)(90)))), ((int)(((byte)(90)))));
            this.butImagesPerLane.Image = global::TubeScan.Properties.Resources.button_90x30;
            this.butImagesPerLane.Name = "butImagesPerLane";
            this.butImagesPerLane.UseVisualStyleBackColor = false;
            this.butImagesPerLane.Click += new System.EventHandler(this.butImagesPerLane_Click);
            // 
            // butSetNoOfLanes
            // 
            this.butSetNoOfLanes.BackColor = System.Drawing.Color.Transparent;
            this.butSetNoOfLanes.Cursor = System.Windows.Forms.Cursors.Hand;
            this.butSetNoOfLanes.FlatAppearance.BorderSize = 0;
            resources.ApplyResources(this.butSetNoOfLanes, "butSetNoOfLanes");
            this.butSetNoOfLanes.ForeColor = System.Drawing.Color.FromArgb(((int)(((byte)(90)))), ((int)(((byte)(90)))), ((int)(((byte)(90)))));
            this.butSetNoOfLanes.Image = global::TubeScan.Properties.Resources.button_90x30;
            this.butSetNoOfLanes.Name = "butSetNoOfLanes";
            this.butSetNoOfLanes.UseVisualStyleBackColor = false;
            this.butSetNoOfLanes.Click += new System.EventHandler(this.butSetNoOfLanes_Click);
            // 
            // butSetRepeatLength
            // 
            this.butSetRepeatLength.BackColor = System.Drawing.Color.Transparent;
            this.butSetRepeatLength.Cursor = System.Windows.Forms.Cursors.Hand;
            this.butSetRepeatLength.FlatAppearance.BorderSize = 0;
            resources.ApplyResources(this.butSetRepeatLength, "butSetRepeatLength");
            this.butSetRepeatLength.ForeColor = System.Drawing.Color.FromArgb(((int)(((byte)(90)))), ((int)(((byte)(90)))), ((int)(((byte)(90)))));
            this.butSetRepeatLength.Image = global::TubeScan.Properties.Resources.button_90x30;
            this.butSetRepeatLength.Name = "butSetRepeatLength";
            this.butSetRepeatLength.UseVisualStyleBackColor = false;
            this.butSetRepeatLength.Click += new System.EventHandler(this.butSetRepeatLength_Click);
            // 
            // lblImagesPerLane
            // 
            resources.ApplyResources(this.lblImagesPerLane, "lblImagesPerLane");
            this.lblImagesPerLane.BackColor = System.Drawing.Color.Transparent;
            this.lblImagesPerLane.ForeColor = System.Drawing.Color.FromArgb(((int)(((byte)(36)))), ((int)(((byte)(109)))), ((int)(((byte)(183)))));
            this.lblImagesPerLane.Name = "lblImagesPerLane";
            // 
            // lblSetNoOfLanes
            // 
            resources.ApplyResources(this.lblSetNoOfLanes, "lblSetNoOfLanes");
            this.lblSetNoOfLanes.BackColor = System.Drawing.Color.Transparent;
            this.lblSetNoOfLanes.ForeColor = System.Drawing.Color.FromArgb(((int)(((byte)(36)))), ((int)(((byte)(109)))), ((int)(((byte)(183)))));
            this.lblSetNoOfLanes.Name = "lblSetNoOfLanes";
            // 
            // label_DefectiveRepeats
            // 
            resources.ApplyResources(this.label_DefectiveRepeats, "label_DefectiveRepeats");
            this.label_DefectiveRepeats.BackColor = System.Drawing.Color.Transparent;
            this.label_DefectiveRepeats.ForeColor = System.Drawing.Color.FromArgb(((int)(((byte)(36)))), ((int)(((byte)(109)))), ((int)(((byte)(183)))));
            this.label_DefectiveRepeats.Name = "label_DefectiveRepeats";
            // 
            // label_WorkflowLabels
            // 
            resources.ApplyResources(this.label_WorkflowLabels, "label_WorkflowLabels");
            this.label_WorkflowLabels.BackColor = System.Drawing.Color.Transparent;
            this.label_WorkflowLabels.ForeColor = System.Drawing.Color.FromArgb(((int)(((byte)(36)))), ((int)(((byte)(109)))), ((int)(((byte)(183)))));
            this.label_WorkflowLabels.Name = "label_WorkflowLabels";
            // 
            // lblControl
            // 
            resources.ApplyResources(this.lblControl, "lblControl");
            this.lblControl.BackColor = System.Drawing.Color.Transparent;
            this.lblControl.ForeColor = System.Drawing.Color.FromArgb(((int)(((byte)(36)))), ((int)(((byte)(109)))), ((int)(((byte)(183)))));
            this.lblControl.Name = "lblControl";
            // 
            // label_TotalRepeats
            // 
            resources.ApplyResources(this.label_TotalRepeats, "label_TotalRepeats");
            this.label_TotalRepeats.BackColor = System.Drawing.Color.Transparent;
            this.label_TotalRepeats.ForeColor = System.Drawing.Color.FromArgb(((int)(((byte)(36)))), ((int)(((byte)(109)))), ((int)(((byte)(183)))));
            this.label_TotalRepeats.Name = "label_TotalRepeats";
            // 
            // lblRepeatLength
            // 
            resources.ApplyResources(this.lblRepeatLength, "lblRepeatLength");
            this.lblRepeatLength.BackColor = System.Drawing.Color.Transparent;
            this.lblRepeatLength.ForeColor = System.Drawing.Color.FromArgb(((int)(((byte)(36)))), ((int)(((byte)(109)))), ((int)(((byte)(183)))));
            this.lblRepeatLength.Name = "lblRepeatLength";
            // 
            // button_SyncCorrection
            // 
            this.button_SyncCorrection.BackColor = System.Drawing.Color.Transparent;
            this.button_SyncCorrection.Cursor = System.Windows.Forms.Cursors.Hand;
            resources.ApplyResources(this.button_SyncCorrection, "button_SyncCorrection");
            this.button_SyncCorrection.FlatAppearance.BorderSize = 0;
            this.button_SyncCorrection.Image = global::TubeScan.Properties.Resources.butSyncOff;
            this.button_SyncCorrection.Name = "button_SyncCorrection";
            this.button_SyncCorrection.UseVisualStyleBackColor = false;
            this.button_SyncCorrection.Click += new System.EventHandler(this.button_SyncCorrection_Click);
            // 
            // button_Inspection
            // 
            this.button_Inspection.BackColor = System.Drawing.Color.Transparent;
            this.button_Inspection.Cursor = System.Windows.Forms.Cursors.Hand;
            resources.ApplyResources(this.button_Inspection, "button_Inspection");
            this.button_Inspection.FlatAppearance.BorderSize = 0;
            this.button_Inspection.Image = global::TubeScan.Properties.Resources.button_label_off;
            this.button_Inspection.Name = "button_Inspection";
            this.button_Inspection.UseVisualStyleBackColor = false;
            this.button_Inspection.Click += new System.EventHandler(this.button_Inspection_Click);
            // 
            // butLiveView
            // 
            this.butLiveView.BackColor = System.Drawing.Color.Transparent;
            this.butLiveView.Cursor = System.Windows.Forms.Cursors.Hand;
            resources.ApplyResources(this.butLiveView, "butLiveView");
            this.butLiveView.FlatAppearance.BorderSize = 0;
            this.butLiveView.Image = global::TubeScan.Properties.Resources.button_Start;
            this.butLiveView.Name = "butLiveView";
            this.butLiveView.UseVisualStyleBackColor = false;
            this.butLiveView.Click += new System.EventHandler(this.butLiveView_Click);
            // 
            // button_VisualSettings
            // 
            this.button_VisualSettings.BackColor = System.Drawing.Color.Transparent;
            this.button_VisualSettings.Cursor = System.Windows.Forms.Cursors.Hand;
            this.button_VisualSettings.FlatAppearance.BorderSize = 0;
            resources.ApplyResources(this.button_VisualSettings, "button_VisualSettings");
            this.button_VisualSettings.Image = global::TubeScan.Properties.Resources.butZoom;
            this.button_VisualSettings.Name = "button_VisualSettings";
            this.button_VisualSettings.UseVisualStyleBackColor = false;
            this.button_VisualSettings.Click += new System.EventHandler(this.button_VisualSettings_Click);
            // 
            // button_InspectionSettings
            // 
            this.button_InspectionSettings.BackColor = System.Drawing.Color.Transparent;
            this.button_InspectionSettings.Cursor = System.Windows.Forms.Cursors.Hand;
            this.button_InspectionSettings.FlatAppearance.BorderSize = 0;
            resources.ApplyResources(this.button_InspectionSettings, "button_InspectionSettings");
            this.button_InspectionSettings.Image = global::TubeScan.Properties.Resources.butRecipes;
            this.button_InspectionSettings.Name = "button_InspectionSettings";
            this.button_InspectionSettings.UseVisualStyleBackColor = false;
            this.button_InspectionSettings.Click += new System.EventHandler(this.button_InspectionSettings_Click);
            // 
            // butTurnOff
            // 
            this.butTurnOff.BackColor = System.Drawing.Color.Transparent;
            this.butTurnOff.Cursor = System.Windows.Forms.Cursors.Hand;
            this.butTurnOff.FlatAppearance.BorderSize = 0;
            resources.ApplyResources(this.butTurnOff, "butTurnOff");
            this.butTurnOff.Image = global::TubeScan.Properties.Resources.but_turnoff;
            this.butTurnOff.Name = "butTurnOff";
            this.butTurnOff.UseVisualStyleBackColor = false;
            this.butTurnOff.Click += new System.EventHandler(this.butTurnOff_Click);
            // 
            // butSimulationDebugView
            // 
            this.butSimulationDebugView.BackColor = System.Drawing.Color.CornflowerBlue;
            this.butSimulationDebugView.Cursor = System.Windows.Forms.Cursors.Hand;
            this.butSimulationDebugView.FlatAppearance.BorderSize = 2;
            this.butSimulationDebugView.FlatAppearance.MouseOverBackColor = System.Drawing.Color.Coral;
            resources.ApplyResources(this.butSimulationDebugView, "butSimulationDebugView");
            this.butSimulationDebugView.Name = "butSimulationDebugView";
            this.butSimulationDebugView.UseVisualStyleBackColor = false;
            this.butSimulationDebugView.Click += new System.EventHandler(this.butSimulationDebugView_Click);
            this.butSimulationDebugView.Paint += new System.Windows.Forms.PaintEventHandler(this.butSimulationDebugView_Paint);
            this.butSimulationDebugView.MouseEnter += new System.EventHandler(this.butSimulationDebugView_MouseEnter);
            this.butSimulationDebugView.MouseHover += new System.EventHandler(this.butSimulationDebugView_MouseHover);
            this.butSimulationDebugView.MouseLeave += new System.EventHandler(this.butSimulationDebugView_MouseLeave);
            // 
            // pictureBox_ReferenceImage
            // 
            resources.ApplyResources(this.pictureBox_ReferenceImage, "pictureBox_ReferenceImage");
            this.pictureBox_ReferenceImage.BackgroundImage = global::TubeScan.Properties.Resources.EagleViewBackground;
            this.pictureBox_ReferenceImage.Controls.Add(this.pictureBox_ReferenceImageOverlay);
            this.pictureBox_ReferenceImage.Name = "pictureBox_ReferenceImage";
            this.pictureBox_ReferenceImage.TabStop = false;
            // 
            // pictureBox_ReferenceImageOverlay
            // 
            resources.ApplyResources(this.pictureBox_ReferenceImageOverlay, "pictureBox_ReferenceImageOverlay");
            this.pictureBox_ReferenceImageOverlay.BackColor = System.Drawing.Color.Transparent;
            this.pictureBox_ReferenceImageOverlay.Controls.Add(this.panel_RegistrationSampleZone);
            this.pictureBox_ReferenceImageOverlay.Controls.Add(this.panel_HistogramZone);
            this.pictureBox_ReferenceImageOverlay.Name = "pictureBox_ReferenceImageOverlay";
            this.pictureBox_ReferenceImageOverlay.TabStop = false;
            this.pictureBox_ReferenceImageOverlay.Paint += new System.Windows.Forms.PaintEventHandler(this.pictureBox_ReferenceImageOverlay_Paint);
            this.pictureBox_ReferenceImageOverlay.MouseDown += new System.Windows.Forms.MouseEventHandler(this.pictureBox_ReferenceImageOverlay_MouseDown);
            this.pictureBox_ReferenceImageOverlay.MouseMove += new System.Windows.Forms.MouseEventHandler(this.pictureBox_ReferenceImageOverlay_MouseMove);
            this.pictureBox_ReferenceImageOverlay.MouseUp += new System.Windows.Forms.MouseEventHandler(this.pictureBox_ReferenceImageOverlay_MouseUp);
            // 
            // panel_RegistrationSampleZone
            // 
            this.panel_RegistrationSampleZone.BackColor = System.Drawing.Color.Transparent;
            this.panel_RegistrationSampleZone.Cursor = System.Windows.Forms.Cursors.Hand;
            this.panel_RegistrationSampleZone.ForeColor = System.Drawing.Color.Red;
            resources.ApplyResources(this.panel_RegistrationSampleZone, "panel_RegistrationSampleZone");
            this.panel_RegistrationSampleZone.Name = "panel_RegistrationSampleZone";
            this.panel_RegistrationSampleZone.LocationChanged += new System.EventHandler(this.panel_RegistrationSampleZone_LocationChanged);
            this.panel_RegistrationSampleZone.SizeChanged += new System.EventHandler(this.panel_RegistrationSampleZone_SizeChanged);
            this.panel_RegistrationSampleZone.Paint += new System.Windows.Forms.PaintEventHandler(this.panel_RegistrationSampleZone_Paint);
            this.panel_RegistrationSampleZone.MouseClick += new System.Windows.Forms.MouseEventHandler(this.panel_RegistrationSampleZone_MouseClick);
            this.panel_RegistrationSampleZone.MouseDown += new System.Windows.Forms.MouseEventHandler(this.panel_RegistrationSampleZone_MouseDown);
            this.panel_RegistrationSampleZone.MouseMove += new System.Windows.Forms.MouseEventHandler(this.panel_RegistrationSampleZone_MouseMove);
            this.panel_RegistrationSampleZone.MouseUp += new System.Windows.Forms.MouseEventHandler(this.panel_RegistrationSampleZone_MouseUp);
            // 
            // panel_HistogramZone
            // 
            resources.ApplyResources(this.panel_HistogramZone, "panel_HistogramZone");
            this.panel_HistogramZone.BackColor = System.Drawing.Color.FromArgb(((int)(((byte)(64)))), ((int)(((byte)(255)))), ((int)(((byte)(0)))), ((int)(((byte)(0)))));
            this.panel_HistogramZone.Cursor = System.Windows.Forms.Cursors.Hand;
            this.panel_HistogramZone.ForeColor = System.Drawing.Color.Red;
            this.panel_HistogramZone.Name = "panel_HistogramZone";
            // 
            // panel_LaneButtonsExtended
            // 
            resources.ApplyResources(this.panel_LaneButtonsExtended, "panel_LaneButtonsExtended");
            this.panel_LaneButtonsExtended.Controls.Add(this.panel_RepeatZone);
            this.panel_LaneButtonsExtended.Name = "panel_LaneButtonsExtended";
            this.panel_LaneButtonsExtended.Paint += new System.Windows.Forms.PaintEventHandler(this.panel_LaneButtonsExtended_Paint);
            this.panel_LaneButtonsExtended.MouseDown += new System.Windows.Forms.MouseEventHandler(this.panel_LaneButtons_MouseDown);
            this.panel_LaneButtonsExtended.MouseMove += new System.Windows.Forms.MouseEventHandler(this.panel_LaneButtons_MouseMove);
            this.panel_LaneButtonsExtended.MouseUp += new System.Windows.Forms.MouseEventHandler(this.panel_LaneButtons_MouseUp);
            // 
            // panel_RepeatZone
            // 
            this.panel_RepeatZone.Controls.Add(this.pictureBox_ReferenceImage);
            resources.ApplyResources(this.panel_RepeatZone, "panel_RepeatZone");
            this.panel_RepeatZone.Name = "panel_RepeatZone";
            // 
            // pbxSyncLED
            // 
            this.pbxSyncLED.Image = global::TubeScan.Properties.Resources.LED_green;
            resources.ApplyResources(this.pbxSyncLED, "pbxSyncLED");
            this.pbxSyncLED.Name = "pbxSyncLED";
            this.pbxSyncLED.TabStop = false;
            // 
            // GuiUpdateTimer
            // 
            this.GuiUpdateTimer.Interval = 200;
            this.GuiUpdateTimer.Tick += new System.EventHandler(this.GuiUpdateTimer_Tick);
            // 
            // refreshTimer
            // 
            this.refreshTimer.Interval = 50;
            this.refreshTimer.Tick += new System.EventHandler(this.refreshTimer_Tick);
            // 
            // panel_LaneButtons
            // 
            resources.ApplyResources(this.panel_LaneButtons, "panel_LaneButtons");
            this.panel_LaneButtons.Controls.Add(this.butLeftLaneBoundary);
            this.panel_LaneButtons.Controls.Add(this.butRightLaneBoundary);
            this.panel_LaneButtons.Name = "panel_LaneButtons";
            this.panel_LaneButtons.Paint += new System.Windows.Forms.PaintEventHandler(this.panel_LaneButtons_Paint);
            this.panel_LaneButtons.MouseDown += new System.Windows.Forms.MouseEventHandler(this.panel_LaneButtons_MouseDown);
            this.panel_LaneButtons.MouseMove += new System.Windows.Forms.MouseEventHandler(this.panel_LaneButtons_MouseMove);
            this.panel_LaneButtons.MouseUp += new System.Windows.Forms.MouseEventHandler(this.panel_LaneButtons_MouseUp);
            // 
            // label_AllStripeBuffersLocked
            // 
            this.label_AllStripeBuffersLocked.BackColor = System.Drawing.Color.Yellow;
            resources.ApplyResources(this.label_AllStripeBuffersLocked, "label_AllStripeBuffersLocked");
            this.label_AllStripeBuffersLocked.Name = "label_AllStripeBuffersLocked";
            // 
            // label_TriggersSinceLastMachineStopCounter
            // 
            resources.ApplyResources(this.label_TriggersSinceLastMachineStopCounter, "label_TriggersSinceLastMachineStopCounter");
            this.label_TriggersSinceLastMachineStopCounter.Name = "label_TriggersSinceLastMachineStopCounter";
            // 
            // label_StripeCamerasErrors
            // 
            resources.ApplyResources(this.label_StripeCamerasErrors, "label_StripeCamerasErrors");
            this.label_StripeCamerasErrors.ForeColor = System.Drawing.Color.Black;
            this.label_StripeCamerasErrors.Name = "label_StripeCamerasErrors";
            this.label_StripeCamerasErrors.Click += new System.EventHandler(this.label_StripeCamerasErrors_Click);
            // 
            // label_SnapshotRecording
            // 
            resources.ApplyResources(this.label_SnapshotRecording, "label_SnapshotRecording");
            this.label_SnapshotRecording.ForeColor = System.Drawing.Color.Red;
            this.label_SnapshotRecording.Name = "label_SnapshotRecording";
            // 
            // butLiveViewBlinkingTimer
            // 
            this.butLiveViewBlinkingTimer.Interval = 250;
            this.butLiveViewBlinkingTimer.Tick += new System.EventHandler(this.butLiveViewBlinkingTimer_Tick);
            // 
            // label_CpuUsage
            // 
            resources.ApplyResources(this.label_CpuUsage, "label_CpuUsage");
            this.label_CpuUsage.Name = "label_CpuUsage";
            // 
            // label_TraversingCameraErrors
            // 
            resources.ApplyResources(this.label_TraversingCameraErrors, "label_TraversingCameraErrors");
            this.label_TraversingCameraErrors.ForeColor = System.Drawing.Color.Black;
            this.label_TraversingCameraErrors.Name = "label_TraversingCameraErrors";
            this.label_TraversingCameraErrors.Click += new System.EventHandler(this.label_TraversingCameraErrors_Click);
            // 
            // label_AllTraversingBuffersLocked
            // 
            this.label_AllTraversingBuffersLocked.BackColor = System.Drawing.Color.Yellow;
            resources.ApplyResources(this.label_AllTraversingBuffersLocked, "label_AllTraversingBuffersLocked");
            this.label_AllTraversingBuffersLocked.Name = "label_AllTraversingBuffersLocked";
            // 
            // panel_Control
            // 
            resources.ApplyResources(this.panel_Control, "panel_Control");
            this.panel_Control.Controls.Add(this.label_FilmRecordingActive);
            this.panel_Control.Controls.Add(this.gfl_OverloadState);
            this.panel_Control.Controls.Add(this.label_TemperatureCameraSensor);
            this.panel_Control.Controls.Add(this.label_TemperatureCameraBoard);
            this.panel_Control.Controls.Add(this.gfl_StripedRingBuffer);
            this.panel_Control.Controls.Add(this.label_TraversingCameraErrors);
            this.panel_Control.Controls.Add(this.label_CpuUsage);
            this.panel_Control.Controls.Add(this.label_StripeCamerasErrors);
            this.panel_Control.Controls.Add(this.label_SnapshotRecording);
            this.panel_Control.Controls.Add(this.label_TriggersSinceLastMachineStopCounter);
            this.panel_Control.Controls.Add(this.label_AllTraversingBuffersLocked);
            this.panel_Control.Controls.Add(this.label_AllStripeBuffersLocked);
            this.panel_Control.Controls.Add(this.pbxSyncLED);
            this.panel_Control.Controls.Add(this.lblCopyright);
            this.panel_Control.Controls.Add(this.label_Version);
            this.panel_Control.Controls.Add(this.pnlMainControl);
            this.panel_Control.Controls.Add(this.butSimulationDebugView);
            this.panel_Control.Name = "panel_Control";
            // 
            // label_FilmRecordingActive
            // 
            this.label_FilmRecordingActive.BackColor = System.Drawing.Color.Red;
            this.label_FilmRecordingActive.BorderStyle = System.Windows.Forms.BorderStyle.FixedSingle;
            resources.ApplyResources(this.label_FilmRecordingActive, "label_FilmRecordingActive");
            this.label_FilmRecordingActive.ForeColor = System.Drawing.Color.Black;
            this.label_FilmRecordingActive.Name = "label_FilmRecordingActive";
            // 
            // gfl_OverloadState
            // 
            this.gfl_OverloadState.FillLevel = 0.8D;
            this.gfl_OverloadState.GradientColorOne = System.Drawing.Color.OrangeRed;
            this.gfl_OverloadState.GradientColorTwo = System.Drawing.Color.Lime;
            this.gfl_OverloadState.GradientMode = System.Drawing.Drawing2D.LinearGradientMode.Vertical;
            resources.ApplyResources(this.gfl_OverloadState, "gfl_OverloadState");
            this.gfl_OverloadState.Name = "gfl_OverloadState";
            // 
            // label_TemperatureCameraSensor
            // 
            resources.ApplyResources(this.label_TemperatureCameraSensor, "label_TemperatureCameraSensor");
            this.label_TemperatureCameraSensor.Name = "label_TemperatureCameraSensor";
            // 
            // label_TemperatureCameraBoard
            // 
            resources.ApplyResources(this.label_TemperatureCameraBoard, "label_TemperatureCameraBoard");
            this.label_TemperatureCameraBoard.Name = "label_TemperatureCameraBoard";
            // 
            // gfl_StripedRingBuffer
            // 
            this.gfl_StripedRingBuffer.FillLevel = 1D;
            this.gfl_StripedRingBuffer.GradientColorOne = System.Drawing.Color.OrangeRed;
            this.gfl_StripedRingBuffer.GradientColorTwo = System.Drawing.Color.Lime;
            this.gfl_StripedRingBuffer.GradientMode = System.Drawing.Drawing2D.LinearGradientMode.Vertical;
            resources.ApplyResources(this.gfl_StripedRingBuffer, "gfl_StripedRingBuffer");
            this.gfl_StripedRingBuffer.Name = "gfl_StripedRingBuffer";
            // 
            // nqShapeManager1
            // 
            this.nqShapeManager1.ContainerControl = this.pictureBox_ReferenceImageOverlay;
            this.nqShapeManager1.PanelForeColor = System.Drawing.Color.FromArgb(((int)(((byte)(128)))), ((int)(((byte)(255)))), ((int)(((byte)(255)))), ((int)(((byte)(0)))));
            // 
            // TubeScanMain
            // 
            resources.ApplyResources(this, "$this");
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
            this.BackColor = System.Drawing.Color.FromArgb(((int)(((byte)(172)))), ((int)(((byte)(177)))), ((int)(((byte)(181)))));
            this.Controls.Add(this.panel_LaneButtons);
            this.Controls.Add(this.panel_Control);
            this.Controls.Add(this.panel_LaneButtonsExtended);
            this.DoubleBuffered = true;
            this.FormBorderStyle = System.Windows.Forms.FormBorderStyle.None;
            this.Name = "TubeScanMain";
            this.FormClosing += new System.Windows.Forms.FormClosingEventHandler(this.TubeScanMain_FormClosing);
            this.FormClosed += new System.Windows.Forms.FormClosedEventHandler(this.TubeScanMain_FormClosed);
            this.Load += new System.EventHandler(this.TubeScanMain_Load);
            this.Shown += new System.EventHandler(this.TubeScanMain_Shown);
            this.pnlMainControl.ResumeLayout(false);
            this.pnlMainControl.PerformLayout();
            ((System.ComponentModel.ISupportInitialize)(this.pictureBox_ReferenceImage)).EndInit();
            this.pictureBox_ReferenceImage.ResumeLayout(false);
            ((System.ComponentModel.ISupportInitialize)(this.pictureBox_ReferenceImageOverlay)).EndInit();
            this.pictureBox_ReferenceImageOverlay.ResumeLayout(false);
            this.panel_LaneButtonsExtended.ResumeLayout(false);
            this.panel_RepeatZone.ResumeLayout(false);
            ((System.ComponentModel.ISupportInitialize)(this.pbxSyncLED)).EndInit();
            this.panel_LaneButtons.ResumeLayout(false);
            this.panel_Control.ResumeLayout(false);
            this.panel_Control.PerformLayout();
            this.ResumeLayout(false);
        }
    }
}
