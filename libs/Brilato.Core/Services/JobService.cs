using JalbeNix.ServiceRegistry;
using JalbeNix.ServiceRegistry.ServiceContracts;
using NLog;

namespace Brilato.Core.Services
{
    /// <summary>
    /// Loads the job the storage service names: the job list sets the name and asks for the load,
    /// the main window follows GD.SystemProvider.LoadNewJob and does it.
    /// </summary>
    public class JobService : IJobService, IService
    {
        private static Logger log = LogManager.GetCurrentClassLogger();

        public JobService()
        {
            this.Register();
        }

        public ServiceType ServiceType => ServiceType.Job;

        public void LoadJob()
        {
            var storage = this.GetRegistry()[ServiceType.Storage] as IStorageService;
            log.Info("Loading job '{0}'", storage?.CurrentJobName);
            GD.SystemProvider.RaiseLoadNewJobEvent();
        }
    }
}
