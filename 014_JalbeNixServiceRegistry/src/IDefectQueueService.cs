namespace JalbeNix.ServiceRegistry
{
    /// <summary>
    /// The queue of found defects waiting to be handled (ServiceType.STYPE_DefectQueue), as the
    /// settings window's queue dump reads it.
    /// </summary>
    public interface IDefectQueueService
    {
        /// <summary>
        /// The defects in the queue, oldest first; each one's text is its log line.
        /// </summary>
        object[] GetDefects();
    }
}
