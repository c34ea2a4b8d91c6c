using System;
using System.IO;
using JalbeNix.ServiceRegistry;
using JalbeNix.ServiceRegistry.ServiceContracts;
using NLog;
using TubeResources;
using TubeSystem;
using TubeSystem.Objects.Orders;
using TubeSystem.Workflow.NetCounters;

namespace Brilato.Core.Services
{
    /// <summary>
    /// Hands each storage scope its folder. The system scope is the configuration folder; a job
    /// load or save (GD.SystemProvider) raises the system and job events with a storage for the
    /// folders of that job, so every listener loads or saves its objects there. A new roll
    /// (GD.Production.GenerateNewRollTicket) raises the roll load with the roll's folder and
    /// ticket, a new current order (OrderManagement.OrderChanged) the order load with the order's
    /// folder and the order.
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
        /// Folder name of the default job under the jobs folder, whatever its display text.
        /// </summary>
        public const string DefaultJobFolderName = "DEFAULT_JOB";

        /// <summary>
        /// The job of the production (GD.Production.CurrentlyLoadedJobName), which the main
        /// window loads. The default job's display text is kept as its folder name.
        /// </summary>
        public string CurrentJobName
        {
            get { return GD.Production.CurrentlyLoadedJobName; }
            set
            {
                string name = value?.Trim();
                if (string.Equals(name, UserMessages.DEFAULT_JOB, StringComparison.CurrentCultureIgnoreCase))
                {
                    name = DefaultJobFolderName;
                }
                GD.Production.CurrentlyLoadedJobName = name;
            }
        }

        public bool JobIsLoaded => !IsConfigurationFolder(CurrentJobName);

        public string CurrentDisplayJobName
        {
            get
            {
                if (!JobIsLoaded)
                {
                    return string.Empty;
                }
                return IsDefaultJob(CurrentJobName) ? UserMessages.DEFAULT_JOB : CurrentJobName;
            }
        }

        public string CurrentReportJobName => JobIsLoaded ? CurrentDisplayJobName : UserMessages.DEFAULT_JOB;

        /// <summary>
        /// A job is saved into its folder under the jobs folder, made when missing, the machine's
        /// system settings into the configuration folder; without a job the settings go to the
        /// configuration folder.
        /// </summary>
        public void Save()
        {
            if (JobIsLoaded)
            {
                string jobName = CurrentJobName;
                string directory = Path.Combine(nqDirectory.pathJobs, jobName);
                GD.SaveAllSettings(directory, jobName);
                GD.SaveSystemSettings(nqDirectory.pathRenlatixConfig);
                GD.SystemProvider.RaiseSaveJobEvent(directory, jobName);
            }
            else
            {
                GD.SaveAllSettings(nqDirectory.pathRenlatixConfig, nqDirectory.noJob_subdir);
                GD.SystemProvider.RaiseSaveJobEvent(nqDirectory.pathRenlatixConfig, nqDirectory.noJob_subdir);
            }
        }

        /// <summary>
        /// The copy is written straight through this service's events, so listeners of a job save
        /// (GD.SystemProvider.JobSaved) don't take it for a save of the current job. The order's
        /// copy carries the current order, whose settings are the ones held.
        /// </summary>
        public void Backup(string directory, string jobName, string orderName)
        {
            Directory.CreateDirectory(directory);
            log.Info("Backing up the settings of job '{0}' to {1}", jobName, directory);
            IStorage storage = new Storage(new StorageEventArgs(directory));
            SystemSave(storage);
            JobSave(storage);
            if (orderName != null)
            {
                OrderSave(new Storage(new OrderStorageEventArgs(directory, GD.Production.OrderManagement.Current)));
            }
        }

        private static bool IsDefaultJob(string jobName)
        {
            return string.Equals(jobName, DefaultJobFolderName, StringComparison.OrdinalIgnoreCase);
        }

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
            OrderManagement.OrderChanged += OnOrderChanged;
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

        /// <summary>
        /// The roll scope becomes the folder of the roll in production, with its ticket.
        /// </summary>
        public void LoadRoll(RollTicket rollTicket)
        {
            log.Info("Loading roll '{0}' from {1}", rollTicket.RollID, rollTicket.AbsoluteDirectory);
            RollStorage = new Storage(new RollStorageEventArgs(rollTicket.AbsoluteDirectory, rollTicket));
            RollLoad(RollStorage);
        }

        private void OnOrderChanged(IOrder order)
        {
            if (!IsRegistered)
            {
                return;
            }

            log.Info("Loading order '{0}' from {1}", order.OrderID, order.Directory);
            OrderLoad(new Storage(new OrderStorageEventArgs(order.Directory, order)));
        }

        private static bool IsConfigurationFolder(string jobName)
        {
            return string.IsNullOrWhiteSpace(jobName) || string.Equals(jobName, nqDirectory.noJob_subdir, StringComparison.OrdinalIgnoreCase);
        }
    }
}
