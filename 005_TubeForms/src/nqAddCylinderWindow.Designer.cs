namespace TubeForms
{
    partial class nqAddCylinderWindow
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
            System.ComponentModel.ComponentResourceManager resources = new System.ComponentModel.ComponentResourceManager(typeof(nqAddCylinderWindow));
            this.textBox_Cylinder = new System.Windows.Forms.TextBox();
            this.label_Cylinder = new System.Windows.Forms.Label();
            this.textBox_UserEnteredLength = new System.Windows.Forms.TextBox();
            this.label_UserEnteredLength = new System.Windows.Forms.Label();
            this.button_Cancel = new System.Windows.Forms.Button();
            this.button_OK = new System.Windows.Forms.Button();
            this.butUnitSelect = new System.Windows.Forms.Button();
            this.SuspendLayout();

            // textBox_Cylinder
            resources.ApplyResources(this.textBox_Cylinder, "textBox_Cylinder");
            this.textBox_Cylinder.BackColor = System.Drawing.Color.White;
            this.textBox_Cylinder.BorderStyle = System.Windows.Forms.BorderStyle.FixedSingle;
            this.textBox_Cylinder.Cursor = System.Windows.Forms.Cursors.Hand;
            this.textBox_Cylinder.Name = "textBox_Cylinder";
            this.textBox_Cylinder.ReadOnly = true;

            this.textBox_Cylinder.Click += new System.EventHandler(this.textBox_Cylinder_Click);

            // label_Cylinder
            resources.ApplyResources(this.label_Cylinder, "label_Cylinder");
            this.label_Cylinder.BackColor = System.Drawing.Color.Transparent;
            this.label_Cylinder.ForeColor = System.Drawing.Color.FromArgb(36,109,183);
            this.label_Cylinder.Name = "label_Cylinder";

            // textBox_UserEnteredLength
            resources.ApplyResources(this.textBox_UserEnteredLength, "textBox_UserEnteredLength");
            this.textBox_UserEnteredLength.BackColor = System.Drawing.Color.White;
            this.textBox_UserEnteredLength.BorderStyle = System.Windows.Forms.BorderStyle.FixedSingle;
            this.textBox_UserEnteredLength.Cursor = System.Windows.Forms.Cursors.Hand;
            this.textBox_UserEnteredLength.Name = "textBox_UserEnteredLength";
            this.textBox_UserEnteredLength.ReadOnly = true;

            this.textBox_UserEnteredLength.Click += new System.EventHandler(this.textBox_UserEnteredLength_Click);

            // label_UserEnteredLength
            resources.ApplyResources(this.label_UserEnteredLength, "label_UserEnteredLength");
            this.label_UserEnteredLength.BackColor = System.Drawing.Color.Transparent;
            this.label_UserEnteredLength.ForeColor = System.Drawing.Color.FromArgb(36,109,183);
            this.label_UserEnteredLength.Name = "label_UserEnteredLength";

            // button_Cancel
            resources.ApplyResources(this.button_Cancel, "button_Cancel");
            this.button_Cancel.BackColor = System.Drawing.Color.Transparent;
            this.button_Cancel.Cursor = System.Windows.Forms.Cursors.Hand;
            this.button_Cancel.DialogResult = System.Windows.Forms.DialogResult.Cancel;
            this.button_Cancel.Name = "button_Cancel";
            this.button_Cancel.UseVisualStyleBackColor = false;
            this.button_Cancel.FlatAppearance.BorderSize = 0;

            // button_OK
            resources.ApplyResources(this.button_OK, "button_OK");
            this.button_OK.BackColor = System.Drawing.Color.Transparent;
            this.button_OK.Cursor = System.Windows.Forms.Cursors.Hand;
            this.button_OK.Name = "button_OK";
            this.button_OK.UseVisualStyleBackColor = false;
            this.button_OK.FlatAppearance.BorderSize = 0;

            this.button_OK.Click += new System.EventHandler(this.button_OK_Click);

            // butUnitSelect
            this.butUnitSelect.BackColor = System.Drawing.Color.Transparent;
            this.butUnitSelect.Cursor = System.Windows.Forms.Cursors.Hand;
            this.butUnitSelect.FlatAppearance.BorderSize = 0;
            resources.ApplyResources(this.butUnitSelect, "butUnitSelect");
            this.butUnitSelect.ForeColor = System.Drawing.Color.FromArgb(90, 90, 90);
            this.butUnitSelect.Name = "butUnitSelect";
            this.butUnitSelect.UseVisualStyleBackColor = false;

            this.butUnitSelect.Click += new System.EventHandler(this.butUnitSelect_Click);

            // nqAddCylinderWindow
            resources.ApplyResources(this, "$this");
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
            this.CancelButton = this.button_Cancel;
            this.BackColor = System.Drawing.Color.White;
            this.ControlBox = false;
            this.Controls.Add(this.butUnitSelect);
            this.Controls.Add(this.textBox_UserEnteredLength);
            this.Controls.Add(this.label_UserEnteredLength);
            this.Controls.Add(this.textBox_Cylinder);
            this.Controls.Add(this.label_Cylinder);
            this.Controls.Add(this.button_Cancel);
            this.Controls.Add(this.button_OK);
            this.FormBorderStyle = System.Windows.Forms.FormBorderStyle.FixedToolWindow;
            this.Name = "nqAddCylinderWindow";
            this.Load += new System.EventHandler(this.nqAddCylinderWindow_Load);
            this.Shown += new System.EventHandler(this.nqAddCylinderWindow_Shown);
            this.ResumeLayout(false);
            this.PerformLayout();
        }
        #endregion

        private System.Windows.Forms.Button button_Cancel;
        private System.Windows.Forms.Button button_OK;
        private System.Windows.Forms.TextBox textBox_Cylinder;
        private System.Windows.Forms.Label label_Cylinder;
        private System.Windows.Forms.TextBox textBox_UserEnteredLength;
        private System.Windows.Forms.Label label_UserEnteredLength;
        internal System.Windows.Forms.Button butUnitSelect;
    }

}
