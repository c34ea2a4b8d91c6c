namespace TubeContracts.Enums
{
    /// <summary>
    /// Where roll tickets come from. A press keeps its tickets in a ticket system of state
    /// folders (Pending, Production, Sealed, Skipped, Deleted), a rewinder in one of Sealed,
    /// Finished and Deleted, a folder is one plain queue.
    /// </summary>
    public enum SourceKind
    {
        Archive,
        Press,
        Rewinder,
        Folder,

        // Other names the callers use for the kinds above: the settings offer a source by the
        // names LocalPress, Rewind and Folder, roll management handles them by their ticket
        // system (MailFileSystem, RewindTicketSystem, DirectoryQueue).
        LocalPress = Press,
        MailFileSystem = Press,
        Rewind = Rewinder,
        RewindTicketSystem = Rewinder,
        DirectoryQueue = Folder
    }
}
