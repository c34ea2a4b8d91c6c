namespace TubeContracts.Enums
{
    /// <summary>
    /// Where inspected images come from.
    /// </summary>
    public enum SourceKind
    {
        Archive,
        Press,
        Rewinder,
        DirectoryQueue,
        Folder,
        LocalPress,
        MailFileSystem,
        Rewind,
        RewindTicketSystem
    }
}
