namespace TubeSystem.Objects.Orders
{
    /// <summary>
    /// What a roll ticket allows another station to do with the roll; granted by licence in
    /// RollTicket.UpdateHash.
    /// </summary>
    public enum RollTicketUsage
    {
        None,
        Viewable,
        Editable,
        /// <summary>
        /// The workflow editor's usages (006): no roll loaded yet, a roll shown as production, a
        /// roll to rework.
        /// </summary>
        NonRoll,
        Industrialization,
        Todo
    }
}
