using Brilato.Core.SystemSettings;
using JalbeNix.ServiceRegistry.ServiceContracts;
using TubeContracts.Configuration;

namespace Brilato.Core
{
    /// <summary>
    /// Settings of the operator interface, kept with the system: the code that guards the
    /// inspection settings, the movable main window and the colour of the zoom rectangle on the
    /// reference image (a colour name, "Blue" at first).
    /// </summary>
    [StoreIn(StoreIn.System)]
    public class UISettings : ObservableSettings, ISettings, IUISettings
    {
        private bool m_ShowCoarseRegistrationSettings;
        private string m_SettingsDlgCode = string.Empty;
        private bool m_AdvancedPermissions;
        private bool m_MovableMainWindow;
        private string m_ZoomRectangleColorName = "Blue";

        public SettingsType[] Type => new[] { SettingsType.UI };

        public Settingsgroup Settingsgroup => Settingsgroup.UserInterface;

        public string Name => "UI";

        public string SettingsDlgCode
        {
            get { return m_SettingsDlgCode; }
            set { SetValue(ref m_SettingsDlgCode, value ?? string.Empty); }
        }

        public bool AdvancedPermissions
        {
            get { return m_AdvancedPermissions; }
            set { SetValue(ref m_AdvancedPermissions, value); }
        }

        public bool MovableMainWindow
        {
            get { return m_MovableMainWindow; }
            set { SetValue(ref m_MovableMainWindow, value); }
        }

        /// <summary>
        /// An empty name is not taken.
        /// </summary>
        public string ZoomRectangleColorName
        {
            get { return m_ZoomRectangleColorName; }
            set
            {
                if (!string.IsNullOrWhiteSpace(value))
                {
                    SetValue(ref m_ZoomRectangleColorName, value);
                }
            }
        }

        public bool ShowCoarseRegistrationSettings
        {
            get { return m_ShowCoarseRegistrationSettings; }
            set { SetValue(ref m_ShowCoarseRegistrationSettings, value); }
        }

        /// <summary>
        /// Copies the values of another IUISettings; anything else is ignored.
        /// </summary>
        public void Assign(object other)
        {
            if (other is UISettings source)
            {
                SettingsDlgCode = source.SettingsDlgCode;
                AdvancedPermissions = source.AdvancedPermissions;
                MovableMainWindow = source.MovableMainWindow;
                ZoomRectangleColorName = source.ZoomRectangleColorName;
                ShowCoarseRegistrationSettings = source.ShowCoarseRegistrationSettings;
            }
        }
    }
}
