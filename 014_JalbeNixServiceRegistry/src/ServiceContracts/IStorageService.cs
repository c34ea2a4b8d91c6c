using System;
using System.Runtime.CompilerServices;
using Newtonsoft.Json;
using Newtonsoft.Json.Linq;
using JalbeNix.ServiceRegistry.Exceptions;
using NLog;

namespace JalbeNix.ServiceRegistry.ServiceContracts
{
    /// <summary>
    /// Events per scope let each settings object save or load with its job, order, roll or system.
    /// </summary>
    public interface IStorageService : IInitializableService
    {
        event Action<IStorage> JobLoad;
        event Action<IStorage> JobSave;
        event Action<IStorage> OrderLoad;
        event Action<IStorage> OrderSave;
        event Action<IStorage> RollLoad;
        event Action<IStorage> RollSave;
        IStorage RollStorage { get; }
        event Action<IStorage> SystemLoad;
        event Action<IStorage> SystemSave;
        IStorage SystemStorage { get; }

        /// <summary>
        /// Name of the job (article) that Save writes and the job service loads; null or empty
        /// while no job is loaded (the configuration folder). The default job's display text
        /// stands for its folder "DEFAULT_JOB".
        /// </summary>
        string CurrentJobName { get; set; }

        /// <summary>
        /// True while a job other than the default job is loaded.
        /// </summary>
        bool JobIsLoaded { get; }

        /// <summary>
        /// The loaded job's name as the operator typed it; empty while no job is loaded.
        /// </summary>
        string CurrentDisplayJobName { get; }

        /// <summary>
        /// The name reports and the job list show: the loaded job, else the default job's text.
        /// </summary>
        string CurrentReportJobName { get; }

        /// <summary>
        /// Saves the system settings and those of the current job: into the job's folder, or
        /// into the configuration folder while no job is loaded.
        /// </summary>
        void Save();

        /// <summary>
        /// Writes a copy of the system and job settings (and of the order's, when orderName is
        /// given) into directory, for the job named jobName; the current job stays as it is.
        /// </summary>
        void Backup(string directory, string jobName, string orderName);
    }
}
