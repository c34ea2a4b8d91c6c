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
        Editable
    }
}
