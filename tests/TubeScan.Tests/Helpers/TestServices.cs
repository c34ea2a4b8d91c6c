using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using JalbeNix.ServiceRegistry;
using JalbeNix.ServiceRegistry.ServiceContracts;
using TubeSystem;

namespace TubeScan.Tests.Helpers
{
    /// <summary>
    /// A service that only takes a registry key.
    /// </summary>
    class KeyService : IService
    {
        public KeyService(ServiceType type) { ServiceType = type; this.Register(); }
        public ServiceType ServiceType { get; }
    }

    /// <summary>
    /// Settings kept in memory, looked up by any of their types.
    /// </summary>
    class MemorySettingsService : KeyService, ISettingsService
    {
        private readonly List<ISettings> m_Settings = new List<ISettings>();
        public MemorySettingsService() : base(ServiceType.SettingsService) { }
        public event Action<ISettings> RegisteredEvent = s => { };
        public event Action<ISettings> UnregisteredEvent = s => { };
        public event System.ComponentModel.PropertyChangedEventHandler PersistentSettingChanged = (s, e) => { };
        public IEnumerable<ISettings> RegisteredSettings => m_Settings;
        public ISettings this[SettingsType type] => m_Settings.FirstOrDefault(s => s.Type.Contains(type));
        public bool HasSetting(SettingsType type) => this[type] != null;
        public void Add(ISettings setting) { m_Settings.Add(setting); RegisteredEvent(setting); }
        public void Remove(ISettings setting) { m_Settings.Remove(setting); UnregisteredEvent(setting); }
        public void Invalidate(StoreIn scope) => PersistentSettingChanged(this, new System.ComponentModel.PropertyChangedEventArgs(string.Empty));
    }

    /// <summary>
    /// An empty folder of its own, removed again on Dispose.
    /// </summary>
    class TempFolder : IDisposable
    {
        public TempFolder() { Directory.CreateDirectory(Path); }
        public string Path { get; } = System.IO.Path.Combine(System.IO.Path.GetTempPath(), "tubescan-tests", Guid.NewGuid().ToString("N"));
        public void Dispose() { try { Directory.Delete(Path, true); } catch (IOException) { } }
    }

    /// <summary>
    /// Tests on a new base folder of their own (BaseFolder) with its configuration folder, and an
    /// empty service registry before and after each test.
    /// </summary>
    public abstract class BaseFolderTests : IDisposable
    {
        private readonly TempFolder m_Folder = new TempFolder();

        protected BaseFolderTests()
        {
            nqDirectory.BasePath = m_Folder.Path;
            Directory.CreateDirectory(nqDirectory.pathRenlatixConfig);
            ServiceExtensions.Services.Uninitialize();
        }

        protected string BaseFolder => m_Folder.Path;

        public virtual void Dispose()
        {
            ServiceExtensions.Services.Uninitialize();
            nqDirectory.BasePath = null;
            m_Folder.Dispose();
        }
    }
}
