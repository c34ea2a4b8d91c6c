namespace TubeForms
{
    partial class nqRepeatOverflowWindow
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
            this.components = new System.ComponentModel.Container();
            System.ComponentModel.ComponentResourceManager resources = new System.ComponentModel.ComponentResourceManager(typeof(nqRepeatOverflowWindow));
            this.label_Text = new System.Windows.Forms.Label();
            this.label_Autoreset = new System.Windows.Forms.Label();
            this.label_AutoresetTime = new System.Windows.Forms.Label();
            this.timer_Autoreset = new System.Windows.Forms.Timer(this.components);
            this.button_CreateReport = new System.Windows.Forms.Button();
            this.butRetMain = new System.Windows.Forms.Button();
            this.butReset = new System.Windows.Forms.Button();
            this.SuspendLayout();
            // 
            // label_Text
            // 
            resources.ApplyResources(this.label_Text, "label_Text");
            this.label_Text.AutoEllipsis = true;
            this.label_Text.ForeColor = System.Drawing.Color.FromArgb(((int)(((byte)(90)))), ((int)(((byte)(90)))), ((int)(((byte)(90)))));
            this.label_Text.Name = "label_Text";
            // 
            // label_Autoreset
            // 
            resources.ApplyResources(this.label_Autoreset, "label_Autoreset");
            this.label_Autoreset.AutoEllipsis = true;
            this.label_Autoreset.ForeColor = System.Drawing.Color.FromArgb(((int)(((byte)(90)))), ((int)(((byte)(90)))), ((int)(((byte)(90)))));
            this.label_Autoreset.Name = "label_Autoreset";
            // 
            // label_AutoresetTime
            // 
            resources.ApplyResources(this.label_AutoresetTime, "label_AutoresetTime");
            this.label_AutoresetTime.AutoEllipsis = true;
            this.label_AutoresetTime.ForeColor = System.Drawing.Color.FromArgb(((int)(((byte)(90)))), ((int)(((byte)(90)))), ((int)(((byte)(90)))));
            this.label_AutoresetTime.Name = "label_AutoresetTime";
            // 
            // timer_Autoreset
            // 
            this.timer_Autoreset.Interval = 500;
            // 
            // button_CreateReport
            // 
            resources.ApplyResources(this.button_CreateReport, "button_CreateReport");
            this.button_CreateReport.BackColor = System.Drawing.Color.Transparent;
            this.button_CreateReport.Cursor = System.Windows.Forms.Cursors.Hand;
            this.button_CreateReport.FlatAppearance.BorderSize = 0;
            this.button_CreateReport.Name = "button_CreateReport";
            this.button_CreateReport.UseVisualStyleBackColor = false;
            this.button_CreateReport.Click += new System.EventHandler(this.button_CreateReport_Click);
            // 
            // butRetMain
            // 
            resources.ApplyResources(this.butRetMain, "butRetMain");
            this.butRetMain.FlatAppearance.BorderSize = 0;
            this.butRetMain.Name = "butRetMain";
            this.butRetMain.UseVisualStyleBackColor = true;
            this.butRetMain.Click += new System.EventHandler(this.butRetMain_Click);
            // 
            // butReset
            // 
            resources.ApplyResources(this.butReset, "butReset");
            this.butReset.Cursor = System.Windows.Forms.Cursors.Default;
            this.butReset.FlatAppearance.BorderSize = 0;
            this.butReset.Name = "butReset";
            this.butReset.UseVisualStyleBackColor = true;
            this.butReset.Click += new System.EventHandler(this.butReset_Click);
            // 
            // nqRepeatOverflowWindow
            // 
            resources.ApplyResources(this, "$this");
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
            this.BackColor = System.Drawing.Color.White;
            this.ControlBox = false;
            this.Controls.Add(this.label_AutoresetTime);
            this.Controls.Add(this.label_Autoreset);
            this.Controls.Add(this.label_Text);
            this.Controls.Add(this.button_CreateReport);
            this.Controls.Add(this.butRetMain);
            this.Controls.Add(this.butReset);
            this.FormBorderStyle = System.Windows.Forms.FormBorderStyle.FixedToolWindow;
            this.Name = "nqRepeatOverflowWindow";
            this.Load += new System.EventHandler(this.nqHandleRepeatOverflowWindow_Load);
            this.ResumeLayout(false);
        }

        internal System.Windows.Forms.Button butRetMain;
        internal System.Windows.Forms.Button butReset;
        internal System.Windows.Forms.Button button_CreateReport;
        private System.Windows.Forms.Label label_Text;
        private System.Windows.Forms.Label label_Autoreset;
        private System.Windows.Forms.Label label_AutoresetTime;
        private System.Windows.Forms.Timer timer_Autoreset;
    }
}
