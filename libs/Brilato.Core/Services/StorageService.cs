using System;
using JalbeNix.ServiceRegistry;
using JalbeNix.ServiceRegistry.ServiceContracts;
using NLog;
using TubeSystem;

namespace Brilato.Core.Services
{
    /// <summary>
    /// Hands each storage scope its folder. The system scope is the configuration folder; a job
    /// load or save (GD.SystemProvider) raises the system and job events with a storage for the
    /// folders of that job, so every listener loads or saves its objects there.
    /// </summary>
    public class StorageService : IStorageService
    {
        private static Logger log = LogManager.GetCurrentClassLogger();

        public StorageService()
        {
            this.Register();
        }

        public ServiceType ServiceType => ServiceType.Storage;

        public bool Initialized { get; private set; }

        public event Action<IStorage> JobLoad = s => { };
        public event Action<IStorage> JobSave = s => { };
        public event Action<IStorage> OrderLoad = s => { };
        public event Action<IStorage> OrderSave = s => { };
        public event Action<IStorage> RollLoad = s => { };
        public event Action<IStorage> RollSave = s => { };
        public event Action<IStorage> SystemLoad = s => { };
        public event Action<IStorage> SystemSave = s => { };

        /// <summary>
        /// The folder of the current roll; without a roll a storage without folder.
        /// </summary>
        public IStorage RollStorage { get; private set; } = new Storage(new StorageEventArgs(null));

        /// <summary>
        /// The configuration folder the system settings were last loaded from.
        /// </summary>
        public IStorage SystemStorage { get; private set; } = new Storage(new StorageEventArgs(null));

        /// <summary>
        /// Follows the job events and loads the system scope from the configuration folder.
        /// </summary>
        public void Initialize()
        {
            if (Initialized)
            {
                return;
            }

            GD.SystemProvider.LoadJobEvent += OnLoadJob;
            GD.SystemProvider.SaveJobEvent += OnSaveJob;
            SystemStorage = new Storage(new StorageEventArgs(nqDirectory.pathRenlatixConfig));
            Initialized = true;
            SystemLoad(SystemStorage);
        }

        /// <summary>
        /// The job events are static; a storage service that is no longer the registered one (the
        /// registry was reset, as the tests do) leaves them to the one that is.
        /// </summary>
        private bool IsRegistered => ReferenceEquals(this.GetRegistry()[ServiceType.Storage], this);

        /// <summary>
        /// Loading without a job (nqDirectory.noJob_subdir) names a configuration folder: the
        /// system settings are loaded from it as well. The job settings are loaded from the
        /// folder of the job.
        /// </summary>
        private void OnLoadJob(string directory, string jobName)
        {
            if (!IsRegistered)
            {
                return;
            }

            log.Info("Loading job '{0}' from {1}", jobName, directory);
            if (IsConfigurationFolder(jobName))
            {
                SystemStorage = new Storage(new StorageEventArgs(directory));
                SystemLoad(SystemStorage);
            }
            JobLoad(new Storage(new StorageEventArgs(directory)));
        }

        /// <summary>
        /// Saving a job saves the system settings as well: into the folder given when it is a
        /// configuration folder (e.g. its backup), otherwise into the configuration folder.
        /// </summary>
        private void OnSaveJob(string directory, string jobName)
        {
            if (!IsRegistered)
            {
                return;
            }

            log.Info("Saving job '{0}' to {1}", jobName, directory);
            string systemDirectory = IsConfigurationFolder(jobName) ? directory : nqDirectory.pathRenlatixConfig;
            SystemSave(new Storage(new StorageEventArgs(systemDirectory)));
            JobSave(new Storage(new StorageEventArgs(directory)));
        }

        private static bool IsConfigurationFolder(string jobName)
        {
            return string.IsNullOrWhiteSpace(jobName) || string.Equals(jobName, nqDirectory.noJob_subdir, StringComparison.OrdinalIgnoreCase);
        }
    }
}
