using System;
using System.Reflection;
using AuxiliaryFunctions.IO;
using System.Windows.Forms;
using JalbeNix.ServiceRegistry;
using JalbeNix.ServiceRegistry.ServiceContracts;
using NLog;
using TubeControls;
using TubeResources;
using TubeSystem;

namespace Brilato.Core.Services
{
    /// <summary>
    /// Changes of the running program that windows ask for.
    /// </summary>
    public class ApplicationService : IApplicationService, IService
    {
        private static Logger log = LogManager.GetCurrentClassLogger();

        public ApplicationService()
        {
            this.Register();
        }

        public ServiceType ServiceType => ServiceType.Application;

        /// <summary>
        /// The scan mode chosen is the key of the combo box's entry (or the entry itself). It is
        /// not changed while the production runs, when it is the one in use already, or when the
        /// operator does not confirm it; the combo box then shows the one in use again.
        /// </summary>
        public bool ChangeScanMode(IWin32Window owner, ComboBox scanModeComboBox, EventHandler selectedIndexChanged)
        {
            var scanModes = ServiceExtensions.Settings?[SettingsType.ScanModeInspection] as ScanModeInspectionSettings;
            string chosen = (scanModeComboBox as nqComboBox)?.SelectedKey ?? scanModeComboBox?.SelectedItem?.ToString();
            if (scanModes == null || string.IsNullOrEmpty(chosen) ||
                string.Equals(chosen, scanModes.SelectedSettingsKey, StringComparison.OrdinalIgnoreCase))
            {
                return false;
            }

            bool confirmed = !GD.Production.State.IsInProduction &&
                MessageBox.Show(owner, string.Format(UserMessages.QUERY_CHANGE_SCAN_MODE, scanModeComboBox.Text), Application.ProductName, MessageBoxButtons.YesNo) == DialogResult.Yes;
            if (confirmed)
            {
                scanModes.SelectedSettingsKey = chosen;
                confirmed = string.Equals(chosen, scanModes.SelectedSettingsKey, StringComparison.OrdinalIgnoreCase);
            }

            if (!confirmed)
            {
                if (scanModeComboBox is nqComboBox keyed)
                {
                    VisualHelper.SetSelectedKeyProgrammatically(keyed, selectedIndexChanged, scanModes.SelectedSettingsKey);
                }
                return false;
            }

            log.Info("Scan mode changed to {0}", scanModes.SelectedSettingsKey);
            return true;
        }

        /// <summary>
        /// The path names properties of the machine's system settings (GD.SystemSettings), one
        /// per part, the case ignored; a path that names none is logged and sets nothing. The
        /// system settings are then written to the configuration folder.
        /// </summary>
        public void SetSettingValueAndSaveMachineSettings<T>(string settingPath, T value)
        {
            object target = GD.SystemSettings;
            string[] names = settingPath.Split('.');
            for (int i = 0; i < names.Length; i++)
            {
                PropertyInfo property = target?.GetType().GetProperty(names[i], BindingFlags.Public | BindingFlags.Instance | BindingFlags.IgnoreCase);
                if (property == null)
                {
                    log.Warn("No machine setting {0}", settingPath);
                    break;
                }
                if (i == names.Length - 1)
                {
                    property.SetValue(target, value);
                }
                else
                {
                    target = property.GetValue(target);
                }
            }
            GD.SaveAllSettings(Directories.PathConfig, nqDirectory.noJob_subdir);
        }

        /// <summary>
        /// The operator chooses backup or restore, then the folder. A backup writes the settings
        /// into it (IStorageService.Backup); a restore loads them from it as from a configuration
        /// folder (without a job).
        /// </summary>
        public void ShowSettingsBackupRestoreWindow()
        {
            var storage = ServiceExtensions.Services?[ServiceType.Storage] as IStorageService;
            DialogResult choice = MessageBox.Show("Yes: back the settings up into a folder.\nNo: restore the settings from a folder.",
                "Settings backup and restore", MessageBoxButtons.YesNoCancel);
            if (storage == null || choice == DialogResult.Cancel)
            {
                return;
            }

            using (var dialog = new FolderBrowserDialog())
            {
                if (dialog.ShowDialog() != DialogResult.OK)
                {
                    return;
                }

                if (choice == DialogResult.Yes)
                {
                    storage.Backup(dialog.SelectedPath, nqDirectory.noJob_subdir, null);
                }
                else
                {
                    log.Info("Restoring the settings from {0}", dialog.SelectedPath);
                    GD.SystemProvider.RaiseLoadJobEvent(dialog.SelectedPath, nqDirectory.noJob_subdir);
                }
            }
        }
    }
}
