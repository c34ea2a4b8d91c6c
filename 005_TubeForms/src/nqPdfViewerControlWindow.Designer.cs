namespace TubeForms
{
    partial class nqPdfViewerControlWindow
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
            System.ComponentModel.ComponentResourceManager resources = new System.ComponentModel.ComponentResourceManager(typeof(nqPdfViewerControlWindow));
            this.label_PageMOfN = new System.Windows.Forms.Label();
            this.button_Print = new System.Windows.Forms.Button();
            this.button_NextPage = new System.Windows.Forms.Button();
            this.button_PreviousPage = new System.Windows.Forms.Button();
            this.button_Close = new System.Windows.Forms.Button();
            this.SuspendLayout();
            // 
            // label_PageMOfN
            // 
            resources.ApplyResources(this.label_PageMOfN, "label_PageMOfN");
            this.label_PageMOfN.BackColor = System.Drawing.Color.Transparent;
            this.label_PageMOfN.ForeColor = System.Drawing.Color.FromArgb(((int)(((byte)(36)))), ((int)(((byte)(109)))), ((int)(((byte)(183)))));
            this.label_PageMOfN.Name = "label_PageMOfN";
            // 
            // button_Print
            // 
            resources.ApplyResources(this.button_Print, "button_Print");
            this.button_Print.FlatAppearance.BorderSize = 0;
            this.button_Print.Name = "button_Print";
            this.button_Print.UseVisualStyleBackColor = true;
            this.button_Print.Click += new System.EventHandler(this.button_Print_Click);
            // 
            // button_NextPage
            // 
            resources.ApplyResources(this.button_NextPage, "button_NextPage");
            this.button_NextPage.FlatAppearance.BorderSize = 0;
            this.button_NextPage.Name = "button_NextPage";
            this.button_NextPage.UseVisualStyleBackColor = true;
            this.button_NextPage.Click += new System.EventHandler(this.button_NextPage_Click);
            // 
            // button_PreviousPage
            // 
            resources.ApplyResources(this.button_PreviousPage, "button_PreviousPage");
            this.button_PreviousPage.FlatAppearance.BorderSize = 0;
            this.button_PreviousPage.Name = "button_PreviousPage";
            this.button_PreviousPage.UseVisualStyleBackColor = true;
            this.button_PreviousPage.Click += new System.EventHandler(this.button_PreviousPage_Click);
            // 
            // button_Close
            // 
            resources.ApplyResources(this.button_Close, "button_Close");
            this.button_Close.FlatAppearance.BorderSize = 0;
            this.button_Close.Name = "button_Close";
            this.button_Close.UseVisualStyleBackColor = true;
            this.button_Close.Click += new System.EventHandler(this.button_Close_Click);
            // 
            // nqPdfViewerControlWindow
            // 
            resources.ApplyResources(this, "$this");
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
            this.BackColor = System.Drawing.Color.White;
            this.ControlBox = false;
            this.Controls.Add(this.label_PageMOfN);
            this.Controls.Add(this.button_Print);
            this.Controls.Add(this.button_NextPage);
            this.Controls.Add(this.button_PreviousPage);
            this.Controls.Add(this.button_Close);
            this.FormBorderStyle = System.Windows.Forms.FormBorderStyle.FixedToolWindow;
            this.Name = "nqPdfViewerControlWindow";
            this.Load += new System.EventHandler(this.nqPdfViewerControlWindow_Load);
            this.ResumeLayout(false);
        }

        private System.Windows.Forms.Button button_Close;
        private System.Windows.Forms.Button button_PreviousPage;
        private System.Windows.Forms.Button button_NextPage;
        private System.Windows.Forms.Button button_Print;
        internal System.Windows.Forms.Label label_PageMOfN;
    }
}
