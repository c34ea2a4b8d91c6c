/*
 * Binds this settings window's checkboxes and rewind-handling combo box to several settings
 * objects, looked up by type through the shared Settings and Services lookups. Each time the
 * window is activated, it shows or hides options according to license features and then loads
 * current values into the controls. Each load call is passed the control's own change handler. In
 * the other direction, every CheckedChanged or SelectedIndexChanged handler writes the control's
 * state straight back to its setting. A PropertyChanged subscription keeps the combo box in step
 * when RewindHandling is changed elsewhere, and the return button only hides the window.
 */
using Brilato.Core;
using Brilato.Licensing;
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Windows;
using System.Windows.Forms;

using TubeContracts.Configuration;
using JalbeNix.ServiceRegistry.ServiceContracts;

using TubeControls;
using TubeResources;

using JalbeNix.ServiceRegistry;
using static JalbeNix.ServiceRegistry.ServiceExtensions;

using TubeWpfControls;

namespace TubeForms
{
    public partial class nqDefectCountWindow : Form
    {
        public nqDefectCountWindow()
        {
            InitializeComponent();

            // The handler is attached to the object that this lookup returns at construction time.
            IOControlSettings.PropertyChanged += IOControlSettingsChanged;

            // Items are enum names stored as strings, because
            // cbxRewindHandling_SelectedIndexChanged turns the selected text back into a
            // RewindHandling with Enum.Parse. The list holds two entries, or three when the
            // Rewinder license feature is enabled.
            var rewindItems = new List<string>(){
                RewindHandling.RewindOut.ToString(),
                RewindHandling.RewindIn.ToString()
            };

            if (s_licenseService.IsLicenseFeatureEnabled(Licenses.Rewinder))
            {
                rewindItems.Add(RewindHandling.AutomaticRewinderDetection.ToString());
            }

            cbxRewindHandling.SetDataSourceProgrammatically(cbxRewindHandling_SelectedIndexChanged, rewindItems);
        }

        /// <summary>
        /// This field is fetched once, when the form is created, and kept. The properties below
        /// query Settings again on every access.
        /// </summary>
        private IDefectQueueSettings m_DefectQueueSettings = Settings[SettingsType.DefectQueueSettings] as IDefectQueueSettings;
        private IRollCounterSettings m_RollCounterSettings { get { return Settings[SettingsType.RollCounterSettings] as IRollCounterSettings; } }

        private IRollMapSettings m_RollMapSettings { get { return Settings[SettingsType.RollMapSettings] as IRollMapSettings; } }

        private IIOControlSettings IOControlSettings { get { return Settings[SettingsType.IOControlSettings] as IIOControlSettings; } }

        /// <summary>
        /// Each access builds a new DefectControlAdvancedView, so every click of the signal-output
        /// button opens a fresh dialog.
        /// </summary>
        private DefectControlAdvancedView m_DefectControlAdvancedView { get { return new DefectControlAdvancedView(); } }

        private static ILicenseService s_licenseService
        {
            get
            {
                return Services[ServiceType.LicenseService] as ILicenseService;
            }
        }

        /// <summary>
        /// Reaches the IO control settings through the settings service taken from Services.
        /// IOControlSettings above asks Settings directly for the same SettingsType.
        /// </summary>
        private static IIOControlSettings s_ioControlSettings
        {
            get
            {
                return (Services[ServiceType.SettingsService] as ISettingsService)[SettingsType.IOControlSettings] as IIOControlSettings;
            }
        }

        private static SnapshotRecordingSettings SnapshotRecordingSettings { get { return Settings[SettingsType.SnapshotRecordingSettings] as SnapshotRecordingSettings; } }
        private static IHotFolderExtensionSettings HotFolderExtensionSettings
        {
            get
            {
                return Settings[SettingsType.HotFolderExtensionSettings] as IHotFolderExtensionSettings;
            }
        }

        /// <summary>
        /// Only a RewindHandling change is mirrored into the combo box; every other property name
        /// is ignored. Setting SelectedItem can raise cbxRewindHandling_SelectedIndexChanged, which
        /// writes the same value back.
        /// </summary>
        private void IOControlSettingsChanged(object sender, PropertyChangedEventArgs e)
        {
            if (e.PropertyName == nameof(IIOControlSettings.RewindHandling))
            {
                cbxRewindHandling.SelectedItem = IOControlSettings.RewindHandling.ToString();
            }
        }

        /// <summary>
        /// Hides instead of closing, so this instance and its settings subscription stay alive and
        /// can be shown again.
        /// </summary>
        private void butRetMain_Click(object sender, EventArgs e)
        {
            this.Hide();
        }

