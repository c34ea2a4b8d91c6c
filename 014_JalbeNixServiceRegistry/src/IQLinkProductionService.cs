namespace JalbeNix.ServiceRegistry
{
    /// <summary>
    /// The production state as the windows ask for it (ServiceType.Production).
    /// </summary>
    public interface IQLinkProductionService
    {
        /// <summary>
        /// True while a roll is in production; settings that change the inspection (e.g. the scan
        /// mode) wait until it ends.
        /// </summary>
        bool IsInProduction { get; }
    }
}
