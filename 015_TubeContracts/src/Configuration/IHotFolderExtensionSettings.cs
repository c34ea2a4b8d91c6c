namespace TubeContracts.Configuration
{
    /// <summary>
    /// The hot folder extension: this machine as the master that hands its jobs to client
    /// machines.
    /// </summary>
    public interface IHotFolderExtensionSettings
    {
        /// <summary>
        /// This machine is the master of the hot folder.
        /// </summary>
        bool RunAsMaster { get; set; }

        /// <summary>
        /// The master keeps the clients' jobs in step with its own.
        /// </summary>
        bool SynchronizeClients { get; set; }
    }
}
