using System;
using System.Collections.Generic;
using System.Linq;
using JalbeNix.ServiceRegistry;
using JalbeNix.ServiceRegistry.ServiceContracts;
using NLog;
using TubeContracts.Configuration;
using TubeContracts.Enums;

namespace TubeSystem.Workflow
{
    /// <summary>
    /// The sources roll tickets come from, kept with the system: they are read from the system
    /// storage when it is loaded and written back to it on every change and on a system save.
    /// Names and paths are unique (ignoring case), and at most one source is the local press.
    /// </summary>
    public class RollTicketSourceInfoService : IRollTicketSourceInfoService, IInitializableService
    {
        private static Logger log = LogManager.GetCurrentClassLogger();

        /// <summary>
        /// Name the sources are stored under in the system storage.
        /// </summary>
        public const string StorageName = "RollTicketSources";
        public const int StorageVersion = 1;

        private readonly List<IRollTicketSourceInfo> m_Infos = new List<IRollTicketSourceInfo>();
        private readonly object m_Lock = new object();
        private IStorageService m_StorageService;

        public RollTicketSourceInfoService()
        {
            this.Register();
        }

        public ServiceType ServiceType => ServiceType.RollTicketSourceInfo;

        public bool Initialized => m_StorageService != null;

        public event Action<IRollTicketSourceInfo> Added = i => { };
        public event Action<IRollTicketSourceInfo> Removed = i => { };

        /// <summary>
        /// Needs the storage service; reads the sources from the system storage it holds now and
        /// again on each system load.
        /// </summary>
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

            storageService.SystemLoad += Load;
            storageService.SystemSave += Save;
            m_StorageService = storageService;
            Load(storageService.SystemStorage);
        }

        public bool HasLocalPress
        {
            get
            {
                lock (m_Lock)
                {
                    return m_Infos.Any(i => i.IsLocalPress);
                }
            }
        }

        public IRollTicketSourceInfo[] GetAllSourceInfos()
        {
            lock (m_Lock)
            {
                return m_Infos.ToArray();
            }
        }

        /// <summary>
        /// The values are usable: a name, an absolute path (UNC or rooted) and the local press
        /// flag only on a press.
        /// </summary>
        public bool Validate(string path, string name, SourceKind kind, bool isLocalPress)
        {
            if (string.IsNullOrWhiteSpace(name) || string.IsNullOrWhiteSpace(path))
            {
                return false;
            }

            if (!Uri.TryCreate(path, UriKind.Absolute, out Uri uri) || !uri.IsFile)
            {
                return false;
            }

            return !isLocalPress || kind == SourceKind.LocalPress || kind == SourceKind.Press;
        }

        /// <summary>
        /// Valid, and neither its name nor its path is taken, nor the local press when it is one.
        /// </summary>
        public bool CanAdd(string path, string name, SourceKind kind, bool isLocalPress)
        {
            lock (m_Lock)
            {
                return Validate(path, name, kind, isLocalPress) && !Conflicts(path, name, isLocalPress, null);
            }
        }

        public bool CanAdd(IRollTicketSourceInfo info)
        {
            return info != null && CanAdd(info.UNCPath, info.Name, info.SourceKind, info.IsLocalPress);
        }

        public bool Add(IRollTicketSourceInfo info)
        {
            lock (m_Lock)
            {
                if (!CanAdd(info))
                {
                    return false;
                }
                m_Infos.Add(info);
            }

            log.Info("Roll ticket source added: {0}", info);
            SaveToSystem();
            Added(info);
            return true;
        }

        /// <summary>
        /// Puts newInfo in the place of oldInfo (found by name) when newInfo is valid and clashes
        /// with no other source; raises Removed for the old and Added for the new one.
        /// </summary>
        public bool Edit(IRollTicketSourceInfo oldInfo, IRollTicketSourceInfo newInfo)
        {
            IRollTicketSourceInfo held;
            lock (m_Lock)
            {
                held = Find(oldInfo);
                if (held == null || newInfo == null ||
                    !Validate(newInfo.UNCPath, newInfo.Name, newInfo.SourceKind, newInfo.IsLocalPress) ||
                    Conflicts(newInfo.UNCPath, newInfo.Name, newInfo.IsLocalPress, held))
                {
                    return false;
                }
                m_Infos[m_Infos.IndexOf(held)] = newInfo;
            }

            log.Info("Roll ticket source {0} changed to {1}", held, newInfo);
            SaveToSystem();
            Removed(held);
            Added(newInfo);
            return true;
        }

        /// <summary>
        /// A source that is not held is ignored.
        /// </summary>
        public void Remove(IRollTicketSourceInfo info)
        {
            IRollTicketSourceInfo held;
            lock (m_Lock)
            {
                held = Find(info);
                if (held == null)
                {
                    return;
                }
                m_Infos.Remove(held);
            }

            log.Info("Roll ticket source removed: {0}", held);
            SaveToSystem();
            Removed(held);
        }

        /// <summary>
        /// The source held under info's name (the same object or another with that name).
        /// </summary>
        private IRollTicketSourceInfo Find(IRollTicketSourceInfo info)
        {
            if (info == null)
            {
                return null;
            }
            return m_Infos.FirstOrDefault(i => ReferenceEquals(i, info)) ?? m_Infos.FirstOrDefault(i => SameText(i.Name, info.Name));
        }

        private bool Conflicts(string path, string name, bool isLocalPress, IRollTicketSourceInfo except)
        {
            return m_Infos.Where(i => !ReferenceEquals(i, except))
                          .Any(i => SameText(i.Name, name) || SameText(i.UNCPath, path) || (isLocalPress && i.IsLocalPress));
        }

        private static bool SameText(string a, string b)
        {
            return string.Equals(a?.Trim(), b?.Trim(), StringComparison.OrdinalIgnoreCase);
        }

        /// <summary>
        /// Replaces the sources by those stored; a storage without them leaves none. Removed and
        /// Added tell the listeners of the exchange.
        /// </summary>
        private void Load(IStorage storage)
        {
            if (storage == null || !storage.IsValid)
            {
                return;
            }

            var stored = storage.Load<RollTicketSourceInfo[]>(StorageName, StorageVersion) ?? new RollTicketSourceInfo[0];
            IRollTicketSourceInfo[] old;
            lock (m_Lock)
            {
                old = m_Infos.ToArray();
                m_Infos.Clear();
                m_Infos.AddRange(stored);
            }

            foreach (var info in old)
            {
                Removed(info);
            }
            foreach (var info in stored)
            {
                Added(info);
            }
        }

        private void SaveToSystem()
        {
            Save(m_StorageService?.SystemStorage);
        }

        private void Save(IStorage storage)
        {
            if (storage == null || !storage.IsValid)
            {
                log.Warn("No system storage to save the roll ticket sources in.");
                return;
            }

            RollTicketSourceInfo[] infos = GetAllSourceInfos()
                .Select(i => i as RollTicketSourceInfo ?? new RollTicketSourceInfo(i.Name, i.UNCPath, i.SourceKind, i.IsLocalPress))
                .ToArray();
            storage.Save(StorageName, StorageVersion, infos);
        }
    }
}
