using System;
using System.Collections.Generic;
using System.Linq;
using JalbeNix.ServiceRegistry.ServiceContracts;
using TubeStorage.Xml;

namespace Brilato.Core.SystemSettings
{
    /// <summary>
    /// The extensions installed at this machine (e.g. "DigitalIO"), by name, kept with the system.
    /// The list is written by whoever installs an extension; the program only asks for a name.
    /// </summary>
    [StoreIn(StoreIn.System)]
    public class ExtensionSettings : ObservableSettings, ISettings
    {
        [XmlSerializeNonPublic]
        private List<string> m_Extensions = new List<string>();

        public SettingsType[] Type => new[] { SettingsType.ExtensionSettings };

        public Settingsgroup Settingsgroup => Settingsgroup.Application;

        public string Name => "ExtensionSettings";

        /// <summary>
        /// Whether the extension of that name is installed; names are compared ignoring case.
        /// </summary>
        public bool Contains(string extension)
        {
            return m_Extensions.Any(e => string.Equals(e, extension, StringComparison.OrdinalIgnoreCase));
        }

        /// <summary>
        /// Copies the list of another ExtensionSettings; anything else is ignored.
        /// </summary>
        public void Assign(object other)
        {
            if (other is ExtensionSettings source)
            {
                m_Extensions = new List<string>(source.m_Extensions);
                NotifyPropertyChange("Extensions");
            }
        }
    }
}
