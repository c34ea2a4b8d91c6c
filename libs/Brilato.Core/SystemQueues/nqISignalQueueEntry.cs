namespace Brilato.Core.SystemQueues
{
    /// <summary>
    /// An entry of a signal queue as the queue sees it: where on the web (in camera lines) it is
    /// due, for which repeat and lanes, and whether the operator may skip it.
    /// </summary>
    public interface nqISignalQueueEntry
    {
        long Position { get; }
        int RepeatID { get; }
        uint LaneMask { get; set; }
        bool IsSkipable { get; }
    }
}
