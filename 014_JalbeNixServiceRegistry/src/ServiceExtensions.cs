/*
 * Static entry points to the shared registry: services register or unregister themselves, and
 * callers reach the registry and the settings service.
 */
using JalbeNix.ServiceRegistry.ServiceContracts;

namespace JalbeNix.ServiceRegistry
{
    public static class ServiceExtensions
    {
        public static bool Register(this IService service)
        {
            // Instance is always a ServiceRegistry, so the cast succeeds.
            return (ServiceRegistry.Instance as ServiceRegistry).Register(service);
        }

        public static bool Unregister(this IService service)
        {
            return (ServiceRegistry.Instance as ServiceRegistry).Unregister(service.ServiceType);
        }

        public static IServiceRegistry GetRegistry(this IService service)
        {
            return ServiceRegistry.Instance;
        }

        public static IServiceRegistry Services
        {
            get { return ServiceRegistry.Instance; }
        }

        /// <summary>
        /// Null when the settings service is missing or not initialized.
        /// </summary>
        public static ISettingsService Settings => ServiceRegistry.Instance[ServiceType.Settings] as ISettingsService;
    }
}
