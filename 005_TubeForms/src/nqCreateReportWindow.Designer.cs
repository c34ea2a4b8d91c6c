namespace TubeForms
{
    partial class nqCreateReportWindow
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

        #region Windows Form Designer generated code
        private void InitializeComponent()
        {
            System.ComponentModel.ComponentResourceManager resources = new System.ComponentModel.ComponentResourceManager(typeof(nqCreateReportWindow));
            this.label_Job = new System.Windows.Forms.Label();
            this.textbox_JobName = new System.Windows.Forms.TextBox();
            this.textBox_RollNumber = new System.Windows.Forms.TextBox();
            this.label_RollNumber = new System.Windows.Forms.Label();
            this.button_Cancel = new System.Windows.Forms.Button();
            this.button_OK = new System.Windows.Forms.Button();
            this.SuspendLayout();
            // label_Job
            resources.ApplyResources(this.label_Job, "label_Job");
            this.label_Job.BackColor = System.Drawing.Color.Transparent;
            this.label_Job.ForeColor = System.Drawing.Color.FromArgb(36, 109, 183);
            this.label_Job.Name = "label_Job";
            // textbox_JobName
            resources.ApplyResources(this.textbox_JobName, "textbox_JobName");
            this.textbox_JobName.BackColor = System.Drawing.Color.White;
            this.textbox_JobName.BorderStyle = System.Windows.Forms.BorderStyle.FixedSingle;
            this.textbox_JobName.Cursor = System.Windows.Forms.Cursors.Hand;
            this.textbox_JobName.Name = "textbox_JobName";
            this.textbox_JobName.ReadOnly = true;

            this.textbox_JobName.Click += new System.EventHandler(this.textbox_JobName_Click);

            // textBox_RollNumber
            resources.ApplyResources(this.textBox_RollNumber, "textBox_RollNumber");
            this.textBox_RollNumber.BackColor = System.Drawing.Color.White;
            this.textBox_RollNumber.BorderStyle = System.Windows.Forms.BorderStyle.FixedSingle;
            this.textBox_RollNumber.Cursor = System.Windows.Forms.Cursors.Hand;
            this.textBox_RollNumber.Name = "textBox_RollNumber";
            this.textBox_RollNumber.ReadOnly = true;

            this.textBox_RollNumber.Click += new System.EventHandler(this.textBox_RollNumber_Click);

            // label_RollNumber
            resources.ApplyResources(this.label_RollNumber, "label_RollNumber");
            this.label_RollNumber.BackColor = System.Drawing.Color.Transparent;
            this.label_RollNumber.ForeColor = System.Drawing.Color.FromArgb(36, 109, 183);
            this.label_RollNumber.Name = "label_RollNumber";
            // button_Cancel
            resources.ApplyResources(this.button_Cancel, "button_Cancel");
            this.button_Cancel.BackColor = System.Drawing.Color.Transparent;
            this.button_Cancel.Cursor = System.Windows.Forms.Cursors.Hand;
            this.button_Cancel.FlatAppearance.BorderSize = 0;
            this.button_Cancel.Name = "button_Cancel";
            this.button_Cancel.UseVisualStyleBackColor = false;
            this.button_Cancel.Click += new System.EventHandler(this.button_Cancel_Click);
            // button_OK
            resources.ApplyResources(this.button_OK, "button_OK");
            this.button_OK.BackColor = System.Drawing.Color.Transparent;
            this.button_OK.Cursor = System.Windows.Forms.Cursors.Hand;
            this.button_OK.FlatAppearance.BorderSize = 0;
            this.button_OK.Name = "button_OK";
            this.button_OK.UseVisualStyleBackColor = false;
            this.button_OK.Click += new System.EventHandler(this.button_OK_Click);
            // nqCreateReportWindow
            resources.ApplyResources(this, "$this");
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
            this.BackColor = System.Drawing.Color.White;
            this.ControlBox = false;
            this.Controls.Add(this.button_Cancel);
            this.Controls.Add(this.button_OK);
            this.Controls.Add(this.textBox_RollNumber);
            this.Controls.Add(this.label_RollNumber);
            this.Controls.Add(this.textbox_JobName);
            this.Controls.Add(this.label_Job);
            this.FormBorderStyle = System.Windows.Forms.FormBorderStyle.FixedToolWindow;
            this.Name = "nqCreateReportWindow";
            this.Load += new System.EventHandler(this.nqCreateReportWindow_Load);
            this.ResumeLayout(false);
            this.PerformLayout();
        }

        #endregion

        private System.Windows.Forms.Label label_Job;
        private System.Windows.Forms.TextBox textbox_JobName;
        private System.Windows.Forms.TextBox textBox_RollNumber;
        private System.Windows.Forms.Label label_RollNumber;
        private System.Windows.Forms.Button button_OK;
        private System.Windows.Forms.Button button_Cancel;
    }
}
