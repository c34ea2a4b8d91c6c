namespace TubeForms {
    partial class nqTraverseImageAdjustForms {
        /// <summary> 
        /// Required designer variable.
        /// </summary>
        private System.ComponentModel.IContainer components = null;

        /// <summary>
        /// Clean up any resources being used.
        /// </summary>
        /// <param name="disposing">true if managed resources should be disposed; otherwise, false.</param>
        protected override void Dispose(bool disposing) {
            if (disposing && (this.components != null)) {
                this.components.Dispose();
            }
            base.Dispose(disposing);
        }

        #region Component Designer generated code

        /// <summary> 
        /// Required method for Designer support - do not modify 
        /// the contents of this method with the code editor.
        /// </summary>
        private void InitializeComponent() {
            System.ComponentModel.ComponentResourceManager resources = new System.ComponentModel.ComponentResourceManager(typeof(nqTraverseImageAdjust));
            this.label_Zoom = new System.Windows.Forms.Label();
            this.button_ZoomIn = new System.Windows.Forms.Button();
            this.button_ZoomOut = new System.Windows.Forms.Button();
            this.button_Zoom100 = new System.Windows.Forms.Button();
            this.button_DecreaseBrightness = new System.Windows.Forms.Button();
            this.button_IncreaseBrightness = new System.Windows.Forms.Button();
            this.label_Brightness = new System.Windows.Forms.Label();
            this.panel_Brightness = new System.Windows.Forms.Panel();
            this.pictureBox_ImageLocation = new System.Windows.Forms.PictureBox();
            this.panel_Rotation = new System.Windows.Forms.Panel();
            this.label_RotationDegrees = new System.Windows.Forms.Label();
            this.label_Rotation = new System.Windows.Forms.Label();
            this.button_Orientation = new System.Windows.Forms.Button();
            this.panel_Brightness.SuspendLayout();
            ((System.ComponentModel.ISupportInitialize)(this.pictureBox_ImageLocation)).BeginInit();
            this.panel_Rotation.SuspendLayout();
            this.SuspendLayout();
            // 
            // label_Zoom
            // 
            resources.ApplyResources(this.label_Zoom, "label_Zoom");
            this.label_Zoom.ForeColor = System.Drawing.Color.FromArgb(((int)(((byte)(36)))), ((int)(((byte)(109)))), ((int)(((byte)(183)))));
            this.label_Zoom.Name = "label_Zoom";
            // 
            // button_ZoomIn
            // 
            resources.ApplyResources(this.button_ZoomIn, "button_ZoomIn");
            this.button_ZoomIn.BackColor = System.Drawing.Color.Transparent;
            this.button_ZoomIn.FlatAppearance.BorderSize = 0;
            this.button_ZoomIn.Name = "button_ZoomIn";
            this.button_ZoomIn.UseVisualStyleBackColor = false;
            this.button_ZoomIn.Click += new System.EventHandler(this.button_ZoomIn_Click);
            // 
            // button_ZoomOut
            // 
            resources.ApplyResources(this.button_ZoomOut, "button_ZoomOut");
            this.button_ZoomOut.BackColor = System.Drawing.Color.Transparent;
            this.button_ZoomOut.FlatAppearance.BorderSize = 0;
            this.button_ZoomOut.Name = "button_ZoomOut";
            this.button_ZoomOut.UseVisualStyleBackColor = false;
            this.button_ZoomOut.Click += new System.EventHandler(this.button_ZoomOut_Click);
            // 
            // button_Zoom100
            // 
            resources.ApplyResources(this.button_Zoom100, "button_Zoom100");
            this.button_Zoom100.BackColor = System.Drawing.Color.Transparent;
            this.button_Zoom100.FlatAppearance.BorderSize = 0;
            this.button_Zoom100.Name = "button_Zoom100";
            this.button_Zoom100.UseVisualStyleBackColor = false;
            this.button_Zoom100.Click += new System.EventHandler(this.button_Zoom100_Click);
            // 
            // button_DecreaseBrightness
            // 
            this.button_DecreaseBrightness.BackColor = System.Drawing.Color.Transparent;
            this.button_DecreaseBrightness.FlatAppearance.BorderSize = 0;
            resources.ApplyResources(this.button_DecreaseBrightness, "button_DecreaseBrightness");
            this.button_DecreaseBrightness.Name = "button_DecreaseBrightness";
            this.button_DecreaseBrightness.UseVisualStyleBackColor = false;
            this.button_DecreaseBrightness.Click += new System.EventHandler(this.button_DecreaseBrightness_Click);
            // 
            // button_IncreaseBrightness
            // 
            this.button_IncreaseBrightness.BackColor = System.Drawing.Color.Transparent;
            this.button_IncreaseBrightness.FlatAppearance.BorderSize = 0;
            resources.ApplyResources(this.button_IncreaseBrightness, "button_IncreaseBrightness");
            this.button_IncreaseBrightness.Name = "button_IncreaseBrightness";
            this.button_IncreaseBrightness.UseVisualStyleBackColor = false;
            this.button_IncreaseBrightness.Click += new System.EventHandler(this.button_IncreaseBrightness_Click);
            // 
            // label_Brightness
            // 
            resources.ApplyResources(this.label_Brightness, "label_Brightness");
            this.label_Brightness.ForeColor = System.Drawing.Color.FromArgb(((int)(((byte)(36)))), ((int)(((byte)(109)))), ((int)(((byte)(183)))));
            this.label_Brightness.Name = "label_Brightness";
            // 
            // panel_Brightness
            // 
            this.panel_Brightness.Controls.Add(this.label_Brightness);
            this.panel_Brightness.Controls.Add(this.button_DecreaseBrightness);
            this.panel_Brightness.Controls.Add(this.button_IncreaseBrightness);
            resources.ApplyResources(this.panel_Brightness, "panel_Brightness");
            this.panel_Brightness.Name = "panel_Brightness";
            // 
            // pictureBox_ImageLocation
            // 
            resources.ApplyResources(this.pictureBox_ImageLocation, "pictureBox_ImageLocation");
            this.pictureBox_ImageLocation.Name = "pictureBox_ImageLocation";
            this.pictureBox_ImageLocation.TabStop = false;
            this.pictureBox_ImageLocation.Paint += new System.Windows.Forms.PaintEventHandler(this.pictureBox_ImageLocation_Paint);
            this.pictureBox_ImageLocation.MouseDown += new System.Windows.Forms.MouseEventHandler(this.pictureBox_ImageLocation_MouseDown);
            this.pictureBox_ImageLocation.MouseMove += new System.Windows.Forms.MouseEventHandler(this.pictureBox_ImageLocation_MouseMove);
            this.pictureBox_ImageLocation.MouseUp += new System.Windows.Forms.MouseEventHandler(this.pictureBox_ImageLocation_MouseUp);
            // 
            // panel_Rotation
            // 
            this.panel_Rotation.Controls.Add(this.label_RotationDegrees);
            this.panel_Rotation.Controls.Add(this.label_Rotation);
            this.panel_Rotation.Controls.Add(this.button_Orientation);
            resources.ApplyResources(this.panel_Rotation, "panel_Rotation");
            this.panel_Rotation.Name = "panel_Rotation";
            // 
            // label_RotationDegrees
            // 
            resources.ApplyResources(this.label_RotationDegrees, "label_RotationDegrees");
            this.label_RotationDegrees.BackColor = System.Drawing.Color.Transparent;
            this.label_RotationDegrees.ForeColor = System.Drawing.Color.FromArgb(((int)(((byte)(90)))), ((int)(((byte)(90)))), ((int)(((byte)(90)))));
            this.label_RotationDegrees.Name = "label_RotationDegrees";
            // 
            // label_Rotation
            // 
            resources.ApplyResources(this.label_Rotation, "label_Rotation");
            this.label_Rotation.ForeColor = System.Drawing.Color.FromArgb(((int)(((byte)(36)))), ((int)(((byte)(109)))), ((int)(((byte)(183)))));
            this.label_Rotation.Name = "label_Rotation";
            // 
            // button_Orientation
            // 
            this.button_Orientation.BackColor = System.Drawing.Color.Transparent;
            this.button_Orientation.FlatAppearance.BorderSize = 0;
            resources.ApplyResources(this.button_Orientation, "button_Orientation");
            this.button_Orientation.Image = global::TubeForms.Properties.Resources.butTurnImage;
            this.button_Orientation.Name = "button_Orientation";
            this.button_Orientation.UseVisualStyleBackColor = false;
            this.button_Orientation.Click += new System.EventHandler(this.button_Orientation_Click);
            // 
            // nqTraverseImageAdjust
            // 
            resources.ApplyResources(this, "$this");
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
            this.BackColor = System.Drawing.Color.White;
            this.Controls.Add(this.panel_Rotation);
            this.Controls.Add(this.pictureBox_ImageLocation);
            this.Controls.Add(this.panel_Brightness);
            this.Controls.Add(this.button_Zoom100);
            this.Controls.Add(this.button_ZoomOut);
            this.Controls.Add(this.button_ZoomIn);
            this.Controls.Add(this.label_Zoom);
            this.Name = "nqTraverseImageAdjust";
            this.Load += new System.EventHandler(this.nqTraverseImageAdjust_Load);
            this.Controls.SetChildIndex(this.label_Zoom, 0);
            this.Controls.SetChildIndex(this.button_ZoomIn, 0);
            this.Controls.SetChildIndex(this.button_ZoomOut, 0);
            this.Controls.SetChildIndex(this.button_Zoom100, 0);
            this.Controls.SetChildIndex(this.panel_Brightness, 0);
            this.Controls.SetChildIndex(this.pictureBox_ImageLocation, 0);
            this.Controls.SetChildIndex(this.panel_Rotation, 0);
            this.panel_Brightness.ResumeLayout(false);
            this.panel_Brightness.PerformLayout();
            ((System.ComponentModel.ISupportInitialize)(this.pictureBox_ImageLocation)).EndInit();
            this.panel_Rotation.ResumeLayout(false);
            this.panel_Rotation.PerformLayout();
            this.ResumeLayout(false);
            this.PerformLayout();

        }

        #endregion

        private System.Drawing.Rectangle AreaOfInterest;
        internal System.Windows.Forms.Label label_Zoom;
        private System.Windows.Forms.Button button_ZoomIn;
        private System.Windows.Forms.Button button_ZoomOut;
        private System.Windows.Forms.Button button_Zoom100;
        private System.Windows.Forms.Button button_DecreaseBrightness;
        private System.Windows.Forms.Button button_IncreaseBrightness;
        internal System.Windows.Forms.Label label_Brightness;
        private System.Windows.Forms.Panel panel_Brightness;
        private System.Windows.Forms.PictureBox pictureBox_ImageLocation;
        private System.Windows.Forms.Panel panel_Rotation;
        internal System.Windows.Forms.Label label_Rotation;
        private System.Windows.Forms.Button button_Orientation;
        public System.Windows.Forms.Label label_RotationDegrees;
    }
}
