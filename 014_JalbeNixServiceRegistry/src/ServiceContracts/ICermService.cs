namespace JalbeNix.ServiceRegistry.ServiceContracts
{
    /// <summary>
    /// The link to the order system (MIS) of the printer; the job list offers its request button
    /// only while such a service is registered.
    /// </summary>
    public interface ICermService
    {
        /// <summary>
        /// Shows the dialog that asks the order system for a job.
        /// </summary>
        void ShowRequestDialog();
    }
}
