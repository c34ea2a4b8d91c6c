namespace TubeForms
{
    partial class nqInspectionSettingsWindow
    {
        private System.ComponentModel.IContainer components;
        internal System.Windows.Forms.Label label3;
        private TubeControls.nqComboBox nqComboBox_ScanModeInspection;
        private TubeControls.nqToggleButton butSyncX;
        private TubeControls.nqToggleButton butSyncY;
        internal System.Windows.Forms.Button button_MaskEditor;
        internal System.Windows.Forms.Button button_MeasurementTool;
        private TubeControls.nqToggleButton butWebDirection;
        private System.Windows.Forms.Integration.ElementHost elementHost_InspectionSensitivity;
        private ImageUI.WpfControls.StepSlider stepSlider_InspectionSensitivity;
        private System.Windows.Forms.Integration.ElementHost elementHost_Primary;
        private ImageUI.WpfControls.DefectSizeSelector defectSizeSelector_Primary;
        internal System.Windows.Forms.Label label_DefectSizePrimary;
        internal System.Windows.Forms.Label label_ColorSensitivity;
        private System.Windows.Forms.Integration.ElementHost elementHost_Secondary;
        private ImageUI.WpfControls.DefectSizeSelector defectSizeSelector_Secondary;
        private System.Windows.Forms.Integration.ElementHost elementHost_Matrix;
        private ImageUI.WpfControls.DefectSizeSelector defectSizeSelector_Matrix;
        private System.Windows.Forms.Panel panel_MultipleZoneProcessing;
        private System.Windows.Forms.Panel panel1;
        private System.Windows.Forms.Panel panel_InspectionSpecificSettings;
        internal System.Windows.Forms.Button buttonPdfCompare;
        internal System.Windows.Forms.Label label_Averaging;
        private TubeControls.nqNumericTextBox nqNumericTextBox_AveragingRepeatCount;
        internal System.Windows.Forms.Button buttonDeltaE;
        internal System.Windows.Forms.Button buttonBarcode;
        internal System.Windows.Forms.Button buttonNumberRecognition;
        private System.Windows.Forms.Integration.ElementHost elementHost1;
        private TubeWpfControls.FlashDurationPanel flashDurationPanel1;
        private TubeControls.nqCheckBox cbxClearLabel;
        internal System.Windows.Forms.Label lblInspectionMode;
        private TubeControls.nqComboBox cbInspectionMode;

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
            System.ComponentModel.ComponentResourceManager resources = new System.ComponentModel.ComponentResourceManager(typeof(nqInspectionSettingsWindow));
            this.label3 = new System.Windows.Forms.Label();
            this.nqComboBox_ScanModeInspection = new TubeControls.nqComboBox();
            this.butSyncX = new TubeControls.nqToggleButton();
            this.butSyncY = new TubeControls.nqToggleButton();
            this.button_MaskEditor = new System.Windows.Forms.Button();
            this.button_MeasurementTool = new System.Windows.Forms.Button();
            this.butWebDirection = new TubeControls.nqToggleButton();
            this.elementHost_InspectionSensitivity = new System.Windows.Forms.Integration.ElementHost();
            this.stepSlider_InspectionSensitivity = new ImageUI.WpfControls.StepSlider();
            this.elementHost_Primary = new System.Windows.Forms.Integration.ElementHost();
            this.defectSizeSelector_Primary = new ImageUI.WpfControls.DefectSizeSelector();
            this.label_DefectSizePrimary = new System.Windows.Forms.Label();
            this.label_ColorSensitivity = new System.Windows.Forms.Label();
            this.elementHost_Secondary = new System.Windows.Forms.Integration.ElementHost();
            this.defectSizeSelector_Secondary = new ImageUI.WpfControls.DefectSizeSelector();
            this.elementHost_Matrix = new System.Windows.Forms.Integration.ElementHost();
            this.defectSizeSelector_Matrix = new ImageUI.WpfControls.DefectSizeSelector();
            this.panel_MultipleZoneProcessing = new System.Windows.Forms.Panel();
            this.panel1 = new System.Windows.Forms.Panel();
            this.panel_InspectionSpecificSettings = new System.Windows.Forms.Panel();
            this.buttonPdfCompare = new System.Windows.Forms.Button();
            this.label_Averaging = new System.Windows.Forms.Label();
            this.nqNumericTextBox_AveragingRepeatCount = new TubeControls.nqNumericTextBox();
            this.buttonDeltaE = new System.Windows.Forms.Button();
            this.buttonBarcode = new System.Windows.Forms.Button();
            this.buttonNumberRecognition = new System.Windows.Forms.Button();
            this.elementHost1 = new System.Windows.Forms.Integration.ElementHost();
            this.flashDurationPanel1 = new TubeWpfControls.FlashDurationPanel();
            this.cbxClearLabel = new TubeControls.nqCheckBox();
            this.lblInspectionMode = new System.Windows.Forms.Label();
            this.cbInspectionMode = new TubeControls.nqComboBox();
            this.panel_MultipleZoneProcessing.SuspendLayout();
            this.panel_InspectionSpecificSettings.SuspendLayout();
            this.SuspendLayout();
            // 
            // label3
            // 
            resources.ApplyResources(this.label3, "label3");
            this.label3.ForeColor = System.Drawing.Color.FromArgb(36, 109, 183);
            this.label3.Name = "label3";
            // 
            // nqComboBox_ScanModeInspection
            // 
            this.nqComboBox_ScanModeInspection.DropDownStyle = System.Windows.Forms.ComboBoxStyle.DropDownList;
            resources.ApplyResources(this.nqComboBox_ScanModeInspection, "nqComboBox_ScanModeInspection");
            this.nqComboBox_ScanModeInspection.FormattingEnabled = true;
            this.nqComboBox_ScanModeInspection.Localizable = true;
            this.nqComboBox_ScanModeInspection.Name = "nqComboBox_ScanModeInspection";
            this.nqComboBox_ScanModeInspection.SelectedIndexChanged += new System.EventHandler(this.nqComboBox_ScanModeInspection_SelectedIndexChanged);
            this.nqComboBox_ScanModeInspection.MouseDown += new System.Windows.Forms.MouseEventHandler(this.OnMouseDown);
            this.nqComboBox_ScanModeInspection.PreviewKeyDown += new System.Windows.Forms.PreviewKeyDownEventHandler(this.OnPreviewKeyDown);
            // 
            // butSyncX
            // 
            resources.ApplyResources(this.butSyncX, "butSyncX");
            this.butSyncX.BackColor = System.Drawing.Color.Transparent;
            this.butSyncX.Cursor = System.Windows.Forms.Cursors.Hand;
            this.butSyncX.FlatAppearance.BorderSize = 0;
            this.butSyncX.ImageOff = ((System.Drawing.Image)(resources.GetObject("butSyncX.ImageOff")));
            this.butSyncX.ImageOn = ((System.Drawing.Image)(resources.GetObject("butSyncX.ImageOn")));
            this.butSyncX.Name = "butSyncX";
            this.butSyncX.ToggleState = TubeControls.nqToggleState.Up;
            this.butSyncX.UseVisualStyleBackColor = true;
            this.butSyncX.Toggled += new TubeControls.ToggleEventHandler(this.butSyncX_Toggled);
            this.butSyncX.MouseDown += new System.Windows.Forms.MouseEventHandler(this.OnMouseDown);
            this.butSyncX.PreviewKeyDown += new System.Windows.Forms.PreviewKeyDownEventHandler(this.OnPreviewKeyDown);
            // 
            // butSyncY
            // 
            resources.ApplyResources(this.butSyncY, "butSyncY");
            this.butSyncY.BackColor = System.Drawing.Color.Transparent;
            this.butSyncY.Cursor = System.Windows.Forms.Cursors.Hand;
            this.butSyncY.FlatAppearance.BorderSize = 0;
            this.butSyncY.ImageOff = ((System.Drawing.Image)(resources.GetObject("butSyncY.ImageOff")));
            this.butSyncY.ImageOn = ((System.Drawing.Image)(resources.GetObject("butSyncY.ImageOn")));
            this.butSyncY.Name = "butSyncY";
            this.butSyncY.ToggleState = TubeControls.nqToggleState.Up;
            this.butSyncY.UseVisualStyleBackColor = false;
            this.butSyncY.Toggled += new TubeControls.ToggleEventHandler(this.butSyncY_Toggled);
            this.butSyncY.MouseDown += new System.Windows.Forms.MouseEventHandler(this.OnMouseDown);
            this.butSyncY.PreviewKeyDown += new System.Windows.Forms.PreviewKeyDownEventHandler(this.OnPreviewKeyDown);
            // 
            // button_MaskEditor
            // 
            resources.ApplyResources(this.button_MaskEditor, "button_MaskEditor");
            this.button_MaskEditor.BackColor = System.Drawing.Color.Transparent;
            this.button_MaskEditor.Cursor = System.Windows.Forms.Cursors.Hand;
            this.button_MaskEditor.FlatAppearance.BorderSize = 0;
            this.button_MaskEditor.Name = "button_MaskEditor";
            this.button_MaskEditor.UseVisualStyleBackColor = false;
            this.button_MaskEditor.Click += new System.EventHandler(this.button_MaskEditor_Click);
            // 
            // button_MeasurementTool
            // 
            resources.ApplyResources(this.button_MeasurementTool, "button_MeasurementTool");
            this.button_MeasurementTool.BackColor = System.Drawing.Color.Transparent;
            this.button_MeasurementTool.Cursor = System.Windows.Forms.Cursors.Hand;
            this.button_MeasurementTool.FlatAppearance.BorderSize = 0;
            this.button_MeasurementTool.Image = global::TubeForms.Properties.Resources.butDistMon;
            this.button_MeasurementTool.Name = "button_MeasurementTool";
            this.button_MeasurementTool.UseVisualStyleBackColor = false;
            this.button_MeasurementTool.Click += new System.EventHandler(this.button_MeasurementTool_Click);
            // 
            // butWebDirection
            // 
            resources.ApplyResources(this.butWebDirection, "butWebDirection");
            this.butWebDirection.BackColor = System.Drawing.Color.Transparent;
            this.butWebDirection.Cursor = System.Windows.Forms.Cursors.Hand;
            this.butWebDirection.FlatAppearance.BorderSize = 0;
            this.butWebDirection.ImageOff = ((System.Drawing.Image)(resources.GetObject("butWebDirection.ImageOff")));
            this.butWebDirection.ImageOn = ((System.Drawing.Image)(resources.GetObject("butWebDirection.ImageOn")));
            this.butWebDirection.Name = "butWebDirection";
            this.butWebDirection.ToggleState = TubeControls.nqToggleState.Up;
            this.butWebDirection.UseVisualStyleBackColor = true;
            this.butWebDirection.Toggled += new TubeControls.ToggleEventHandler(this.butWebDirection_Toggled);
            this.butWebDirection.MouseDown += new System.Windows.Forms.MouseEventHandler(this.OnMouseDown);
            this.butWebDirection.PreviewKeyDown += new System.Windows.Forms.PreviewKeyDownEventHandler(this.OnPreviewKeyDown);
            // 
            // elementHost_InspectionSensitivity
            // 
            resources.ApplyResources(this.elementHost_InspectionSensitivity, "elementHost_InspectionSensitivity");
            this.elementHost_InspectionSensitivity.Name = "elementHost_InspectionSensitivity";
            this.elementHost_InspectionSensitivity.Child = this.stepSlider_InspectionSensitivity;
            // 
            // elementHost_Primary
            // 
            resources.ApplyResources(this.elementHost_Primary, "elementHost_Primary");
            this.elementHost_Primary.Name = "elementHost_Primary";
            this.elementHost_Primary.Child = this.defectSizeSelector_Primary;
            // 
            // label_DefectSizePrimary
            // 
            resources.ApplyResources(this.label_DefectSizePrimary, "label_DefectSizePrimary");
            this.label_DefectSizePrimary.ForeColor = System.Drawing.Color.FromArgb(36, 109, 183);
            this.label_DefectSizePrimary.Name = "label_DefectSizePrimary";
            // 
            // label_ColorSensitivity
            // 
            resources.ApplyResources(this.label_ColorSensitivity, "label_ColorSensitivity");
            this.label_ColorSensitivity.ForeColor = System.Drawing.Color.FromArgb(36, 109, 183);
            this.label_ColorSensitivity.Name = "label_ColorSensitivity";
            // 
            // elementHost_Secondary
            // 
            resources.ApplyResources(this.elementHost_Secondary, "elementHost_Secondary");
            this.elementHost_Secondary.Name = "elementHost_Secondary";
            this.elementHost_Secondary.Child = this.defectSizeSelector_Secondary;
            // 
            // elementHost_Matrix
            // 
            resources.ApplyResources(this.elementHost_Matrix, "elementHost_Matrix");
            this.elementHost_Matrix.Name = "elementHost_Matrix";
            this.elementHost_Matrix.Child = this.defectSizeSelector_Matrix;
            // 
            // panel_MultipleZoneProcessing
            // 
            resources.ApplyResources(this.panel_MultipleZoneProcessing, "panel_MultipleZoneProcessing");
            this.panel_MultipleZoneProcessing.Controls.Add(this.elementHost_Matrix);
            this.panel_MultipleZoneProcessing.Controls.Add(this.elementHost_Secondary);
            this.panel_MultipleZoneProcessing.Name = "panel_MultipleZoneProcessing";
            // 
            // panel1
            // 
            resources.ApplyResources(this.panel1, "panel1");
            this.panel1.BackColor = System.Drawing.Color.Black;
            this.panel1.Name = "panel1";
            // 
            // panel_InspectionSpecificSettings
            // 
            this.panel_InspectionSpecificSettings.Controls.Add(this.panel_MultipleZoneProcessing);
            this.panel_InspectionSpecificSettings.Controls.Add(this.label_DefectSizePrimary);
            this.panel_InspectionSpecificSettings.Controls.Add(this.elementHost_Primary);
            this.panel_InspectionSpecificSettings.Controls.Add(this.elementHost_InspectionSensitivity);
            this.panel_InspectionSpecificSettings.Controls.Add(this.label_ColorSensitivity);
            resources.ApplyResources(this.panel_InspectionSpecificSettings, "panel_InspectionSpecificSettings");
            this.panel_InspectionSpecificSettings.Name = "panel_InspectionSpecificSettings";
            // 
            // buttonPdfCompare
            // 
            resources.ApplyResources(this.buttonPdfCompare, "buttonPdfCompare");
            this.buttonPdfCompare.BackColor = System.Drawing.Color.Transparent;
            this.buttonPdfCompare.Cursor = System.Windows.Forms.Cursors.Hand;
            this.buttonPdfCompare.FlatAppearance.BorderSize = 0;
            this.buttonPdfCompare.Image = global::TubeForms.Properties.Resources.butPDFCompare;
            this.buttonPdfCompare.Name = "buttonPdfCompare";
            this.buttonPdfCompare.UseVisualStyleBackColor = false;
            this.buttonPdfCompare.Click += new System.EventHandler(this.buttonPdfCompare_Click);
            // 
            // label_Averaging
            // 
            resources.ApplyResources(this.label_Averaging, "label_Averaging");
            this.label_Averaging.ForeColor = System.Drawing.Color.FromArgb(36, 109, 183);
            this.label_Averaging.Name = "label_Averaging";
            // 
            // nqNumericTextBox_AveragingRepeatCount
            // 
            resources.ApplyResources(this.nqNumericTextBox_AveragingRepeatCount, "nqNumericTextBox_AveragingRepeatCount");
            this.nqNumericTextBox_AveragingRepeatCount.BackColor = System.Drawing.Color.White;
            this.nqNumericTextBox_AveragingRepeatCount.BorderStyle = System.Windows.Forms.BorderStyle.FixedSingle;
            this.nqNumericTextBox_AveragingRepeatCount.Cursor = System.Windows.Forms.Cursors.Hand;
            this.nqNumericTextBox_AveragingRepeatCount.FloatingPointFormat = "0.000";
            this.nqNumericTextBox_AveragingRepeatCount.MaximumValue = "0";
            this.nqNumericTextBox_AveragingRepeatCount.MinimumValue = "0";
            this.nqNumericTextBox_AveragingRepeatCount.Name = "nqNumericTextBox_AveragingRepeatCount";
            this.nqNumericTextBox_AveragingRepeatCount.ReadOnly = true;
            this.nqNumericTextBox_AveragingRepeatCount.ValueChanged += new TubeControls.ValueEventHandler(this.nqNumericTextBox_AveragingRepeatCount_ValueChanged);
            this.nqNumericTextBox_AveragingRepeatCount.MouseDown += new System.Windows.Forms.MouseEventHandler(this.OnMouseDown);
            this.nqNumericTextBox_AveragingRepeatCount.PreviewKeyDown += new System.Windows.Forms.PreviewKeyDownEventHandler(this.OnPreviewKeyDown);
            // 
            // buttonDeltaE
            // 
            resources.ApplyResources(this.buttonDeltaE, "buttonDeltaE");
            this.buttonDeltaE.BackColor = System.Drawing.Color.Transparent;
            this.buttonDeltaE.Cursor = System.Windows.Forms.Cursors.Hand;
            this.buttonDeltaE.FlatAppearance.BorderSize = 0;
            this.buttonDeltaE.Image = global::TubeForms.Properties.Resources.butDeltaE;
            this.buttonDeltaE.Name = "buttonDeltaE";
            this.buttonDeltaE.UseVisualStyleBackColor = false;
            this.buttonDeltaE.Click += new System.EventHandler(this.buttonDeltaE_Click);
            // 
            // buttonBarcode
            // 
            resources.ApplyResources(this.buttonBarcode, "buttonBarcode");
            this.buttonBarcode.BackColor = System.Drawing.Color.Transparent;
            this.buttonBarcode.Cursor = System.Windows.Forms.Cursors.Hand;
            this.buttonBarcode.FlatAppearance.BorderSize = 0;
            this.buttonBarcode.Image = global::TubeForms.Properties.Resources.butBarcode;
            this.buttonBarcode.Name = "buttonBarcode";
            this.buttonBarcode.UseVisualStyleBackColor = false;
            this.buttonBarcode.Click += new System.EventHandler(this.buttonBarcode_Click);
            // 
            // buttonNumberRecognition
            // 
            resources.ApplyResources(this.buttonNumberRecognition, "buttonNumberRecognition");
            this.buttonNumberRecognition.BackColor = System.Drawing.Color.Transparent;
            this.buttonNumberRecognition.Cursor = System.Windows.Forms.Cursors.Hand;
            this.buttonNumberRecognition.FlatAppearance.BorderSize = 0;
            this.buttonNumberRecognition.Image = global::TubeForms.Properties.Resources.butNumbering;
            this.buttonNumberRecognition.Name = "buttonNumberRecognition";
            this.buttonNumberRecognition.UseVisualStyleBackColor = false;
            this.buttonNumberRecognition.Click += new System.EventHandler(this.buttonNumberRecognition_Click);
            // 
            // elementHost1
            // 
            resources.ApplyResources(this.elementHost1, "elementHost1");
            this.elementHost1.Name = "elementHost1";
            this.elementHost1.Child = this.flashDurationPanel1;
            // 
            // cbxClearLabel
            // 
            this.cbxClearLabel.BackColor = System.Drawing.Color.White;
            resources.ApplyResources(this.cbxClearLabel, "cbxClearLabel");
            this.cbxClearLabel.Name = "cbxClearLabel";
            this.cbxClearLabel.UseVisualStyleBackColor = false;
            this.cbxClearLabel.CheckedChanged += new System.EventHandler(this.cbxClearLabelCheckedChanged);
            // 
            // lblInspectionMode
            // 
            resources.ApplyResources(this.lblInspectionMode, "lblInspectionMode");
            this.lblInspectionMode.ForeColor = System.Drawing.Color.FromArgb(36, 109, 183);
            this.lblInspectionMode.Name = "lblInspectionMode";
            // 
            // cbInspectionMode
            // 
            this.cbInspectionMode.DropDownStyle = System.Windows.Forms.ComboBoxStyle.DropDownList;
            resources.ApplyResources(this.cbInspectionMode, "cbInspectionMode");
            this.cbInspectionMode.FormattingEnabled = true;
            this.cbInspectionMode.Items.AddRange(new object[] {
            resources.GetString("cbInspectionMode.Items"),
            resources.GetString("cbInspectionMode.Items1")});
            this.cbInspectionMode.Localizable = true;
            this.cbInspectionMode.Name = "cbInspectionMode";
            this.cbInspectionMode.SelectedIndexChanged += new System.EventHandler(this.cbInspectionSelectedIndexChanged);
            // 
            // nqInspectionSettingsWindow
            // 
            resources.ApplyResources(this, "$this");
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
            this.BackColor = System.Drawing.Color.White;
            this.Controls.Add(this.cbInspectionMode);
            this.Controls.Add(this.lblInspectionMode);
            this.Controls.Add(this.cbxClearLabel);
            this.Controls.Add(this.buttonNumberRecognition);
            this.Controls.Add(this.buttonBarcode);
            this.Controls.Add(this.buttonDeltaE);
            this.Controls.Add(this.nqNumericTextBox_AveragingRepeatCount);
            this.Controls.Add(this.label_Averaging);
            this.Controls.Add(this.buttonPdfCompare);
            this.Controls.Add(this.panel1);
            this.Controls.Add(this.panel_InspectionSpecificSettings);
            this.Controls.Add(this.button_MeasurementTool);
            this.Controls.Add(this.button_MaskEditor);
            this.Controls.Add(this.butSyncY);
            this.Controls.Add(this.butWebDirection);
            this.Controls.Add(this.butSyncX);
            this.Controls.Add(this.nqComboBox_ScanModeInspection);
            this.Controls.Add(this.label3);
            this.Controls.Add(this.elementHost1);
            this.Name = "nqInspectionSettingsWindow";
            this.Shown += new System.EventHandler(this.nqInspectionSettingsWindow_Shown);
            this.VisibleChanged += new System.EventHandler(this.nqInspectionSettingsWindow_VisibleChanged);
            this.Controls.SetChildIndex(this.elementHost1, 0);
            this.Controls.SetChildIndex(this.label3, 0);
            this.Controls.SetChildIndex(this.nqComboBox_ScanModeInspection, 0);
            this.Controls.SetChildIndex(this.butSyncX, 0);
            this.Controls.SetChildIndex(this.butWebDirection, 0);
            this.Controls.SetChildIndex(this.butSyncY, 0);
            this.Controls.SetChildIndex(this.button_MaskEditor, 0);
            this.Controls.SetChildIndex(this.button_MeasurementTool, 0);
            this.Controls.SetChildIndex(this.panel_InspectionSpecificSettings, 0);
            this.Controls.SetChildIndex(this.panel1, 0);
            this.Controls.SetChildIndex(this.buttonPdfCompare, 0);
            this.Controls.SetChildIndex(this.label_Averaging, 0);
            this.Controls.SetChildIndex(this.nqNumericTextBox_AveragingRepeatCount, 0);
            this.Controls.SetChildIndex(this.buttonDeltaE, 0);
            this.Controls.SetChildIndex(this.buttonBarcode, 0);
            this.Controls.SetChildIndex(this.buttonNumberRecognition, 0);
            this.Controls.SetChildIndex(this.cbxClearLabel, 0);
            this.Controls.SetChildIndex(this.lblInspectionMode, 0);
            this.Controls.SetChildIndex(this.cbInspectionMode, 0);
            this.panel_MultipleZoneProcessing.ResumeLayout(false);
            this.panel_InspectionSpecificSettings.ResumeLayout(false);
            this.panel_InspectionSpecificSettings.PerformLayout();
            this.ResumeLayout(false);
            this.PerformLayout();
        }
    }
}
