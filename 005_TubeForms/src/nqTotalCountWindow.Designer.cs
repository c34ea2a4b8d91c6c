namespace TubeForms
{
    partial class nqTotalCountWindow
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
            System.ComponentModel.ComponentResourceManager resources = new System.ComponentModel.ComponentResourceManager(typeof(nqTotalCountWindow));
            this.lblFinalCount = new System.Windows.Forms.Label();
            this.nqCheckBox_StopOnGoodCount = new TubeControls.nqCheckBox();
            this.nqCheckBox_UseLabelCountInsteadOfRepeatCount = new TubeControls.nqCheckBox();
            this.nqNumericTextBox_FinalCount = new TubeControls.nqNumericTextBox();
            this.nqCheckBox_EnableStopOnRepeat = new TubeControls.nqCheckBox();
            this.nqCheckBox_AskToCreateAndShowPdfReport = new TubeControls.nqCheckBox();
            this.button_CreateReport = new System.Windows.Forms.Button();
            this.butRetMain = new System.Windows.Forms.Button();
            this.butReset = new System.Windows.Forms.Button();
            this.cbShowLength = new TubeControls.nqCheckBox();
            this.SuspendLayout();
            resources.ApplyResources(this.lblFinalCount, "lblFinalCount");
            this.lblFinalCount.BackColor = System.Drawing.Color.Transparent;
            this.lblFinalCount.ForeColor = System.Drawing.Color.FromArgb(((int)(((byte)(36)))), ((int)(((byte)(109)))), ((int)(((byte)(183)))));
            this.lblFinalCount.Name = "lblFinalCount";
            resources.ApplyResources(this.nqCheckBox_StopOnGoodCount, "nqCheckBox_StopOnGoodCount");
            this.nqCheckBox_StopOnGoodCount.BackColor = System.Drawing.Color.White;
            this.nqCheckBox_StopOnGoodCount.Cursor = System.Windows.Forms.Cursors.Hand;
            this.nqCheckBox_StopOnGoodCount.ForeColor = System.Drawing.Color.FromArgb(((int)(((byte)(36)))), ((int)(((byte)(109)))), ((int)(((byte)(183)))));
            this.nqCheckBox_StopOnGoodCount.Name = "nqCheckBox_StopOnGoodCount";
            this.nqCheckBox_StopOnGoodCount.TabStop = false;
            this.nqCheckBox_StopOnGoodCount.UseVisualStyleBackColor = false;
            this.nqCheckBox_StopOnGoodCount.CheckedChanged += new System.EventHandler(this.nqCheckBox_StopOnGoodCount_CheckedChanged);
            resources.ApplyResources(this.nqCheckBox_UseLabelCountInsteadOfRepeatCount, "nqCheckBox_UseLabelCountInsteadOfRepeatCount");
            this.nqCheckBox_UseLabelCountInsteadOfRepeatCount.BackColor = System.Drawing.Color.White;
            this.nqCheckBox_UseLabelCountInsteadOfRepeatCount.Cursor = System.Windows.Forms.Cursors.Hand;
            this.nqCheckBox_UseLabelCountInsteadOfRepeatCount.ForeColor = System.Drawing.Color.FromArgb(((int)(((byte)(36)))), ((int)(((byte)(109)))), ((int)(((byte)(183)))));
            this.nqCheckBox_UseLabelCountInsteadOfRepeatCount.Name = "nqCheckBox_UseLabelCountInsteadOfRepeatCount";
            this.nqCheckBox_UseLabelCountInsteadOfRepeatCount.TabStop = false;
            this.nqCheckBox_UseLabelCountInsteadOfRepeatCount.UseVisualStyleBackColor = false;
            this.nqCheckBox_UseLabelCountInsteadOfRepeatCount.CheckedChanged += new System.EventHandler(this.nqCheckBox_UseLabelCountInsteadOfRepeatCount_CheckedChanged);
            resources.ApplyResources(this.nqNumericTextBox_FinalCount, "nqNumericTextBox_FinalCount");
            this.nqNumericTextBox_FinalCount.BackColor = System.Drawing.Color.White;
            this.nqNumericTextBox_FinalCount.BorderStyle = System.Windows.Forms.BorderStyle.FixedSingle;
            this.nqNumericTextBox_FinalCount.Cursor = System.Windows.Forms.Cursors.Hand;
            this.nqNumericTextBox_FinalCount.FloatingPointFormat = "0.000";
            this.nqNumericTextBox_FinalCount.MaximumValue = "0";
            this.nqNumericTextBox_FinalCount.MinimumValue = "0";
            this.nqNumericTextBox_FinalCount.Name = "nqNumericTextBox_FinalCount";
            this.nqNumericTextBox_FinalCount.ReadOnly = true;
            this.nqNumericTextBox_FinalCount.ValueChanged += new TubeControls.ValueEventHandler(this.nqNumericTextBox_FinalCount_ValueChanged);
            resources.ApplyResources(this.nqCheckBox_EnableStopOnRepeat, "nqCheckBox_EnableStopOnRepeat");
            this.nqCheckBox_EnableStopOnRepeat.BackColor = System.Drawing.Color.White;
            this.nqCheckBox_EnableStopOnRepeat.Cursor = System.Windows.Forms.Cursors.Hand;
            this.nqCheckBox_EnableStopOnRepeat.ForeColor = System.Drawing.Color.FromArgb(((int)(((byte)(36)))), ((int)(((byte)(109)))), ((int)(((byte)(183)))));
            this.nqCheckBox_EnableStopOnRepeat.Name = "nqCheckBox_EnableStopOnRepeat";
            this.nqCheckBox_EnableStopOnRepeat.TabStop = false;
            this.nqCheckBox_EnableStopOnRepeat.UseVisualStyleBackColor = false;
            this.nqCheckBox_EnableStopOnRepeat.CheckedChanged += new System.EventHandler(this.nqCheckBox_EnableStopOnRepeat_CheckedChanged);
            resources.ApplyResources(this.nqCheckBox_AskToCreateAndShowPdfReport, "nqCheckBox_AskToCreateAndShowPdfReport");
            this.nqCheckBox_AskToCreateAndShowPdfReport.BackColor = System.Drawing.Color.White;
            this.nqCheckBox_AskToCreateAndShowPdfReport.Cursor = System.Windows.Forms.Cursors.Hand;
            this.nqCheckBox_AskToCreateAndShowPdfReport.ForeColor = System.Drawing.Color.FromArgb(((int)(((byte)(36)))), ((int)(((byte)(109)))), ((int)(((byte)(183)))));
            this.nqCheckBox_AskToCreateAndShowPdfReport.Name = "nqCheckBox_AskToCreateAndShowPdfReport";
            this.nqCheckBox_AskToCreateAndShowPdfReport.TabStop = false;
            this.nqCheckBox_AskToCreateAndShowPdfReport.UseVisualStyleBackColor = false;
            this.nqCheckBox_AskToCreateAndShowPdfReport.CheckedChanged += new System.EventHandler(this.nqCheckBox_AskToCreateAndShowPdfReport_CheckedChanged);
            resources.ApplyResources(this.button_CreateReport, "button_CreateReport");
            this.button_CreateReport.BackColor = System.Drawing.Color.Transparent;
            this.button_CreateReport.Cursor = System.Windows.Forms.Cursors.Hand;
            this.button_CreateReport.FlatAppearance.BorderSize = 0;
            this.button_CreateReport.Name = "button_CreateReport";
            this.button_CreateReport.UseVisualStyleBackColor = false;
            this.button_CreateReport.Click += new System.EventHandler(this.button_CreateReport_Click);
            resources.ApplyResources(this.butRetMain, "butRetMain");
            this.butRetMain.FlatAppearance.BorderSize = 0;
            this.butRetMain.Name = "butRetMain";
            this.butRetMain.UseVisualStyleBackColor = true;
            this.butRetMain.Click += new System.EventHandler(this.butRetMain_Click);
            resources.ApplyResources(this.butReset, "butReset");
            this.butReset.Cursor = System.Windows.Forms.Cursors.Default;
            this.butReset.FlatAppearance.BorderSize = 0;
            this.butReset.Name = "butReset";
            this.butReset.UseVisualStyleBackColor = true;
            this.butReset.Click += new System.EventHandler(this.butReset_Click);
            resources.ApplyResources(this.cbShowLength, "cbShowLength");
            this.cbShowLength.BackColor = System.Drawing.Color.White;
            this.cbShowLength.Cursor = System.Windows.Forms.Cursors.Hand;
            this.cbShowLength.ForeColor = System.Drawing.Color.FromArgb(((int)(((byte)(36)))), ((int)(((byte)(109)))), ((int)(((byte)(183)))));
            this.cbShowLength.Name = "cbShowLength";
            this.cbShowLength.TabStop = false;
            this.cbShowLength.UseVisualStyleBackColor = false;
            this.cbShowLength.CheckedChanged += new System.EventHandler(this.cbShowLength_CheckedChanged);
            resources.ApplyResources(this, "$this");
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
            this.BackColor = System.Drawing.Color.White;
            this.ControlBox = false;
            this.Controls.Add(this.cbShowLength);
            this.Controls.Add(this.nqCheckBox_AskToCreateAndShowPdfReport);
            this.Controls.Add(this.nqCheckBox_StopOnGoodCount);
            this.Controls.Add(this.nqCheckBox_UseLabelCountInsteadOfRepeatCount);
            this.Controls.Add(this.button_CreateReport);
            this.Controls.Add(this.nqNumericTextBox_FinalCount);
            this.Controls.Add(this.lblFinalCount);
            this.Controls.Add(this.butRetMain);
            this.Controls.Add(this.nqCheckBox_EnableStopOnRepeat);
            this.Controls.Add(this.butReset);
            this.FormBorderStyle = System.Windows.Forms.FormBorderStyle.FixedToolWindow;
            this.Name = "nqTotalCountWindow";
            this.Activated += new System.EventHandler(this.nqTotalCountWindow_Activated);
            this.Load += new System.EventHandler(this.nqTotalCountWindow_Load);
            this.ResumeLayout(false);
            this.PerformLayout();
        }

        internal System.Windows.Forms.Button butRetMain;
        internal System.Windows.Forms.Button butReset;
        internal System.Windows.Forms.Label lblFinalCount;
        private TubeControls.nqNumericTextBox nqNumericTextBox_FinalCount;
        internal System.Windows.Forms.Button button_CreateReport;
        private TubeControls.nqCheckBox nqCheckBox_UseLabelCountInsteadOfRepeatCount;
        private TubeControls.nqCheckBox nqCheckBox_StopOnGoodCount;
        private TubeControls.nqCheckBox nqCheckBox_EnableStopOnRepeat;
        private TubeControls.nqCheckBox nqCheckBox_AskToCreateAndShowPdfReport;
        private TubeControls.nqCheckBox cbShowLength;
    }
}
