using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Linq;
using System.Reflection;
using JalbeNix.ServiceRegistry;
using JalbeNix.ServiceRegistry.ServiceContracts;
using NLog;

namespace Brilato.Core.Services
{
    /// <summary>
    /// Registry of the settings objects, looked up by any of their SettingsTypes. A class marked
    /// [StoreIn] is persisted with its scope: on the storage service's load and save events of
    /// that scope it is read from and written to the scope's folder, as its [SaveAs] file name or
    /// else as "Name.xml"; loaded values are copied in with Assign. A class without [StoreIn] is
    /// only looked up, never stored.
    /// </summary>
    public class SettingsService : ISettingsService, IInitializableService
    {
        private static Logger log = LogManager.GetCurrentClassLogger();

        /// <summary>
        /// Version written with every settings file; files of a higher version are not read.
        /// </summary>
        public const int SettingsVersion = 1;

        private readonly List<ISettings> m_Settings = new List<ISettings>();
        private readonly object m_Lock = new object();

        /// <summary>
        /// The storage of each scope last loaded, where a newly registered setting is read from.
        /// </summary>
        private readonly Dictionary<StoreIn, IStorage> m_LoadedStorage = new Dictionary<StoreIn, IStorage>();

        private IStorageService m_StorageService;

        public SettingsService()
        {
            this.Register();
        }

        public ServiceType ServiceType => ServiceType.Settings;

        public event Action<ISettings> RegisteredEvent = s => { };
        public event Action<ISettings> UnregisteredEvent = s => { };
        public event PropertyChangedEventHandler PersistentSettingChanged = (s, e) => { };

        /// <summary>
        /// Needs the storage service, whose events it follows.
        /// </summary>
        public bool Initialized => m_StorageService != null;

        public void Initialize()
        {
            if (Initialized)
            {
                return;
            }

            var storageService = this.GetRegistry()[ServiceType.Storage] as IStorageService;
            if (storageService == null)
            {
                return;
            }

            storageService.SystemLoad += storage => Load(StoreIn.System, storage);
            storageService.SystemSave += storage => Save(StoreIn.System, storage);
            storageService.JobLoad += storage => Load(StoreIn.Job, storage);
            storageService.JobSave += storage => Save(StoreIn.Job, storage);
            storageService.OrderLoad += storage => Load(StoreIn.Order, storage);
            storageService.OrderSave += storage => Save(StoreIn.Order, storage);
            storageService.RollLoad += storage => Load(StoreIn.Roll, storage);
            storageService.RollSave += storage => Save(StoreIn.Roll, storage);

            lock (m_Lock)
            {
                m_LoadedStorage[StoreIn.System] = storageService.SystemStorage;
                m_LoadedStorage[StoreIn.Roll] = storageService.RollStorage;
            }
            m_StorageService = storageService;
        }

        public IEnumerable<ISettings> RegisteredSettings
        {
            get
            {
                lock (m_Lock)
                {
                    return m_Settings.ToArray();
                }
            }
        }

        /// <summary>
        /// The first registered setting of that type; null when there is none.
        /// </summary>
        public ISettings this[SettingsType type]
        {
            get
            {
                lock (m_Lock)
                {
                    return m_Settings.FirstOrDefault(s => s.Type.Contains(type));
                }
            }
        }

        public bool HasSetting(SettingsType type)
        {
            return this[type] != null;
        }

