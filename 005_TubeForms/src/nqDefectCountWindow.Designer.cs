namespace TubeForms
{
    partial class nqDefectCountWindow
    {
        private System.ComponentModel.IContainer components = null;

        protected override void Dispose(bool disposing)
        {
            if (disposing && (components != null))
            {
                components.Dispose();
            }
            base.Dispose(disposing);
        }

        private void InitializeComponent()
        {
            System.ComponentModel.ComponentResourceManager resources = new System.ComponentModel.ComponentResourceManager(typeof(nqDefectCountWindow));
            this.butRetMain = new System.Windows.Forms.Button();
            this.nqCheckBox_UseDynamicRollMap = new TubeControls.nqCheckBox();
            this.nqCheckBox_CountLabelsAsBadWhenInspectionIsOff = new TubeControls.nqCheckBox();
            this.nqCheckBox_ShowGoodCounter = new TubeControls.nqCheckBox();
            this.nqCheckBox_EnableOutputSignals = new TubeControls.nqCheckBox();
            this.nqCheckBox_UseSnapshotRecording = new TubeControls.nqCheckBox();
            this.nqCheckBox_ShowDefectQueue = new TubeControls.nqCheckBox();
            this.buttonSignalOutputTypes = new System.Windows.Forms.Button();
            this.cbxSynchronizeClients = new TubeControls.nqCheckBox();
            this.cbxRewindHandling = new TubeControls.nqComboBox();
            this.SuspendLayout();
            // 
            // butRetMain
            // 
            resources.ApplyResources(this.butRetMain, "butRetMain");
            this.butRetMain.FlatAppearance.BorderSize = 0;
            this.butRetMain.Name = "butRetMain";
            this.butRetMain.UseVisualStyleBackColor = true;
            this.butRetMain.Click += new System.EventHandler(this.butRetMain_Click);
            // 
            // nqCheckBox_UseDynamicRollMap
            // 
            this.nqCheckBox_UseDynamicRollMap.BackColor = System.Drawing.Color.White;
            this.nqCheckBox_UseDynamicRollMap.Cursor = System.Windows.Forms.Cursors.Hand;
            resources.ApplyResources(this.nqCheckBox_UseDynamicRollMap, "nqCheckBox_UseDynamicRollMap");
            this.nqCheckBox_UseDynamicRollMap.ForeColor = System.Drawing.Color.FromArgb(36, 109, 183);
            this.nqCheckBox_UseDynamicRollMap.Name = "nqCheckBox_UseDynamicRollMap";
            this.nqCheckBox_UseDynamicRollMap.TabStop = false;
            this.nqCheckBox_UseDynamicRollMap.UseVisualStyleBackColor = false;
            this.nqCheckBox_UseDynamicRollMap.CheckedChanged += new System.EventHandler(this.nqCheckBox_UseDynamicRollMap_CheckedChanged);
            // 
            // nqCheckBox_CountLabelsAsBadWhenInspectionIsOff
            // 
            this.nqCheckBox_CountLabelsAsBadWhenInspectionIsOff.BackColor = System.Drawing.Color.White;
            this.nqCheckBox_CountLabelsAsBadWhenInspectionIsOff.Cursor = System.Windows.Forms.Cursors.Hand;
            resources.ApplyResources(this.nqCheckBox_CountLabelsAsBadWhenInspectionIsOff, "nqCheckBox_CountLabelsAsBadWhenInspectionIsOff");
            this.nqCheckBox_CountLabelsAsBadWhenInspectionIsOff.ForeColor = System.Drawing.Color.FromArgb(36, 109, 183);
            this.nqCheckBox_CountLabelsAsBadWhenInspectionIsOff.Name = "nqCheckBox_CountLabelsAsBadWhenInspectionIsOff";
            this.nqCheckBox_CountLabelsAsBadWhenInspectionIsOff.TabStop = false;
            this.nqCheckBox_CountLabelsAsBadWhenInspectionIsOff.UseVisualStyleBackColor = false;
            this.nqCheckBox_CountLabelsAsBadWhenInspectionIsOff.CheckedChanged += new System.EventHandler(this.nqCheckBox_CountLabelsAsBadWhenInspectionIsOff_CheckedChanged);
            // 
            // nqCheckBox_ShowGoodCounter
            // 
            this.nqCheckBox_ShowGoodCounter.BackColor = System.Drawing.Color.White;
            this.nqCheckBox_ShowGoodCounter.Cursor = System.Windows.Forms.Cursors.Hand;
            resources.ApplyResources(this.nqCheckBox_ShowGoodCounter, "nqCheckBox_ShowGoodCounter");
            this.nqCheckBox_ShowGoodCounter.ForeColor = System.Drawing.Color.FromArgb(36, 109, 183);
            this.nqCheckBox_ShowGoodCounter.Name = "nqCheckBox_ShowGoodCounter";
            this.nqCheckBox_ShowGoodCounter.TabStop = false;
            this.nqCheckBox_ShowGoodCounter.UseVisualStyleBackColor = false;
            this.nqCheckBox_ShowGoodCounter.CheckedChanged += new System.EventHandler(this.nqCheckBox_ShowGoodCounter_CheckedChanged);
            // 
            // nqCheckBox_EnableOutputSignals
            // 
            this.nqCheckBox_EnableOutputSignals.BackColor = System.Drawing.Color.White;
            this.nqCheckBox_EnableOutputSignals.Cursor = System.Windows.Forms.Cursors.Hand;
            resources.ApplyResources(this.nqCheckBox_EnableOutputSignals, "nqCheckBox_EnableOutputSignals");
            this.nqCheckBox_EnableOutputSignals.ForeColor = System.Drawing.Color.FromArgb(36, 109, 183);
            this.nqCheckBox_EnableOutputSignals.Name = "nqCheckBox_EnableOutputSignals";
            this.nqCheckBox_EnableOutputSignals.TabStop = false;
            this.nqCheckBox_EnableOutputSignals.UseVisualStyleBackColor = false;
            this.nqCheckBox_EnableOutputSignals.CheckedChanged += new System.EventHandler(this.nqCheckBox_EnableOutputSignals_CheckedChanged);
            // 
            // nqCheckBox_UseSnapshotRecording
            // 
            this.nqCheckBox_UseSnapshotRecording.BackColor = System.Drawing.Color.White;
            this.nqCheckBox_UseSnapshotRecording.Cursor = System.Windows.Forms.Cursors.Hand;
            resources.ApplyResources(this.nqCheckBox_UseSnapshotRecording, "nqCheckBox_UseSnapshotRecording");
            this.nqCheckBox_UseSnapshotRecording.ForeColor = System.Drawing.Color.FromArgb(36, 109, 183);
            this.nqCheckBox_UseSnapshotRecording.Name = "nqCheckBox_UseSnapshotRecording";
            this.nqCheckBox_UseSnapshotRecording.TabStop = false;
            this.nqCheckBox_UseSnapshotRecording.UseVisualStyleBackColor = false;
            this.nqCheckBox_UseSnapshotRecording.CheckedChanged += new System.EventHandler(this.nqCheckBox_UseSnapshotRecording_CheckedChanged);
            // 
            // nqCheckBox_ShowDefectQueue
            // 
            this.nqCheckBox_ShowDefectQueue.BackColor = System.Drawing.Color.White;
            this.nqCheckBox_ShowDefectQueue.Cursor = System.Windows.Forms.Cursors.Hand;
            resources.ApplyResources(this.nqCheckBox_ShowDefectQueue, "nqCheckBox_ShowDefectQueue");
            this.nqCheckBox_ShowDefectQueue.ForeColor = System.Drawing.Color.FromArgb(36, 109, 183);
            this.nqCheckBox_ShowDefectQueue.Name = "nqCheckBox_ShowDefectQueue";
            this.nqCheckBox_ShowDefectQueue.TabStop = false;
            this.nqCheckBox_ShowDefectQueue.UseVisualStyleBackColor = false;
            this.nqCheckBox_ShowDefectQueue.CheckedChanged += new System.EventHandler(this.nqCheckBox_ShowDefectQueue_CheckedChanged);
            // 
            // buttonSignalOutputTypes
            // 
            resources.ApplyResources(this.buttonSignalOutputTypes, "buttonSignalOutputTypes");
            this.buttonSignalOutputTypes.FlatAppearance.BorderSize = 0;
            this.buttonSignalOutputTypes.Image = global::TubeForms.Properties.Resources.butSettings40x40;
            this.buttonSignalOutputTypes.Name = "buttonSignalOutputTypes";
            this.buttonSignalOutputTypes.UseVisualStyleBackColor = true;
            this.buttonSignalOutputTypes.Click += new System.EventHandler(this.buttonSignalOutputTypes_Click);
            // 
            // cbxSynchronizeClients
            // 
            this.cbxSynchronizeClients.BackColor = System.Drawing.Color.White;
            this.cbxSynchronizeClients.Cursor = System.Windows.Forms.Cursors.Hand;
            resources.ApplyResources(this.cbxSynchronizeClients, "cbxSynchronizeClients");
            this.cbxSynchronizeClients.ForeColor = System.Drawing.Color.FromArgb(36, 109, 183);
            this.cbxSynchronizeClients.Name = "cbxSynchronizeClients";
            this.cbxSynchronizeClients.TabStop = false;
            this.cbxSynchronizeClients.UseVisualStyleBackColor = false;
            this.cbxSynchronizeClients.CheckedChanged += new System.EventHandler(this.cbxSynchronizeClients_CheckedChanged);
            // 
            // cbxRewindHandling
            // 
            this.cbxRewindHandling.DropDownStyle = System.Windows.Forms.ComboBoxStyle.DropDownList;
            resources.ApplyResources(this.cbxRewindHandling, "cbxRewindHandling");
            this.cbxRewindHandling.FormattingEnabled = true;
            this.cbxRewindHandling.Name = "cbxRewindHandling";
            this.cbxRewindHandling.SelectedIndexChanged += new System.EventHandler(this.cbxRewindHandling_SelectedIndexChanged);
            // 
            // nqDefectCountWindow
            // 
            resources.ApplyResources(this, "$this");
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
            this.BackColor = System.Drawing.Color.White;
            this.ControlBox = false;
            this.Controls.Add(this.cbxRewindHandling);
            this.Controls.Add(this.cbxSynchronizeClients);
            this.Controls.Add(this.buttonSignalOutputTypes);
            this.Controls.Add(this.nqCheckBox_UseSnapshotRecording);
            this.Controls.Add(this.nqCheckBox_ShowDefectQueue);
            this.Controls.Add(this.nqCheckBox_UseDynamicRollMap);
            this.Controls.Add(this.nqCheckBox_CountLabelsAsBadWhenInspectionIsOff);
            this.Controls.Add(this.nqCheckBox_ShowGoodCounter);
            this.Controls.Add(this.butRetMain);
            this.Controls.Add(this.nqCheckBox_EnableOutputSignals);
            this.FormBorderStyle = System.Windows.Forms.FormBorderStyle.FixedToolWindow;
            this.Name = "nqDefectCountWindow";
            this.Activated += new System.EventHandler(this.nqDefectCountWindow_Activated);
            this.ResumeLayout(false);
        }

        private TubeControls.nqCheckBox nqCheckBox_UseDynamicRollMap;
        private System.Windows.Forms.Button butRetMain;
        private TubeControls.nqCheckBox nqCheckBox_EnableOutputSignals;
        private TubeControls.nqCheckBox nqCheckBox_ShowGoodCounter;
        private TubeControls.nqCheckBox nqCheckBox_CountLabelsAsBadWhenInspectionIsOff;
        private TubeControls.nqCheckBox nqCheckBox_UseSnapshotRecording;
        private TubeControls.nqCheckBox nqCheckBox_ShowDefectQueue;
        private System.Windows.Forms.Button buttonSignalOutputTypes;
        private TubeControls.nqCheckBox cbxSynchronizeClients;
        private TubeControls.nqComboBox cbxRewindHandling;
    }
}
