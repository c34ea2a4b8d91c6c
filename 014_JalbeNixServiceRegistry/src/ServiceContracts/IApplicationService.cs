using System;
using System.Windows.Forms;

namespace JalbeNix.ServiceRegistry.ServiceContracts
{
    /// <summary>
    /// Changes of the running program that windows ask for.
    /// </summary>
    public interface IApplicationService
    {
        /// <summary>
        /// Makes the scan mode chosen in the combo box the one in use, after the operator
        /// confirmed it; true when it changed. Otherwise the combo box is set back to the scan
        /// mode in use without raising selectedIndexChanged, its handler.
        /// </summary>
        bool ChangeScanMode(IWin32Window owner, ComboBox scanModeComboBox, EventHandler selectedIndexChanged);

        /// <summary>
        /// Sets the machine setting named by settingPath ("Section.name") and saves the machine's
        /// settings, so the value is in force after a restart.
        /// </summary>
        void SetSettingValueAndSaveMachineSettings<T>(string settingPath, T value);

        /// <summary>
        /// Lets the operator back the settings up into a folder or restore them from one.
        /// </summary>
        void ShowSettingsBackupRestoreWindow();
    }
}
