namespace JalbeNix.ServiceRegistry.ServiceContracts
{
    /// <summary>
    /// The running inspection as the windows control it.
    /// </summary>
    public interface IInspectionService
    {
        /// <summary>
        /// The zones changed: the averaged minimum and maximum images and the inspection zones
        /// are made anew.
        /// </summary>
        void InvalidateMinMaxImages();

        /// <summary>
        /// Stops the inspection, e.g. while a tool window changes what it inspects; the reason
        /// goes to the log.
        /// </summary>
        void DeactivateInspection(string reason);

        /// <summary>
        /// True while defects are inspected.
        /// </summary>
        bool InspectionEnabled { get; }
    }
}
