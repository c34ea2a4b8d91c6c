namespace JalbeNix.ServiceRegistry
{
    /// <summary>
    /// The QLink signals of a rewinder (ServiceType.STYPE_QLinkSignalService).
    /// </summary>
    public interface IQLinkSignalService
    {
        /// <summary>
        /// Writes the signals held to the log, for diagnostics.
        /// </summary>
        void LogSignals();
    }
}
