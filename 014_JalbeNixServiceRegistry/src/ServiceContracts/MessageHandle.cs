namespace JalbeNix.ServiceRegistry.ServiceContracts
{
    /// <summary>
    /// Handle of a popup message; the service counts handles up from Failed, which no popup gets.
    /// </summary>
    public enum MessageHandle
    {
        Failed = 0
    }
}
