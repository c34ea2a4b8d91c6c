namespace TubeContracts.Enums
{
    /// <summary>
    /// Kind of an input made without authorisation: a hold, an indexer entry or one by a manager.
    /// </summary>
    public enum EUnAuthType
    {
        Hold,
        Indexer,
        Manager
    }
}
