/*
 * Holds one archiving setting per roll state and takes part in the service settings system under a
 * fixed name and group. Only Pending, Sealed, Skipped, Deleted and Finished are stored. Their
 * entries are created on first read, so edits to the returned object are kept, while any other
 * state gets a fresh setting each time that is never stored. The private dictionary is serialized
 * through its attribute.
 */
using System.Collections.Generic;
using System.Xml.Serialization;

using NLog;

using JalbeNix.ServiceRegistry.ServiceContracts;

using TubeStorage.Xml;

using TubeSystem.Objects.Orders;

namespace TubeSystem.Workflow.Archiving
{
    [StoreIn(StoreIn.System)]
    public class ArchivingSettings : JalbeNix.ServiceRegistry.ServiceContracts.ISettings
    {
        private static Logger log = LogManager.GetCurrentClassLogger();

        [XmlIgnore]
        public virtual ArchivingSetting this[RollState index]
        {
            get
            {
                switch (index)
                {
                    case RollState.Pending:
                    case RollState.Sealed:
                    case RollState.Skipped:
                    case RollState.Deleted:
                    case RollState.Finished:
                        if (!m_settings.ContainsKey(index))
                        {
                            var newSetting = new ArchivingSetting();
                            m_settings.Add(index, newSetting);

                            return newSetting;
                        }

                        return m_settings[index];
                    default:
                        return new ArchivingSetting();
                }
            }
        }

        [XmlSerializeNonPublic]
        private Dictionary<RollState, ArchivingSetting> m_settings = new Dictionary<RollState, ArchivingSetting>();

        public SettingsType[] Type
        {
            get { return new SettingsType[] { SettingsType.SoftwareOptions }; }
        }

        public string Name
        {
            get { return "QLinkArchiver"; }
        }

        public Settingsgroup Settingsgroup
        {
            get { return Settingsgroup.QLink; }
        }

        public ArchivingSettings()
        { }

        /// <summary>
        /// Only an ArchivingSettings source is taken, and its dictionary is shared by reference;
        /// any other object is ignored.
        /// </summary>
        public void Assign(object src)
        {
            if (src is ArchivingSettings)
            {
                var typedSrc = src as ArchivingSettings;
                m_settings = typedSrc.m_settings;
            }
        }
    }
}
