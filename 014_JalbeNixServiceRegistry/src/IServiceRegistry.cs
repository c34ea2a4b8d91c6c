namespace JalbeNix.ServiceRegistry
{
    /// <summary>
    /// Lookup and lifecycle contract shared by all plug-in services, keyed by ServiceType.
    /// </summary>
    public interface IServiceRegistry
    {
        IService this[ServiceType serviceType] { get; }

        /// <summary>
        /// Asks for a service that may be missing: false, without a warning, when none is
        /// registered under the key or it is not initialized.
        /// </summary>
        bool TryGet(ServiceType serviceType, out IService service);
        bool Initialize();
        void Uninitialize();
    }
}