        /// <summary>
        /// Registers setting and reads its stored values from the folder its scope was last
        /// loaded from (the configuration folder for the system scope). Registering the same
        /// object again does nothing.
        /// </summary>
        public void Add(ISettings setting)
        {
            IStorage storage;
            lock (m_Lock)
            {
                if (m_Settings.Contains(setting))
                {
                    return;
                }

                foreach (SettingsType type in setting.Type)
                {
                    ISettings other = m_Settings.FirstOrDefault(s => s.Type.Contains(type));
                    if (other != null)
                    {
                        log.Warn("{0} and {1} are both registered as {2}; {1} is found under it", setting.Name, other.Name, type);
                    }
                }

                m_Settings.Add(setting);
                StoreIn? scope = GetScope(setting);
                storage = null;
                if (scope != null)
                {
                    m_LoadedStorage.TryGetValue(scope.Value, out storage);
                }
            }

            if (storage != null)
            {
                LoadSetting(setting, storage);
            }
            if (GetScope(setting) != null && setting is INotifyPropertyChanged observable)
            {
                observable.PropertyChanged += OnPersistentSettingChanged;
            }
            RegisteredEvent(setting);
        }

        public void Remove(ISettings setting)
        {
            lock (m_Lock)
            {
                if (!m_Settings.Remove(setting))
                {
                    return;
                }
            }
            if (setting is INotifyPropertyChanged observable)
            {
                observable.PropertyChanged -= OnPersistentSettingChanged;
            }
            UnregisteredEvent(setting);
        }

        /// <summary>
        /// Raises PersistentSettingChanged for each setting of the scope with an empty property
        /// name, which stands for all of its properties.
        /// </summary>
        public void Invalidate(StoreIn scope)
        {
            foreach (ISettings setting in SettingsOf(scope))
            {
                PersistentSettingChanged(setting, new PropertyChangedEventArgs(string.Empty));
            }
        }

        /// <summary>
        /// Passes on the change of a stored setting, with the setting as sender.
        /// </summary>
        private void OnPersistentSettingChanged(object sender, PropertyChangedEventArgs e)
        {
            PersistentSettingChanged(sender, e);
        }

        /// <summary>
        /// Scope a settings class is stored with; null when it is not stored.
        /// </summary>
        private static StoreIn? GetScope(ISettings setting)
        {
            return setting.GetType().GetCustomAttribute<StoreInAttribute>(true)?.StoreIn;
        }

        /// <summary>
        /// Example: [SaveAs("MachineSpeedLogger.xml")] gives that name; without it, Name
        /// "PdfReport" gives "PdfReport.xml".
        /// </summary>
        private static string GetFileName(ISettings setting)
        {
            return setting.GetType().GetCustomAttribute<SaveAsAttribute>(true)?.FileName ?? setting.Name + Storage.FileExtension;
        }

        private ISettings[] SettingsOf(StoreIn scope)
        {
            lock (m_Lock)
            {
                return m_Settings.Where(s => GetScope(s) == scope).ToArray();
            }
        }

        private void Load(StoreIn scope, IStorage storage)
        {
            lock (m_Lock)
            {
                m_LoadedStorage[scope] = storage;
            }

            foreach (ISettings setting in SettingsOf(scope))
            {
                LoadSetting(setting, storage);
            }
        }

        private void Save(StoreIn scope, IStorage storage)
        {
            foreach (ISettings setting in SettingsOf(scope))
            {
                try
                {
                    if (storage is Storage files)
                    {
                        files.SaveFile(GetFileName(setting), SettingsVersion, setting);
                    }
                    else
                    {
                        storage.Save(setting.Name, SettingsVersion, setting);
                    }
                }
                catch (Exception ex)
                {
                    // One setting that can't be written doesn't keep the others from being saved.
                    log.Error(ex, "Couldn't save the settings {0}", setting.Name);
                }
            }
        }

        /// <summary>
        /// A missing or unreadable file leaves the setting's values as they are.
        /// </summary>
        private static void LoadSetting(ISettings setting, IStorage storage)
        {
            try
            {
                object loaded = storage is Storage files
                    ? files.LoadFile(GetFileName(setting), SettingsVersion, setting.GetType(), null)
                    : storage.Load(setting.Name, SettingsVersion, setting.GetType());
                if (loaded != null)
                {
                    setting.Assign(loaded);
                }
            }
            catch (Exception ex)
            {
                log.Error(ex, "Couldn't load the settings {0}", setting.Name);
            }
        }
    }
}
