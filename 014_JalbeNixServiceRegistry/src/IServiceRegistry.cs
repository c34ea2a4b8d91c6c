namespace JalbeNix.ServiceRegistry
{
    /// <summary>
    /// Lookup and lifecycle contract shared by all plug-in services, keyed by ServiceType.
    /// </summary>
    public interface IServiceRegistry
    {
        IService this[ServiceType serviceType] { get; }
        bool Initialize();
        void Uninitialize();
    }
}