        /// <summary>
        /// Runs on every activation, so license visibility and checkbox states reflect settings
        /// changed while the window was hidden.
        /// </summary>
        private void nqDefectCountWindow_Activated(object sender, EventArgs e)
        {
            nqCheckBox_UseDynamicRollMap.Visible = s_licenseService.IsDynamicRollmapEnabled();
            
            nqCheckBox_ShowDefectQueue.Visible = s_licenseService.IsLicenseFeatureEnabled(Licenses.DefectQueue);

            nqCheckBox_UseSnapshotRecording.Visible = s_licenseService.IsLicenseFeatureEnabled(Licenses.SnapshotRecording);

            nqCheckBox_UseSnapshotRecording.SetCheckProgrammatically(nqCheckBox_UseSnapshotRecording_CheckedChanged, SnapshotRecordingSettings.SnapshotRecordingActivated);

            nqCheckBox_EnableOutputSignals.SetCheckProgrammatically(nqCheckBox_EnableOutputSignals_CheckedChanged, s_ioControlSettings.OutputSignalsEnabled);

            nqCheckBox_ShowGoodCounter.SetCheckProgrammatically(nqCheckBox_ShowGoodCounter_CheckedChanged, m_RollCounterSettings.CountGood);

            nqCheckBox_CountLabelsAsBadWhenInspectionIsOff.SetCheckProgrammatically(nqCheckBox_CountLabelsAsBadWhenInspectionIsOff_CheckedChanged, m_RollCounterSettings.CountNotInspectedAsDefect);

            nqCheckBox_UseDynamicRollMap.SetCheckProgrammatically(nqCheckBox_UseDynamicRollMap_CheckedChanged, m_RollMapSettings.UseDynamicRollMap);

            nqCheckBox_ShowDefectQueue.SetCheckProgrammatically(nqCheckBox_ShowDefectQueue_CheckedChanged, m_DefectQueueSettings.Show);

            cbxRewindHandling.SetSelectedKeyProgrammatically(cbxRewindHandling_SelectedIndexChanged, IOControlSettings.RewindHandling.ToString());

            // When HotFolderExtensionSettings is null, the synchronize option is hidden. Otherwise
            // it is shown only when the instance runs as master.
            if (HotFolderExtensionSettings != null)
            {

                cbxSynchronizeClients.Visible = HotFolderExtensionSettings.RunAsMaster;
                cbxSynchronizeClients.SetCheckProgrammatically(cbxSynchronizeClients_CheckedChanged, HotFolderExtensionSettings.SynchronizeClients);
            }
            else
            {
                cbxSynchronizeClients.Visible = false;
            }

            // CanFocus is false when the form is not visible or not enabled. In that case it is
            // moved behind other windows.
            if (!CanFocus)
            {
                SendToBack();
            }
        }

        /// <summary>
        /// Settings are looked up again here, so the null check is repeated instead of relying on
        /// the check made in the activation handler.
        /// </summary>
        private void cbxSynchronizeClients_CheckedChanged(object sender, EventArgs e)
        {
            if (HotFolderExtensionSettings != null)
                HotFolderExtensionSettings.SynchronizeClients = cbxSynchronizeClients.Checked;
        }

        private void nqCheckBox_UseDynamicRollMap_CheckedChanged(object sender, EventArgs e)
        {
            m_RollMapSettings.UseDynamicRollMap = nqCheckBox_UseDynamicRollMap.Checked;
        }

        private void nqCheckBox_ShowDefectQueue_CheckedChanged(object sender, EventArgs e)
        {
            m_DefectQueueSettings.Show = nqCheckBox_ShowDefectQueue.Checked;
        }

        private void nqCheckBox_CountLabelsAsBadWhenInspectionIsOff_CheckedChanged(object sender, EventArgs e)
        {
            m_RollCounterSettings.CountNotInspectedAsDefect = nqCheckBox_CountLabelsAsBadWhenInspectionIsOff.Checked;
        }

        private void nqCheckBox_ShowGoodCounter_CheckedChanged(object sender, EventArgs e)
        {
            m_RollCounterSettings.CountGood = nqCheckBox_ShowGoodCounter.Checked;
        }

        private void nqCheckBox_EnableOutputSignals_CheckedChanged(object sender, EventArgs e)
        {
            s_ioControlSettings.OutputSignalsEnabled = nqCheckBox_EnableOutputSignals.Checked;
        }

        private void nqCheckBox_UseSnapshotRecording_CheckedChanged(object sender, EventArgs e)
        {
            SnapshotRecordingSettings.SnapshotRecordingActivated = nqCheckBox_UseSnapshotRecording.Checked;
        }

        private void buttonSignalOutputTypes_Click(object sender, EventArgs e)
        {
            m_DefectControlAdvancedView.ShowDialog();
        }

        private void cbxRewindHandling_SelectedIndexChanged(object sender, EventArgs e)
        {
            // Expects a selected item whose text is one of the enum names added in the
            // constructor. The parsed value is written through s_ioControlSettings.
            RewindHandling handling = (RewindHandling)Enum.Parse(typeof(RewindHandling), cbxRewindHandling.SelectedItem.ToString());
            s_ioControlSettings.RewindHandling = handling;
        }
    }
}
