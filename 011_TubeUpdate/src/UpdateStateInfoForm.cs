/*
 * Modal result dialog shown after updates are applied, or straight away when the settings state is
 * Unknown. The constructor picks the message from State and writes a log line for each case. Its
 * texts are formatted with the pre-update version and the program version, and the Shown handler
 * adds the configuration path to the title.
 */
using NLog;
using System;
using System.ComponentModel;
using System.Drawing;
using System.Windows.Forms;
using TubeResources;
using TubeSystem;

namespace TubeUpdate
{
    internal class UpdateStateInfoForm : Form
    {
        private static Logger log = LogManager.GetCurrentClassLogger();

        private IContainer components = null;

        private Button buttonUpgrade;

        private Label labelInfo;

        internal UpdateStateInfoForm(CompatibilityInfo info)
        {
            InitializeComponent();
            // Runs after InitializeComponent so that labelInfo exists to write to.
            switch (info.State)
            {
                case SettingsCompatibilityState.Compatible:
                    Success(info);
                    break;
                case SettingsCompatibilityState.Incompatible:
                    Failed(info);
                    break;
                // Unknown and Ignore both land here and are reported as corrupted, with an error
                // logged.
                default:
                    UnknownOrCorruptedState(info);
                    break;
            }
        }

        private void UnknownOrCorruptedState(CompatibilityInfo info)
        {
            labelInfo.Text = GetFormattedText(TubeResources.UserMessages.SETTINGS_UPDATE_CORRUPTED, info);
            // The log line uses VersionCurrent, while the label text formats VersionInitially.
            log.Error($"Failed to update configuration files from version {info.VersionCurrent} to version {nqTubeScanVersion.TubeScanVersion}.");
        }

        private void Success(CompatibilityInfo info)
        {
            string formattedText = GetFormattedText(TubeResources.UserMessages.SETTINGS_UPDATE_SUCCESS, info);
            log.Info($"TubeUpdate: {formattedText}");
            labelInfo.Text = formattedText;
        }

        private void Failed(CompatibilityInfo info)
        {
            log.Error($"Failed to update configuration files from version {info.VersionCurrent} to version {nqTubeScanVersion.TubeScanVersion}.");
            labelInfo.Text = GetFormattedText(TubeResources.UserMessages.SETTINGS_UPDATE_FAILED, info);
        }

        private string GetFormattedText(string userMessage, CompatibilityInfo info)
        {
            // {0} is the version found before any update, and {1} is the running program's
            // version.
            return string.Format(userMessage, info.VersionInitially, nqTubeScanVersion.TubeScanVersion);
        }

        private void TubeUpdateForm_Shown(object sender, EventArgs e)
        {
            // The path is appended when the form is shown, after the label text has been set.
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
            System.ComponentModel.ComponentResourceManager resources = new System.ComponentModel.ComponentResourceManager(typeof(TubeUpdate.UpdateStateInfoForm));
            this.buttonUpgrade = new System.Windows.Forms.Button();
            this.labelInfo = new System.Windows.Forms.Label();
            this.SuspendLayout();
            // 
            // buttonUpgrade
            // 
            this.buttonUpgrade.BackColor = System.Drawing.SystemColors.Control;
            this.buttonUpgrade.DialogResult = System.Windows.Forms.DialogResult.OK;
            this.buttonUpgrade.Font = new System.Drawing.Font("Microsoft Sans Serif", 12F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((byte)(0)));
            this.buttonUpgrade.Location = new System.Drawing.Point(26, 123);
            this.buttonUpgrade.Name = "buttonUpgrade";
            this.buttonUpgrade.Size = new System.Drawing.Size(910, 44);
            this.buttonUpgrade.TabIndex = 1;
            this.buttonUpgrade.Text = "OK";
            this.buttonUpgrade.UseVisualStyleBackColor = false;
            // 
            // labelInfo
            // 
            this.labelInfo.AutoSize = true;
            this.labelInfo.Font = new System.Drawing.Font("Microsoft Sans Serif", 12F, System.Drawing.FontStyle.Bold, System.Drawing.GraphicsUnit.Point, ((byte)(0)));
            this.labelInfo.Location = new System.Drawing.Point(22, 45);
            this.labelInfo.Name = "labelInfo";
            this.labelInfo.Size = new System.Drawing.Size(914, 40);
            this.labelInfo.TabIndex = 4;
            this.labelInfo.Text = resources.GetString("labelInfo.Text");
            // 
            // UpdateStateInfoForm
            // 
            this.AutoScaleDimensions = new System.Drawing.SizeF(6F, 13F);
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
            this.ClientSize = new System.Drawing.Size(959, 178);
            this.Controls.Add(this.labelInfo);
            this.Controls.Add(this.buttonUpgrade);
            this.Name = "UpdateStateInfoForm";
            this.StartPosition = System.Windows.Forms.FormStartPosition.CenterScreen;
            this.Text = "TubeScan Update from Version {0} to Version {1}";
            this.Shown += new System.EventHandler(this.TubeUpdateForm_Shown);
            this.ResumeLayout(false);
            this.PerformLayout();

        }
    }
}
