/*
 * Mirrors the settings registered with the settings service into the observable Tabs collection,
 * which the window shows as tabs. The already registered settings are copied first, and the
 * service's registered and unregistered events then keep Tabs current. HideWindowCommand raises a
 * save job for the configuration directory and then hides the window it is given.
 */
using NLog;
using JalbeNix.ServiceRegistry;
using JalbeNix.ServiceRegistry.ServiceContracts;
using JalbeNix.ServiceRegistry.Services;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Windows;
using TubeWpfControls.Commands;

namespace JalbeNix.QLink.UI.Settings
{
    public class SettingsWindowViewModel
    {
        #region Private members and properties

        private ObservableCollection<ISettings> tabs = new ObservableCollection<ISettings>();
        #endregion

        public ObservableCollection<ISettings> Tabs
        {
            get
            {
                return tabs;
            }
        }

        /// <summary>
        /// Field initializers run before the constructor body, so the service is already set when
        /// the constructor reads RegisteredSettings.
        /// </summary>
        private ISettingsService m_SettingViewModelsService = (ISettingsService)ServiceExtensions.Services[ServiceType.Settings];

        public SettingsWindowViewModel()
        {
            this.HideWindowCommand = new RelayCommand<Window>(HideWindow);

            // The existing settings are copied before subscribing, so the events only have to
            // handle later changes.
            foreach (var setting in m_SettingViewModelsService.RegisteredSettings)
            {
                this.Tabs.Add(setting);
            }

            this.m_SettingViewModelsService.RegisteredEvent += SettingsRegistry_RegisteredEvent;
            this.m_SettingViewModelsService.UnregisteredEvent += SettingsRegistry_UnregisteredEvent;
        }

        #region Settings service events

        private void SettingsRegistry_RegisteredEvent(ISettings setting)
        {
            // A setting raised twice is added twice, since Add does not check for duplicates.
            this.Tabs.Add(setting);
        }

        private void SettingsRegistry_UnregisteredEvent(ISettings setting)
        {
            // Remove drops only the first matching entry and does nothing if the setting is
            // absent.
            this.Tabs.Remove(setting);
        }

        #endregion

        #region Commands

        public RelayCommand<Window> HideWindowCommand { get; private set; }        

        private void HideWindow(Window window)
        {
            // The save is raised before hiding, so closing through this command persists the
            // settings.
            this.SaveAllSettings();
            window.Hide();
        }

        private void SaveAllSettings()
        {
            Brilato.Core.GD.SystemProvider.RaiseSaveJobEvent(TubeSystem.nqDirectory.pathNycamConfig, TubeSystem.nqDirectory.noJob_subdir);
        }
        #endregion

        #region private Log objects
        private static Logger s_logger = LogManager.GetCurrentClassLogger();
        #endregion

    }
}
