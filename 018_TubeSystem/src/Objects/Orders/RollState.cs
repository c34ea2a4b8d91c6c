namespace TubeSystem.Objects.Orders
{
    /// <summary>
    /// Life cycle of a roll ticket; each state except None and Archived has its own ticket queue
    /// folder (see RollTicketExtensions.GetTicketSubfolder).
    /// </summary>
    public enum RollState
    {
        None,
        InProduction,
        Pending,
        Sealed,
        Skipped,
        Deleted,
        Finished,
        Archived,

        // Other names the callers use: Production and Online for the roll in production, Any
        // where no particular state is meant.
        Production = InProduction,
        Online = InProduction,
        Any = None
    }
}
