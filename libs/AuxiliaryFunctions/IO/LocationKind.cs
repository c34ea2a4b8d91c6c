namespace AuxiliaryFunctions.IO
{
    /// <summary>
    /// Where a path points to.
    /// </summary>
    public enum LocationKind
    {
        Unknown,
        LocalMachine,
        Network
    }
}
