namespace JalbeNix.ServiceRegistry.Services
{
    /// <summary>
    /// Static entry to the registry for services that register themselves from their constructor.
    /// </summary>
    public static class RegistryServices
    {
        /// <summary>
        /// Hands the service on to the registry; false when its ServiceType is already taken.
        /// </summary>
        public static bool Register(IService service)
        {
            return service.Register();
        }
    }
}
