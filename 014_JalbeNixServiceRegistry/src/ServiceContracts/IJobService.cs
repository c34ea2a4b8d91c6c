namespace JalbeNix.ServiceRegistry.ServiceContracts
{
    /// <summary>
    /// Loads the job (article) that the storage service names as the current job.
    /// </summary>
    public interface IJobService
    {
        /// <summary>
        /// Starts loading IStorageService.CurrentJobName; the program stops its threads, loads
        /// the job's settings and reference image and starts again.
        /// </summary>
        void LoadJob();
    }
}
