/*
 * Modal dialog asking the user to confirm a settings update. The upgrade button closes it with OK
 * and the cancel button with Cancel. SetInfoTexts fills the title template with the current
 * settings version and the program version, and it chooses the texts by whether an article is
 * being loaded. The Shown handler then adds the configuration path to the title.
 */
using System;
using System.ComponentModel;
using System.Drawing;
using System.Windows.Forms;
using TubeResources;
using TubeSystem;

namespace TubeUpdate
{
    internal class IncompatibleForm : Form
    {
        private IContainer components;

        private Label labelIncompatibility;

        private Button buttonUpgrade;

        private Label labelBackup;

        private Button buttonCancel;

        private Label labelVersion;

        internal IncompatibleForm(CompatibilityInfo info)
        {
            InitializeComponent();
            SetInfoTexts(info);
        }

        private void SetInfoTexts(CompatibilityInfo info)
        {
            string text = Text;
            // The title set in InitializeComponent holds {0} and {1} placeholders, so this must
            // run after InitializeComponent and only once.
            text = string.Format(text, info.VersionCurrent, nqTubeScanVersion.TubeScanVersion);
            Text = text;
            // When an article is loaded, cancelling leads back to the program rather than the
            // desktop, so the button text changes to match.
            if (info.LoadingArticle)
            {
                labelIncompatibility.Text = TubeResources.UserMessages.SETTINGS_LOADED_INCOMPATIBLE;
                buttonCancel.Text = "CANCEL - RETURN TO TUBESCAN";
            }
            else
            {
                labelIncompatibility.Text = TubeResources.UserMessages.SETTINGS_CURRENT_INCOMPATIBLE;
            }

            labelVersion.Text = string.Format(TubeResources.UserMessages.SETTINGS_UPDATE_VERSION, info.VersionCurrent, nqTubeScanVersion.TubeScanVersion);
            labelBackup.Text = TubeResources.UserMessages.SETTINGS_UPDATE_BACKUP;
        }

        private void TubeUpdateForm_Shown(object sender, EventArgs e)
        {
            // This runs on the Shown event, after the formatted title is set, and the path is
            // appended on each showing.
            Text = Text + string.Format("     [{0}]", nqDirectory.pathNycamConfig);
        }

        protected override void Dispose(bool disposing)
        {
            if (disposing && components != null)
            {
                components.Dispose();
            }

            base.Dispose(disposing);
        }

        private void InitializeComponent()
        {
            System.ComponentModel.ComponentResourceManager resources = new System.ComponentModel.ComponentResourceManager(typeof(TubeUpdate.IncompatibleForm));
            this.labelIncompatibility = new System.Windows.Forms.Label();
            this.buttonUpgrade = new System.Windows.Forms.Button();
            this.labelBackup = new System.Windows.Forms.Label();
            this.buttonCancel = new System.Windows.Forms.Button();
            this.labelVersion = new System.Windows.Forms.Label();
            this.SuspendLayout();
            // 
            // labelIncompatibility
            // 
            this.labelIncompatibility.AutoSize = true;
            this.labelIncompatibility.Font = new System.Drawing.Font("Microsoft Sans Serif", 12F, System.Drawing.FontStyle.Bold, System.Drawing.GraphicsUnit.Point, ((byte)(0)));
            this.labelIncompatibility.Location = new System.Drawing.Point(22, 19);
            this.labelIncompatibility.Name = "labelIncompatibility";
            this.labelIncompatibility.Size = new System.Drawing.Size(408, 20);
            this.labelIncompatibility.TabIndex = 0;
            this.labelIncompatibility.Text = "You are about to update your system setting files.";
            // 
            // buttonUpgrade
            // 
            this.buttonUpgrade.BackColor = System.Drawing.SystemColors.Control;
            this.buttonUpgrade.DialogResult = System.Windows.Forms.DialogResult.OK;
            this.buttonUpgrade.Font = new System.Drawing.Font("Microsoft Sans Serif", 12F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((byte)(0)));
            this.buttonUpgrade.Location = new System.Drawing.Point(482, 123);
            this.buttonUpgrade.Name = "buttonUpgrade";
            this.buttonUpgrade.Size = new System.Drawing.Size(454, 44);
            this.buttonUpgrade.TabIndex = 1;
            this.buttonUpgrade.Text = "CONFIRM AND ACCEPT - START UPDATE PROCESS";
            this.buttonUpgrade.UseVisualStyleBackColor = false;
            // 
            // labelBackup
            // 
            this.labelBackup.AutoSize = true;
            this.labelBackup.Font = new System.Drawing.Font("Microsoft Sans Serif", 12F, System.Drawing.FontStyle.Bold, System.Drawing.GraphicsUnit.Point, ((byte)(0)));
            this.labelBackup.ForeColor = System.Drawing.Color.Firebrick;
            this.labelBackup.Location = new System.Drawing.Point(22, 93);
            this.labelBackup.Name = "labelBackup";
            this.labelBackup.Size = new System.Drawing.Size(685, 20);
            this.labelBackup.TabIndex = 2;
            this.labelBackup.Text = "Notice: Setting files have not automatically been backed up to your backup direct" +
    "ory!";
            // 
            // buttonCancel
            // 
            this.buttonCancel.BackColor = System.Drawing.SystemColors.Control;
            this.buttonCancel.DialogResult = System.Windows.Forms.DialogResult.Cancel;
            this.buttonCancel.Font = new System.Drawing.Font("Microsoft Sans Serif", 12F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((byte)(0)));
            this.buttonCancel.Location = new System.Drawing.Point(22, 123);
            this.buttonCancel.Name = "buttonCancel";
            this.buttonCancel.Size = new System.Drawing.Size(454, 44);
            this.buttonCancel.TabIndex = 3;
            this.buttonCancel.Text = "CANCEL UPDATE - RETURN TO DESKTOP";
            this.buttonCancel.UseVisualStyleBackColor = false;
            // 
            // labelVersion
            // 
            this.labelVersion.AutoSize = true;
            this.labelVersion.Font = new System.Drawing.Font("Microsoft Sans Serif", 12F, System.Drawing.FontStyle.Bold, System.Drawing.GraphicsUnit.Point, ((byte)(0)));
            this.labelVersion.Location = new System.Drawing.Point(22, 45);
            this.labelVersion.Name = "labelVersion";
            this.labelVersion.Size = new System.Drawing.Size(914, 40);
            this.labelVersion.TabIndex = 4;
            this.labelVersion.Text = resources.GetString("labelVersion.Text");
            // 
            // IncompatibleForm
            // 
            this.AutoScaleDimensions = new System.Drawing.SizeF(6F, 13F);
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
            this.ClientSize = new System.Drawing.Size(959, 178);
            this.Controls.Add(this.labelVersion);
            this.Controls.Add(this.buttonCancel);
            this.Controls.Add(this.labelBackup);
            this.Controls.Add(this.buttonUpgrade);
            this.Controls.Add(this.labelIncompatibility);
            this.Name = "IncompatibleForm";
            this.StartPosition = System.Windows.Forms.FormStartPosition.CenterScreen;
            this.Text = "TubeScan Update from Version {0} to Version {1}";
            this.Shown += new System.EventHandler(this.TubeUpdateForm_Shown);
            this.ResumeLayout(false);
            this.PerformLayout();

        }
    }
}
