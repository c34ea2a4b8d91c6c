namespace TubeForms
{
    partial class nqDriveSelectionWindow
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
            System.ComponentModel.ComponentResourceManager resources = new System.ComponentModel.ComponentResourceManager(typeof(nqDriveSelectionWindow));
            this.touchScrollListBox_Drives = new TubeControls.nqCustomListBox();
            this.button_OK = new System.Windows.Forms.Button();
            this.button_Cancel = new System.Windows.Forms.Button();
            this.SuspendLayout();
            // 
            // touchScrollListBox_Drives
            // 
            this.touchScrollListBox_Drives.BorderStyle = System.Windows.Forms.BorderStyle.FixedSingle;
            resources.ApplyResources(this.touchScrollListBox_Drives, "touchScrollListBox_Drives");
            this.touchScrollListBox_Drives.FormattingEnabled = true;
            this.touchScrollListBox_Drives.HorizontalExtent = 0;
            this.touchScrollListBox_Drives.IntegralHeight = true;
            this.touchScrollListBox_Drives.ItemHeight = 13;
            this.touchScrollListBox_Drives.Name = "touchScrollListBox_Drives";
            this.touchScrollListBox_Drives.SelectedIndex = -1;
            this.touchScrollListBox_Drives.SelectedItem = null;
            this.touchScrollListBox_Drives.TopIndex = 0;
            this.touchScrollListBox_Drives.SelectedIndexChanged += new System.EventHandler(this.touchScrollListBox_Drives_SelectedIndexChanged);
            // 
            // button_OK
            // 
            this.button_OK.BackColor = System.Drawing.Color.Transparent;
            this.button_OK.Cursor = System.Windows.Forms.Cursors.Hand;
            this.button_OK.DialogResult = System.Windows.Forms.DialogResult.OK;
            resources.ApplyResources(this.button_OK, "button_OK");
            this.button_OK.FlatAppearance.BorderSize = 0;
            this.button_OK.Name = "button_OK";
            this.button_OK.UseVisualStyleBackColor = false;
            // 
            // button_Cancel
            // 
            this.button_Cancel.BackColor = System.Drawing.Color.Transparent;
            this.button_Cancel.Cursor = System.Windows.Forms.Cursors.Hand;
            this.button_Cancel.DialogResult = System.Windows.Forms.DialogResult.Cancel;
            this.button_Cancel.FlatAppearance.BorderSize = 0;
            resources.ApplyResources(this.button_Cancel, "button_Cancel");
            this.button_Cancel.Name = "button_Cancel";
            this.button_Cancel.UseVisualStyleBackColor = false;
            // 
            // nqDriveSelectionWindow
            // 
            this.AcceptButton = this.button_OK;
            resources.ApplyResources(this, "$this");
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
            this.BackColor = System.Drawing.Color.White;
            this.CancelButton = this.button_Cancel;
            this.ControlBox = false;
            this.Controls.Add(this.touchScrollListBox_Drives);
            this.Controls.Add(this.button_Cancel);
            this.Controls.Add(this.button_OK);
            this.FormBorderStyle = System.Windows.Forms.FormBorderStyle.FixedToolWindow;
            this.Name = "nqDriveSelectionWindow";
            this.Load += new System.EventHandler(this.nqDriveSelectionWindow_Load);
            this.ResumeLayout(false);
        }

        private System.Windows.Forms.Button button_Cancel;
        private System.Windows.Forms.Button button_OK;
        private TubeControls.nqCustomListBox touchScrollListBox_Drives;
    }
}
