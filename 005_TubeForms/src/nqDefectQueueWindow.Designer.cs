namespace TubeForms
{
    partial class nqDefectQueueWindow
    {
        /// <summary>
        /// Required designer variable.
        /// </summary>
        private System.ComponentModel.IContainer components = null;

        /// <summary>
        /// Clean up any resources being used.
        /// </summary>
        /// <param name="disposing">true if managed resources should be disposed; otherwise, false.</param>
        protected override void Dispose(bool disposing)
        {
            if (disposing && (components != null))
            {
                components.Dispose();
            }
            base.Dispose(disposing);
        }

        #region Windows Form Designer generated code

        /// <summary>
        /// Required method for Designer support - do not modify
        /// the contents of this method with the code editor.
        /// </summary>
        private void InitializeComponent()
        {
            System.ComponentModel.ComponentResourceManager resources = new System.ComponentModel.ComponentResourceManager(typeof(nqDefectQueueWindow));
            this.listBox_DefectQueue = new TubeControls.nqCustomListBox();
            this.button_NumberOfDefects = new System.Windows.Forms.Button();
            this.label_Distance = new System.Windows.Forms.Label();
            this.SuspendLayout();
            // 
            // listBox_DefectQueue
            // 
            resources.ApplyResources(this.listBox_DefectQueue, "listBox_DefectQueue");
            this.listBox_DefectQueue.FormattingEnabled = true;
            this.listBox_DefectQueue.HorizontalExtent = 0;
            this.listBox_DefectQueue.IntegralHeight = true;
            this.listBox_DefectQueue.ItemHeight = 46;
            this.listBox_DefectQueue.Name = "listBox_DefectQueue";
            this.listBox_DefectQueue.SelectedIndex = -1;
            this.listBox_DefectQueue.SelectedItem = null;
            this.listBox_DefectQueue.TopIndex = 0;
            this.listBox_DefectQueue.SelectedIndexChanged += new System.EventHandler(this.listBox_DefectQueue_SelectedIndexChanged);
            // 
            // button_NumberOfDefects
            // 
            resources.ApplyResources(this.button_NumberOfDefects, "button_NumberOfDefects");
            this.button_NumberOfDefects.BackColor = System.Drawing.Color.Transparent;
            this.button_NumberOfDefects.Cursor = System.Windows.Forms.Cursors.Hand;
            this.button_NumberOfDefects.FlatAppearance.BorderSize = 0;
            this.button_NumberOfDefects.ForeColor = System.Drawing.Color.FromArgb(((int)(((byte)(90)))), ((int)(((byte)(90)))), ((int)(((byte)(90)))));
            this.button_NumberOfDefects.Name = "button_NumberOfDefects";
            this.button_NumberOfDefects.UseVisualStyleBackColor = false;
            this.button_NumberOfDefects.Click += new System.EventHandler(this.button_NumberOfDefects_Click);
            // 
            // label_Distance
            // 
            resources.ApplyResources(this.label_Distance, "label_Distance");
            this.label_Distance.BackColor = System.Drawing.Color.Transparent;
            this.label_Distance.ForeColor = System.Drawing.Color.FromArgb(((int)(((byte)(36)))), ((int)(((byte)(109)))), ((int)(((byte)(183)))));
            this.label_Distance.Name = "label_Distance";
            // 
            // nqDefectQueueWindow
            // 
            resources.ApplyResources(this, "$this");
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
            this.BackColor = System.Drawing.Color.White;
            this.Controls.Add(this.label_Distance);
            this.Controls.Add(this.button_NumberOfDefects);
            this.Controls.Add(this.listBox_DefectQueue);
            this.Name = "nqDefectQueueWindow";
            this.TopMost = true;
            this.Controls.SetChildIndex(this.listBox_DefectQueue, 0);
            this.Controls.SetChildIndex(this.button_NumberOfDefects, 0);
            this.Controls.SetChildIndex(this.label_Distance, 0);
            this.ResumeLayout(false);
            this.PerformLayout();

        }

        #endregion

        private TubeControls.nqCustomListBox listBox_DefectQueue;
        private System.Windows.Forms.Label label_Distance;
        private System.Windows.Forms.Button button_NumberOfDefects;
    }
}
