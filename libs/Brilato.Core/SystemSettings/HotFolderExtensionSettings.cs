using JalbeNix.ServiceRegistry.ServiceContracts;
using TubeContracts.Configuration;

namespace Brilato.Core.SystemSettings
{
    /// <summary>
    /// The hot folder extension, kept with the system. A client keeps its jobs by itself until a
    /// master synchronizes it.
    /// </summary>
    [StoreIn(StoreIn.System)]
    public class HotFolderExtensionSettings : ObservableSettings, ISettings, IHotFolderExtensionSettings
    {
        private bool m_RunAsMaster;
        private bool m_SynchronizeClients;

        public SettingsType[] Type => new[] { SettingsType.Hotfolder };

        public Settingsgroup Settingsgroup => Settingsgroup.Common;

        public string Name => "HotFolderExtension";

        public bool RunAsMaster
        {
            get { return m_RunAsMaster; }
            set { SetValue(ref m_RunAsMaster, value); }
        }

        /// <summary>
        /// Only a master synchronizes clients: false while RunAsMaster is off.
        /// </summary>
        public bool SynchronizeClients
        {
            get { return m_SynchronizeClients && m_RunAsMaster; }
            set { SetValue(ref m_SynchronizeClients, value); }
        }

        /// <summary>
        /// Copies the values of another IHotFolderExtensionSettings; anything else is ignored.
        /// </summary>
        public void Assign(object other)
        {
            if (other is HotFolderExtensionSettings source)
            {
                RunAsMaster = source.RunAsMaster;
                SynchronizeClients = source.m_SynchronizeClients;
            }
        }
    }
}
