using System;
using System.Collections.Generic;
using System.Linq;
using System.Runtime.CompilerServices;
using Brilato.Core.SystemSettings;
using JalbeNix.ServiceRegistry.ServiceContracts;

namespace Brilato.Core
{
    /// <summary>
    /// A set of named inspection settings of which one is in use, chosen by its key (e.g. the
    /// light sensitivities DARK, NORMAL and BRIGHT): the base of the light, colour and defect size
    /// settings of the low (LR) and high (HR) resolution inspection. Keys are upper case; only a
    /// key of the set can be chosen, another leaves the choice as it is. A new set holds the
    /// default entries of its kind.
    /// </summary>
    public abstract class InspectionSensitivitySettings<T> : ObservableSettings, ISettings where T : nqBaseInspectionSetting
    {
        private nqBaseInspectionSettings<T> m_Entries;
        private string m_SelectedSettingsKey;

        protected InspectionSensitivitySettings()
        {
            m_Entries = CreateDefaultEntries();
            m_SelectedSettingsKey = DefaultKey;
        }

        public abstract SettingsType[] Type { get; }

        public Settingsgroup Settingsgroup => Settingsgroup.Inspection;

        public abstract string Name { get; }

        /// <summary>
        /// The named settings; setting them keeps the choice if its key is among them, else the
        /// default key (or the first) is chosen.
        /// </summary>
        public nqBaseInspectionSettings<T> Entries
        {
            get { return m_Entries; }
            set
            {
                m_Entries = value ?? CreateDefaultEntries();
                if (!m_Entries.ContainsKey(m_SelectedSettingsKey ?? string.Empty))
                {
                    m_SelectedSettingsKey = m_Entries.ContainsKey(DefaultKey) ? DefaultKey : m_Entries.Keys.FirstOrDefault();
                }
                NotifyPropertyChange(nameof(Entries));
            }
        }

        public string SelectedSettingsKey
        {
            get { return m_SelectedSettingsKey; }
            set
            {
                string key = value?.ToUpperInvariant();
                if (key != null && m_Entries.ContainsKey(key))
                {
                    SetValue(ref m_SelectedSettingsKey, key);
                }
            }
        }

        /// <summary>
        /// The settings in use.
        /// </summary>
        public T Selected => m_SelectedSettingsKey != null && m_Entries.TryGetValue(m_SelectedSettingsKey, out T entry) ? entry : null;

        /// <summary>
        /// The keys with the names to show in the operator's language.
        /// </summary>
        public Dictionary<string, string> GetLocalizedKeyNamesRange()
        {
            return nqBaseInspectionSettings<T>.GetLocalizedKeyNamesRange(m_Entries).ToDictionary(p => p.Key, p => p.Value);
        }

        /// <summary>
        /// Copies the entries and the choice of another set of the same kind; anything else is
        /// ignored.
        /// </summary>
        public void Assign(object other)
        {
            if (other != null && other.GetType() == GetType())
            {
                var source = (InspectionSensitivitySettings<T>)other;
                Entries = source.Entries;
                SelectedSettingsKey = source.SelectedSettingsKey;
            }
        }

        /// <summary>
        /// A value of the settings in use; the default while none is chosen.
        /// </summary>
        protected TValue GetSelected<TValue>(Func<T, TValue> get)
        {
            T selected = Selected;
            return selected == null ? default(TValue) : get(selected);
        }

        /// <summary>
        /// Sets a value of the settings in use and announces the property when it changed.
        /// </summary>
        protected void SetSelected<TValue>(TValue value, Func<T, TValue> get, Action<T, TValue> set, [CallerMemberName] string propertyName = "")
        {
            T selected = Selected;
            if (selected != null && !EqualityComparer<TValue>.Default.Equals(get(selected), value))
            {
                set(selected, value);
                NotifyPropertyChange(propertyName);
            }
        }

        /// <summary>
        /// The key chosen in a new set.
        /// </summary>
        protected abstract string DefaultKey { get; }

        protected abstract nqBaseInspectionSettings<T> CreateDefaultEntries();

        /// <summary>
        /// A set of the entries made by create for each key.
        /// </summary>
        protected static nqBaseInspectionSettings<T> EntriesOf(IEnumerable<string> keys, Func<string, T> create)
        {
            var entries = new nqBaseInspectionSettings<T>();
            foreach (string key in keys)
            {
                entries.Add(key, create(key));
            }
            return entries;
        }
    }
}
